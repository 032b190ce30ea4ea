/*
 * Lobbed shell that stays where it was spawned for lifetime seconds, growing child 0 and lowering
 * child 1 toward 0 as it ages. It then spawns explosionEffect, damages units not owned by owner
 * within radius, plays a sound and destroys itself. owner must be assigned before Start, which
 * copies its material onto the bomb sprite.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField]
    private GameObject explosionEffect;

    public Sorcerer owner;
    public float radius = 1;
    [SerializeField]
    private float offsetHeight = 10;
    public float lifetime = 2;
    public int damage = 5;
    private float age;

    private void Start()
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().material = owner.sorcererMaterial;
    }

    private void Update()
    {
        age += Time.deltaTime;
        // Fraction of lifetime elapsed. With lifetime 2 at age 1 it is 0.5: child 0 at half scale
        // and child 1 at half of offsetHeight (5 with the default 10).
        float scale = age / lifetime;

        if(scale > 1)
        {
            Instantiate(explosionEffect, transform.position, Quaternion.identity);

            // Only units are tested, so sorcerers inside the radius take no damage from the bomb.
            Unit[] unitsInRange = UnitManager.GetUnitsNearPoint(transform.position, radius);

            foreach (Unit unit in unitsInRange)
            {
                if (unit.owner != owner)
                {
                    if((unit.transform.position - transform.position).sqrMagnitude < radius * radius)
                    {
                        unit.Damage(damage);
                    }
                }
            }

            AudioManager.Instance.PlayExpiringSound("BoomerDeath", transform);

            Destroy(gameObject);
        }
        else
        {
            transform.GetChild(0).localScale = new Vector3(scale, scale, scale); //bomb
            transform.GetChild(1).localPosition = new Vector3(0, offsetHeight * (1 - scale), 0); //shadow
        }
    }
}
