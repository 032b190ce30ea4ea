using UnityEngine;

public class Archer : Unit
{
  [SerializeField]
  private GameObject projectile;
  float checkCooldown = 0f;

  private void Start()
  {
    base.Start();
  }

  private void Update()
  {
    AIUpdate(Time.deltaTime);
    base.Update();
  }

  public override void AIUpdate(float deltaTime)
  {
    if (checkCooldown <= 0f)
    {
      target = FindClosestEnemy();
      // Re-scan interval grows with distance: a target 30 units away is re-checked after 3 s,
      // while anything within 1 unit is re-checked every 0.1 s.
      checkCooldown = Mathf.Clamp(target.distance * .1f, .1f, 10f);
    }
    else
    {
      checkCooldown -= Time.deltaTime;
    }

    if (FleeEnemies(2f) == false && (target.distance < moveRange && target.distance > attackRange - 2f))
    {//Close in on targets within move range that are not yet in attack range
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
        // Neither a sorcerer nor a unit is set, so force a fresh search next frame.
        checkCooldown = 0f;
      }
    }

    // Firing is checked even while fleeing.
    if (target.distance < attackRange)
    {
      FireProjectile(target, projectile);
      return;
    }
    //If they're too far away and it's not in our move zone, come closer to the sorcerer
    if (target.distance >= moveRange)
    {
      FollowOwner();
    }
  }
}
