/*
 * Moves toward the closest enemy within moveRange on the same distance-scaled re-search timer as
 * the melee units. It never calls Attack, so it deals no damage itself. Out of range it follows
 * its owner.
 */
using UnityEngine;

public class Shielder : Unit
{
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
                // The cached record holds no live reference, so the search runs again next frame.
                checkCooldown = 0;
            }
        }
        else
        {
            FollowOwner();
        }
    }
}
