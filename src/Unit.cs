/*
 * Shared base for summoned units. Start registers the unit with its owner's summonedUnits, with a
 * UnitManager spatial partition and with a 3D audio source. Update kills the unit when its owner
 * is gone, plays the walk wobble, clamps it to the arena and keeps its partition cell current.
 * Subclasses fill the cached target with the search helpers, then act through MoveToward,
 * FleeEnemies, FollowOwner, Attack or FireProjectile. Damage and Die handle hit points and
 * teardown.
 */
using UnityEngine;

public abstract class Unit : MonoBehaviour
{

    /// <summary>
    /// Cell the unit is currently registered in; RemoveUnitFromPartition is called with it, so it
    /// must match the last registration.
    /// </summary>
    private Vector2Int partition = Vector2Int.zero;

    [SerializeField]
    public Sorcerer owner;
    /// <summary>
    /// Search result that subclasses refresh on their own timers and act on every frame; its
    /// references can point at objects destroyed since the search.
    /// </summary>
    protected EnemyRecord target;
    [SerializeField]
    protected float moveSpeed = 1.5f;
    [SerializeField]
    protected float moveRange = 10;
    [SerializeField]
    protected float followDistance = 3;
    [SerializeField]
    protected float attackRange = 1;
    [SerializeField]
    public float hitPoints = 3;
    [SerializeField]
    public int maxHitPoints = 3;

    /// <summary>
    /// Starts as an empty delegate so Die can invoke it without a null check.
    /// </summary>
    protected OnDeath onDeath = () => { };

    protected delegate void OnDeath();

    [SerializeField]
    public bool healable = true;
    [SerializeField]
    protected int damage = 1;
    [SerializeField]
    protected float damageCooldown = 0.5f;
    /// <summary>
    /// Added to damage for melee hits, and to the spawned projectile's or bomb's own damage.
    /// </summary>
    public int damageBuff;
    /// <summary>
    /// Seconds since the last shot or hit; Update increases it and Attack or FireProjectile reset
    /// it to 0 when they fire.
    /// </summary>
    protected float damageTimer;

    [SerializeField]
    protected string dyingSound;
    protected string spawningSound;
    protected string attackSound;
    protected AudioSource audioSource;

    [Header("Animation")]
    [SerializeField]
    protected AnimationType walkAnimation;
    /// <summary>
    /// animFrame advances only while MoveToward moves the unit and sets the hop phase.
    /// animStopFrame climbs from 0 to 1 after moving stops and fades the wobble.
    /// </summary>
    private float animFrame;
    private float animStopFrame = 1;

    protected enum AnimationType
    {
        None,
        Hop,
        Buzz,
        Spin
    }

    [SerializeField]
    protected float animationSpeed = 10;
    [SerializeField]
    protected float animationIntensity = 0.1f;
    [SerializeField]
    protected float age;

    public abstract void AIUpdate(float deltaTime);

    protected EnemyRecord FindClosestEnemySorcerer()
    {
        // Keeps the nearest living sorcerer other than the owner. With none, sorcerer is null and
        // distance is infinite, which every "< range" test rejects.
        Sorcerer[] sorcerers = UnitManager.livingSorcerers.ToArray();
        Sorcerer closest = null;

        float distance = Mathf.Infinity;

        foreach (Sorcerer sorcerer in sorcerers)
        {
            if (sorcerer != owner)
            {
                float dist = Vector3.Distance(transform.position, sorcerer.transform.position);

                if (dist < distance)
                {
                    distance = dist;
                    closest = sorcerer;
                }
            }
        }

        return new EnemyRecord() { distance = distance, sorcerer = closest };
    }

    protected void Start()
    {
        // Sound keys come from the object name: a clone named "WarriorPrefab(Clone)" gives
        // WarriorSpawn, WarriorAttack and WarriorDeath. This also replaces any serialized
        // dyingSound.
        spawningSound = name.Replace("Prefab(Clone)", "") + "Spawn";
        attackSound = name.Replace("Prefab(Clone)", "") + "Attack";
        dyingSound = name.Replace("Prefab(Clone)", "") + "Death";

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
        // Fully 3D (spatialBlend 1) with logarithmic rolloff up to 20 units, so unit sounds fade
        // with distance from the listener.
        audioSource.spatialBlend = 1;
        audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        audioSource.maxDistance = 20;

        AudioManager.Instance.PlaySound(spawningSound, audioSource);

        // These registrations make the unit visible to GetUnitsNearPoint queries and to ally
        // searches. owner must be assigned before Start runs.
        partition = UnitManager.GetPartitionCoord(transform.position);
        UnitManager.RegisterUnitInPartition(partition, this);

        owner.summonedUnits.Add(this);
    }

