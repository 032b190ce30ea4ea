/*
 * Bard support unit that refreshes its target to the closest healable ally, moves toward that ally
 * or follows its owner when it is not fleeing, and once per power interval gives the owner's
 * summoned units within attack range a damage buff equal to its own damage. The buffed units are
 * tracked in empoweredUnits, so the previous buff can be reset before each new round and when the
 * Bard dies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bard : Unit
{
  float powerCooldown = 1f;
  float checkCooldown = 0f;
  float powerTimer = 0f;

  /// <summary>
  /// Units that received this Bard's buff in the last power round, kept so ClearBuff can set them
  /// back to zero.
  /// </summary>
  List<Unit> empoweredUnits;

  private void Start()
  {
    base.Start();
    empoweredUnits = new List<Unit>();
    // Registers ClearBuff as the death callback, so units it buffed can be reset when the Bard
    // dies.
    onDeath = ClearBuff;
  }

  private void Update()
  {
    AIUpdate(Time.deltaTime);
    base.Update();
  }

  public override void AIUpdate(float deltaTime)
  {
    powerTimer += Time.deltaTime;
    if (checkCooldown <= 0f)
    {
      target = FindClosestHealableAlly();
      // Refreshes faster when the ally is close: at distance 5 the next check comes after 0.5 s,
      // and the interval stays between 0.1 s and 1 s.
      checkCooldown = Mathf.Clamp(target.distance * .1f, .1f, 1f);
    }
    else
    {
      checkCooldown -= Time.deltaTime;
    }

    // Fleeing takes priority, and while it lasts the Bard neither approaches allies nor follows
    // its owner.
    if (FleeEnemies(2f) == false)
    { //don't bother going near friends/stuff if we're fleeing
      if (target.unit != null && target.distance < moveRange)
      {
        if (target.sorcerer != null)
        {
          MoveToward(target.sorcerer.transform.position);
        }
        else if (target.unit != null)
        {
          MoveToward(target.unit.transform.position);
        }
        else
        {
          checkCooldown = 0f;
        }
      }
      else
      {
        FollowOwner();
      }
    }

    if (powerTimer > powerCooldown)
    {
      // Resets last round's buff first, so units that have moved out of range lose it before the
      // list is rebuilt.
      ClearBuff();
      empoweredUnits = new List<Unit>();
      foreach (Unit u in owner.summonedUnits)
      {
        // Compares squared lengths to avoid a square root. With attackRange 3, any unit closer
        // than sqrMagnitude 9 is buffed.
        if ((u.transform.position - transform.position).sqrMagnitude < attackRange * attackRange)
        {
          empoweredUnits.Add(u);
          u.damageBuff = damage;
        }
      }
      powerTimer = 0f;
    }
  }

  void ClearBuff()
  {
    foreach (Unit u in empoweredUnits)
    {
      u.damageBuff = 0;
    }
  }

}
