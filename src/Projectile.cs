/*
 * Straight-flying shot that moves along direction at speed each frame. It damages the first enemy
 * it touches, checking enemy sorcerers before enemy units, and then destroys itself. Otherwise it
 * expires after lifetime seconds, up to 10 units of travel with the defaults. owner must be set
 * before Start because it supplies the sprite material and decides who is an enemy.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public Sorcerer owner;
    public float speed = 5;
    public float radius = 0.15f;
    public Vector3 direction = Vector3.up;
    public float lifetime = 2;
    public int damage = 1;
    private float age;

    private void Start()
    {
        GetComponent<SpriteRenderer>().material = owner.sorcererMaterial;
    }

    private void Update()
    {
        age += Time.deltaTime;

        transform.position += direction * speed * Time.deltaTime;

        Sorcerer[] sorcerers = FindObjectsOfType<Sorcerer>();

        foreach (Sorcerer sorcerer in sorcerers)
        {
            if(sorcerer != owner)
            {
                // Hits are centre-distance tests compared squared, so radius 0.15 means under
                // 0.0225.
                if((sorcerer.transform.position - transform.position).sqrMagnitude < radius * radius)
                {
                    sorcerer.Damage(damage);
                    Destroy(gameObject);
                    // Destroy takes effect only at the end of the frame, so returning here stops
                    // the shot from also hitting a second target this frame.
                    return;
                }
            }
        }

        Unit[] unitsInRange = UnitManager.GetUnitsNearPoint(transform.position, radius);

        foreach(Unit unit in unitsInRange)
        {
            if(unit.owner != owner)
            {
                if ((unit.transform.position - transform.position).sqrMagnitude < radius * radius)
                {
                    unit.Damage(damage);
                    Destroy(gameObject);
                    return;
                }
            }
        }

        if(age > lifetime)
        {
            Destroy(gameObject);
        }
    }
}