    protected void Update()
    {
        // A unit whose owning sorcerer no longer exists is killed and skips the rest of the frame.
        if (owner == null)
        {
            Die();
            return;
        }

        age += Time.deltaTime;
        damageTimer += Time.deltaTime;

        //walk animation
        if (walkAnimation != AnimationType.None)
        {
            Vector3 animationPos = Vector3.zero;
            float animationRot = 0;

            if (walkAnimation == AnimationType.Hop)
            {
                // Hop height is |sin(animFrame × speed)| × intensity. With defaults 10 and 0.1 it
                // peaks at 0.1 and lands every π/10 ≈ 0.31 s of movement.
                animationPos = new Vector3(0, Mathf.Abs(Mathf.Sin(animFrame * animationSpeed)) * animationIntensity, 0);
            }
            if (walkAnimation == AnimationType.Buzz)
            {
                // Buzz samples Perlin noise over age rather than animFrame; the +10 offset reads a
                // different stretch of noise so x and y don't move in lockstep.
                animationPos = new Vector3(Mathf.PerlinNoise1D(age * animationSpeed) * animationIntensity,
                    Mathf.PerlinNoise1D((age * animationSpeed) + 10) * animationIntensity, 0);
            }

            // Full offset while moving, because MoveToward sets animStopFrame to 0. It fades to
            // nothing over about 0.2 s after moving stops, since the value climbs 5 per second.
            animationPos *= 1 - animStopFrame;
            animationRot *= 1 - animStopFrame;

            if (animStopFrame < 1)
            {
                animStopFrame += Time.deltaTime * 5;
            }
            if (animStopFrame >= 1)
            {
                // Resetting the phase makes the next walk start from the ground.
                animFrame = 0;
            }

            // Only child 0 is offset, so the root position used for distances, partitions and
            // separation is unaffected.
            transform.GetChild(0).localPosition = animationPos;
            transform.GetChild(0).localRotation = Quaternion.EulerRotation(0, 0, animationRot);
        }

        //clamp

        if (transform.position.x < -(float)FloorGenerator.Instance.ArenaSize/2)
        {
            // Limits each axis to ±ArenaSize/2 around the origin, so size 20 gives −10..10 and 21
            // gives ±10.5. Each rebuilt position also forces z to 0.
            transform.position = new Vector3(-(float)FloorGenerator.Instance.ArenaSize/2, transform.position.y, 0);
        }
        if (transform.position.y < -(float)FloorGenerator.Instance.ArenaSize / 2)
        {
            transform.position = new Vector3(transform.position.x, -(float)FloorGenerator.Instance.ArenaSize / 2, 0);
        }

        if (transform.position.x > (float)FloorGenerator.Instance.ArenaSize / 2)
        {
            transform.position = new Vector3((float)FloorGenerator.Instance.ArenaSize / 2, transform.position.y, 0);
        }
        if (transform.position.y > (float)FloorGenerator.Instance.ArenaSize / 2)
        {
            transform.position = new Vector3(transform.position.x, (float)FloorGenerator.Instance.ArenaSize / 2, 0);
        }

        // Recomputed after clamping. The old cell must be removed before partition is overwritten,
        // because removal needs the old coordinate.
        Vector2Int newPartition = UnitManager.GetPartitionCoord(transform.position);

        if (newPartition != partition)
        {
            UnitManager.RemoveUnitFromPartition(partition, this);
            UnitManager.RegisterUnitInPartition(newPartition, this);
            partition = newPartition;
        }
    }

    protected void MoveTowardClosestSorcerer()
    {
        EnemyRecord closestEnemy = FindClosestEnemySorcerer();

        // Also returns when there is no enemy sorcerer, because the distance is then infinite.
        if (closestEnemy.distance > moveRange)
        {
            return;
        }

        MoveToward(closestEnemy.sorcerer.transform.position);
    }

