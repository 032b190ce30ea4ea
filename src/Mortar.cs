/*
 * Artillery unit whose AIUpdate never moves it. Once a second it re-picks the closest enemy. When
 * its cooldown has elapsed and that enemy is within attackRange, it spawns a Bomb directly on the
 * enemy's position, owned by its sorcerer and carrying damageBuff.
 */
using UnityEngine;

public class Mortar : Unit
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
            // Fixed 1 s re-search, unlike the distance-scaled timers of the mobile units.
            checkCooldown = 1;
        }
        else
        {
            checkCooldown -= Time.deltaTime;
        }

        if(damageTimer > damageCooldown && target.distance < attackRange && (target.sorcerer != null || target.unit != null))
        {
            damageTimer = 0;
            Vector3 targetPosition = Vector3.zero;
            if (target.sorcerer != null)
            {
                targetPosition = target.sorcerer.transform.position;
            }
            if (target.unit != null)
            {
                targetPosition = target.unit.transform.position;
            }
            // The bomb marks where the target stands now and only explodes after its lifetime, so
            // a target that walks out of radius is not hit. The unit position wins when both
            // references are set.
            GameObject obj = Instantiate(projectile, targetPosition, Quaternion.identity);
            obj.GetComponent<Bomb>().owner = owner;
            obj.GetComponent<Bomb>().damage += damageBuff;

            AudioManager.Instance.PlayExpiringSound("CannonAttack", transform);
        }
    }
}
