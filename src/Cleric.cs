/*
 * Support unit that stays clear of enemy units within 2 and keeps its owner's summons topped up.
 * It targets the closest wounded healable ally, or any healable ally if none are wounded, and
 * walks to it within moveRange. Every 3 seconds it adds 1 hit point to each wounded healable ally
 * within attackRange. While fleeing, or with no target in range, it follows its owner.
 */
using UnityEngine;

public class Cleric : Unit
{
    private float powerCooldown = 3f;
    private float powerTimer;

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
            target = FindClosestWounded();
            if(target.unit == null)
            {
                target = FindClosestHealableAlly();
            }
            // The interval is distance × 0.1 clamped to 0.1–1 s, a lower cap than the attackers'
            // 10 s, so the heal target tracks new wounds quickly.
            checkCooldown = Mathf.Clamp(target.distance * 0.1f, 0.1f, 1);
        }
        else
        {
            checkCooldown -= Time.deltaTime;
        }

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

                // The pulse needs the chosen target within attackRange and still wounded. It then
                // heals every eligible ally in range, not only the target.
                if (target.distance < attackRange && target.unit.hitPoints < target.unit.maxHitPoints && powerTimer > powerCooldown)
                {
                    powerTimer = 0;

                    foreach (Unit minion in owner.summonedUnits)
                    {
                        // This Cleric is in owner.summonedUnits at distance 0, so it heals itself
                        // too when healable and wounded.
                        if((minion.transform.position - transform.position).sqrMagnitude < attackRange * attackRange && minion.healable && minion.hitPoints < minion.maxHitPoints)
                        {
                            minion.hitPoints++;
                        }
                    }
                }
                
            }
            else
            {
                FollowOwner();
                return;
            }
        }
        else
        {
            FollowOwner();
        }
    }
}