    protected EnemyRecord FindClosestEnemy()
    {
        // Seeds the result with the closest enemy sorcerer, then lets any nearer non-owned unit
        // from the moveRange query replace it. A unit win clears sorcerer, so at most one
        // reference is set.
        Unit[] unitsInRange = UnitManager.GetUnitsNearPoint(transform.position, moveRange);

        EnemyRecord closest = FindClosestEnemySorcerer();

        foreach (Unit unit in unitsInRange)
        {
            if (unit.owner != owner)
            {
                float dist = Vector3.Distance(transform.position, unit.transform.position);

                if (dist < closest.distance)
                {
                    closest.distance = dist;
                    closest.sorcerer = null;
                    closest.unit = unit;
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// The three ally searches scan owner.summonedUnits and skip this unit. With nothing
    /// qualifying, they return float.MaxValue and a null unit, which callers test for. This one
    /// accepts any ally.
    /// </summary>
    protected EnemyRecord FindClosestAlly()
    {
        EnemyRecord closest = new EnemyRecord();

        closest.distance = float.MaxValue;

        foreach (Unit ally in owner.summonedUnits)
        {
            float dist = Vector3.Distance(transform.position, ally.transform.position);

            if (dist < closest.distance && ally != this)
            {
                closest.distance = dist;
                closest.unit = ally;
            }
        }

        return closest;
    }

    protected EnemyRecord FindClosestHealableAlly()
    {
        EnemyRecord closest = new EnemyRecord();

        closest.distance = float.MaxValue;

        // Same scan restricted to healable allies.
        foreach (Unit ally in owner.summonedUnits)
        {
            if (ally.healable)
            {
                float dist = Vector3.Distance(transform.position, ally.transform.position);

                if (dist < closest.distance && ally != this)
                {
                    closest.distance = dist;
                    closest.unit = ally;
                }  
            }
        }

        return closest;
    }

    protected EnemyRecord FindClosestWounded()
    {
        EnemyRecord closest = new EnemyRecord();

        closest.distance = float.MaxValue;

        // Same scan restricted to healable allies below their maximum hit points.
        foreach (Unit ally in owner.summonedUnits)
        {
            if (ally.hitPoints < ally.maxHitPoints && ally != this && ally.healable)
            {
                float dist = Vector3.Distance(transform.position, ally.transform.position);

                if (dist < closest.distance)
                {
                    closest.distance = dist;
                    closest.unit = ally;
                }
            }
        }

        return closest;
    }

    public void SetMaterial()
    {
        // Prefers a SpriteRenderer on this object, falls back to one in its children, and does
        // nothing if neither exists.
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        if(sr == null)
        {
            sr = GetComponentInChildren<SpriteRenderer>();
        }

        if(sr == null)
        {
            return;
        }

        sr.material = owner.sorcererMaterial;
    }

    protected void MoveToward(EnemyRecord target)
    {
        // Sorcerer first; with neither reference set, the unit stays put.
        if(target.sorcerer != null)
        {
            MoveToward(target.sorcerer.transform.position);
        }
        else if (target.unit != null)
        {
            MoveToward(target.unit.transform.position);
        }
    }

    protected void MoveToward(Vector3 pos)
    {
        Vector3 posDelta = pos - transform.position;
        // Steps moveSpeed × deltaTime straight toward pos. If pos equals the current position, the
        // normalized delta is zero and nothing moves.
        posDelta.Normalize();
        posDelta *= moveSpeed * Time.deltaTime;

        transform.position += posDelta;

        animFrame += Time.deltaTime;
        animStopFrame = 0;

        Unit[] unitsInRange = UnitManager.GetUnitsNearPoint(transform.position, 1);

        foreach (Unit unit in unitsInRange)
        {
            if(unit != this)
            {
                // Any other unit closer than 0.5 (squared 0.25), ally or enemy, pushes this one
                // away at speed |offset| / clamp(sqrDist, 0.01, 1). At distance 0.2 that is 0.2 /
                // 0.04 = 5 units per second, rising as units get closer.
                if ((unit.transform.position - transform.position).sqrMagnitude < 0.25f)
                {
                    transform.position += Time.deltaTime * ((transform.position - unit.transform.position) / Mathf.Clamp((unit.transform.position - transform.position).sqrMagnitude, 0.01f, 1));
                }
            }
        }
    }

    protected bool FleeEnemies(float distance)
    {
        // For each enemy unit within distance, adds the unit direction from that enemy to the
        // owner, then steps along the sum; sorcerers are not considered. The result tells callers
        // to skip their normal behaviour while fleeing.
        Unit[] nearbyUnits = UnitManager.GetUnitsNearPoint(transform.position, 5);

        Vector3 fleeVector = Vector3.zero;
        bool isFleeing = false;

        foreach (Unit unit in nearbyUnits)
        {
            if (unit.owner != owner && unit != this)
            {
                if ((unit.transform.position - transform.position).sqrMagnitude < distance * distance)
                {
                    isFleeing = true;
                    fleeVector += (owner.transform.position - unit.transform.position).normalized;
                }
            }
        }

        if (isFleeing)
        {
            MoveToward(transform.position + fleeVector);
        }

        return isFleeing;
    }

    protected void FollowOwner()
    {
        if (owner == null)
        {
            return;
        }
        // Moves only while farther than followDistance (default 3, compared squared as 9), so
        // units stop near the sorcerer instead of on its position.
        if ((transform.position - owner.transform.position).sqrMagnitude > followDistance * followDistance)
        {
            MoveToward(owner.transform.position);
        }
    }

    protected void Attack(EnemyRecord target)
    {
        // Deals damage + damageBuff to whichever reference is set and plays the attack sound.
        // FindClosestEnemy records carry one reference, so one target is hit per swing.
        if (damageTimer > damageCooldown && target.distance < attackRange)
        {
            damageTimer = 0;
            if (target.sorcerer != null)
            {
                target.sorcerer.Damage(damage + damageBuff);
                AudioManager.Instance.PlaySound(attackSound, audioSource);
            }

            if (target.unit != null)
            {
                target.unit.Damage(damage + damageBuff);

                AudioManager.Instance.PlaySound(attackSound, audioSource);
            }
        }
    }

    protected void FireProjectile(EnemyRecord target, GameObject projectile)
    {
        if (damageTimer > damageCooldown && target.distance < attackRange && (target.sorcerer != null || target.unit != null))
        {
            damageTimer = 0;
            Vector3 targetPosition = Vector3.zero;
            if (target.sorcerer != null)
            {
                targetPosition = target.sorcerer.transform.position;
            }
            // A unit position overrides a sorcerer position when both are set.
            if (target.unit != null)
            {
                targetPosition = target.unit.transform.position;
            }
            // The rotation turns the projectile's local up toward the target, and direction is
            // also set explicitly. damageBuff is added on top of the prefab's own damage.
            GameObject obj = Instantiate(projectile, transform.position, Quaternion.LookRotation(Vector3.forward, targetPosition - transform.position));
            obj.GetComponent<Projectile>().direction = (targetPosition - transform.position).normalized;
            obj.GetComponent<Projectile>().owner = owner;
            obj.GetComponent<Projectile>().damage += damageBuff;

            AudioManager.Instance.PlaySound(attackSound, audioSource);
        }
    }

    public void Damage(int amount)
    {
        // A negative amount heals, capped at maxHitPoints. Die runs only on the hit that crosses
        // from above 0 to 0 or below: at 1 hp a 3-point hit gives −2 and dies, and a further hit
        // from −2 doesn't call Die again.
        hitPoints -= amount;
        if (hitPoints <= 0 && hitPoints + amount > 0)
        {
            Die();
        }
        else if(hitPoints > maxHitPoints)
        {
            hitPoints = maxHitPoints;
        }
    }

    public void Die()
    {
        // Runs the onDeath hook first. Then it unregisters from the owner and the partition so
        // searches stop finding the unit, leaves a death sound that expires on its own, and
        // destroys the object at the end of the frame.
        onDeath();

        owner.summonedUnits.Remove(this);
        AudioManager.Instance.PlayExpiringSound(dyingSound, transform);
        UnitManager.RemoveUnitFromPartition(partition, this);
        Destroy(gameObject);
    }
}
