/*
 * Melee unit whose damage and attack speed grow as it loses health. Each frame AIUpdate recomputes
 * those stats and re-picks the closest enemy on a timer. It chases that enemy while within
 * moveRange and strikes it through Attack; farther away, it follows its owner.
 */
using UnityEngine;

public class Berserker : Unit
{
    [SerializeField]
    private float minAttackSpeed = 1f;
    [SerializeField]
    private float maxAttackSpeed = 0.2f;
    [SerializeField]
    private int minDamage = 5;
    [SerializeField]
    private int maxDamageBuff = 5;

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
        // Example: with 4 of 10 hit points left, missing is 0.6. Damage becomes round(5 + 0.6 × 5)
        // = 8 and the cooldown becomes Lerp(1, 0.2, 0.6) = 0.52 s.
        float missingHealthPercentage = 1 - (hitPoints / maxHitPoints);
        damage = Mathf.RoundToInt(minDamage + missingHealthPercentage * maxDamageBuff);
        damageCooldown = Mathf.Lerp(minAttackSpeed, maxAttackSpeed, missingHealthPercentage);

        if (checkCooldown <= 0)
        {
            target = FindClosestEnemy();
            // Closer targets are re-checked sooner. At distance 30 the wait is 3 s, at 0.5 it is
            // clamped up to 0.1 s, and with no enemy (infinite distance) it is 10 s.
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
                // Neither reference is live, because Unity compares destroyed objects as null, so
                // zeroing the timer forces a fresh search next frame.
                checkCooldown = 0;
            }

            Attack(target);
        }
        else
        {
            FollowOwner();
        }
    }
}
