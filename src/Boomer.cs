/*
 * Suicide unit that chases the closest enemy within moveRange. Once that enemy's recorded distance
 * is under 1, it spawns deathEffect and damages enemy units and enemy sorcerers within
 * attackRange. It then dies. Beyond moveRange it follows its owner.
 */
using UnityEngine;

public class Boomer : Unit
{

    private float checkCooldown;

    [SerializeField]
    private GameObject deathEffect;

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
        if (checkCooldown <= 0)
        {
            target = FindClosestEnemy();
            checkCooldown = Mathf.Clamp(target.distance * 0.1f, 0.1f, 10);
        }
        else
        {
            checkCooldown -= Time.deltaTime;
        }

        if (target.distance < moveRange)
        {
            if(target.sorcerer != null)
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

            // target.distance comes from the last search, not from this frame. The re-search
            // interval drops to 0.1 s at this distance, so it lags at most that long.
            if(target.distance < 1)
            {
                Instantiate(deathEffect, transform.position, Quaternion.identity);

                Unit[] unitsInRange = UnitManager.GetUnitsNearPoint(transform.position, attackRange);

                foreach (Unit unit in unitsInRange)
                {
                    if (unit.owner != owner)
                    {
                        if ((unit.transform.position - transform.position).sqrMagnitude < attackRange * attackRange)
                        {
                            unit.Damage(damage);
                        }
                    }
                }

                // Sorcerers are gathered separately with FindObjectsOfType and take the same
                // damage, except the owner.
                Sorcerer[] sorcerers = FindObjectsOfType<Sorcerer>();

                foreach (Sorcerer sorcerer in sorcerers)
                {
                    if (sorcerer != owner)
                    {
                        if ((sorcerer.transform.position - transform.position).sqrMagnitude < attackRange * attackRange)
                        {
                            sorcerer.Damage(damage);
                        }
                    }
                }

                // Die unregisters and destroys the unit, so the blast happens only once.
                Die();
            }
        }
        else
        {
            FollowOwner();
        }
    }
}
