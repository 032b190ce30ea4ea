/*
 * Stationary shooter that re-picks the closest enemy once a second. It calls FireProjectile every
 * frame, and that call fires only after the cooldown and only within attackRange.
 */
using UnityEngine;

public class Tower : Unit
{
    [SerializeField]
    private GameObject projectile;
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
        if(checkCooldown <= 0)
        {
            target = FindClosestEnemy();
            checkCooldown = 1;
        }
        else
        {
            checkCooldown -= Time.deltaTime;
        }

        // No movement or owner-following happens here, so the tower keeps its spawn position.
        FireProjectile(target, projectile);
    }
}
