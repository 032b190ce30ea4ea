/*
 * Support unit that pools health instead of adding it. It targets wounded or otherwise healable
 * allies and flees enemy units within 2. Once a second, if its target is within attackRange and
 * wounded, it sets every healable ally within attackRange to one shared fraction of its maximum
 * health. Out of moveRange it follows its owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bloodmage : Unit
{
    private float powerTimer;
    private float powerCooldown = 1f;

    private float checkCooldown;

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
        powerTimer += Time.deltaTime;

        if (checkCooldown <= 0)
        {
            // Prefers the closest wounded healable ally and falls back to the closest healable
            // one, so the unit is null only when no other healable ally exists.
            target = FindClosestWounded();
            if(target.unit == null)
            {
                target = FindClosestHealableAlly();
            }
            checkCooldown = Mathf.Clamp(target.distance * 0.1f, 0.1f, 1);
        }
        else
        {
            checkCooldown -= Time.deltaTime;
        }

        // Fleeing replaces all other behaviour for this frame, including following the owner.
        if (!FleeEnemies(2))
        {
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
                    checkCooldown = 0;
                }

                if (target.distance < attackRange && target.unit.hitPoints < target.unit.maxHitPoints && powerTimer > powerCooldown)
                {
                    powerTimer = 0;

                    int alliesInRange = 0;
                    float allyHealth = 0;
                    float allyMaxHealth = 0;

                    List<Unit> unitsInRange = new List<Unit>();

                    // owner.summonedUnits also holds this Bloodmage, so when it is healable it
                    // joins the pool at distance 0.
                    foreach (Unit minion in owner.summonedUnits)
                    {
                        if ((minion.transform.position - transform.position).sqrMagnitude < attackRange * attackRange && minion.healable)
                        {
                            unitsInRange.Add(minion);
                            allyHealth += minion.hitPoints;
                            allyMaxHealth += minion.maxHitPoints;
                            alliesInRange++;
                        }
                    }

                    // Combined current health over combined maximum. Example: allies at 1/3 and
                    // 3/3 give 4/6 ≈ 0.67, so both end at 2 of 3. Total health is only
                    // redistributed, and fuller allies in range lose some.
                    float healPercentage = allyHealth / allyMaxHealth;

                    foreach (Unit ally in unitsInRange)
                    {
                        ally.hitPoints = ally.maxHitPoints * healPercentage;
                    }
                }

            }
            else
            {
                FollowOwner();
            }
        }
    }
}
