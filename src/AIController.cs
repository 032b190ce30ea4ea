/*
 * Drives a computer-controlled sorcerer each frame by choosing an upgrade, setting movement flags
 * and triggering abilities, in that order. On the first Update it rolls a random noise seed and
 * one of four tactics, which replaces any tactic set in the inspector. That tactic then shapes all
 * three steps. Movement follows a fixed priority: flee nearby enemy units, then head for the
 * nearest upgrade pickup, then the nearest other sorcerer, then (Fortress only) return home, and
 * otherwise wander on Perlin noise. The outputs are the inherited movement flags, UpgradeSelected
 * and ActivateAbility entries.
 */
using UnityEngine;

public class AIController : CharacterController
{
    /// <summary>
    /// Tactic read by every decision; it is overwritten with a random one on the first Update.
    /// </summary>
    [SerializeField] AITactic aiType = AITactic.RandomFavorite;
    /// <summary>
    /// Home point for Fortress; it starts at z = -1, so a negative z means no home has been
    /// recorded yet.
    /// </summary>
    Vector3 favoritePosition = Vector3.back;
    /// <summary>
    /// Upgrade id adopted by RandomFavorite from its first offer; -1 means none yet, and for the
    /// other tactics it stays -1.
    /// </summary>
    int favoriteIndex = -1;
    /// <summary>
    /// Mana cost spent per ability slot by Flex, used to rotate toward the least-used slot.
    /// </summary>
    int[] spentMana;
    /// <summary>
    /// Offset into the wander noise; -1 marks that Init has not run, since a rolled seed is never
    /// negative.
    /// </summary>
    float seed = -1f;
    /// <summary>
    /// Seconds accumulated across Updates; it drives the wander noise.
    /// </summary>
    float age = 0f;

    void Init()
    {
        seed = Random.Range(0f, 1000f);
        spentMana = new int[10];
        // Random.Range(0, 4) yields 0 to 3, one of the four tactics.
        aiType = (AITactic)Random.Range(0, 4);
    }

    public override void Update()
    {
        // Lazy initialization on the first frame.
        if (seed < 0f)
            Init();

        ChooseUpgrade();
        HandleMovement();
        HandleSpawns();

        age += Time.deltaTime;
    }

    /// <summary>
    /// Each branch picks one of the three offered slots (0 to 2) by comparing offered upgrade ids
    /// against a fixed preference, and falls back to slot 0; nothing happens when no upgrades are
    /// offered.
    /// </summary>
    void ChooseUpgrade()
    {
        if (!UpgradesAvailable)
            return;

        if (aiType == AITactic.Spammer)
        {
            // Spammer preference is ids 7, 6, 10, 3, 2, each checked in slots 0, 1, 2 before
            // moving to the next id. Example: offer [3, 10, 5] selects slot 1, since 10 outranks
            // 3.
            if (sorcerer.upgradesAvailable[0] == 7)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 7)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 7)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 6)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 6)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 6)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 10)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 10)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 10)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 3)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 3)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 3)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 2)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 2)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 2)
            {
                UpgradeSelected = 2;
                return;
            }
            UpgradeSelected = 0;
            return;
        }
        if (aiType == AITactic.Fortress)
        {
            // Fortress preference is ids 1, 0, 5, 4 in the same slot order; no match selects slot
            // 0.
            if (sorcerer.upgradesAvailable[0] == 1)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 1)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 1)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 0)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 0)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 0)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 5)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 5)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 5)
            {
                UpgradeSelected = 2;
                return;
            }
            if (sorcerer.upgradesAvailable[0] == 4)
            {
                UpgradeSelected = 0;
                return;
            }
            if (sorcerer.upgradesAvailable[1] == 4)
            {
                UpgradeSelected = 1;
                return;
            }
            if (sorcerer.upgradesAvailable[2] == 4)
            {
                UpgradeSelected = 2;
                return;
            }
            UpgradeSelected = 0;
            return;
        }
        if (aiType == AITactic.RandomFavorite)
        {
            UpgradeSelected = 0;
            // The first offer seen fixes the favorite as whatever slot 0 holds, and slot 0 is
            // taken that time.
            if (favoriteIndex < 0)
            {
                favoriteIndex = sorcerer.upgradesAvailable[0];
                return;
            }

            // There is no break, so the last slot holding the favorite wins; without a match slot
            // 0 stays chosen.
            for (int i = 0; i < 3; ++i)
                if (sorcerer.upgradesAvailable[i] == favoriteIndex)
                {
                    UpgradeSelected = i;
                }
            return;
        }

        if (aiType == AITactic.Flex)
        {
            //find upgradeindex not in sorcerer's ownes upgrades
            for (int i = 0; i < 3; ++i)
            {
                bool has = false;
                for (int j = 0; j < 10; ++j)
                {
                    if (sorcerer.abilityIndices[j] == sorcerer.upgradesAvailable[i])
                        has = true;
                }
                // The first offered slot whose id is not found in any of the ten ability slots is
                // taken.
                if (!has)
                {
                    UpgradeSelected = i;
                    return;
                }

            }
            //they must all be owned then;
            UpgradeSelected = 0;
            return;
        }
    }

    /// <summary>
    /// Each stage that sets a direction returns, so earlier stages override later ones for this
    /// frame.
    /// </summary>
    void HandleMovement()
    {
        // Pickups are found by the Upgrade tag on every call.
        GameObject[] upgGOs = GameObject.FindGameObjectsWithTag("Upgrade");
        Sorcerer[] otherSorcs = UnitManager.livingSorcerers.ToArray();

        // Only units not owned by this sorcerer and within squared distance 5 (about 2.24 units)
        // trigger fleeing; the query itself uses radius 5.
        Unit[] nearbyUnits = UnitManager.GetUnitsNearPoint(sorcerer.transform.position, 5f);
        Vector3 unitDisplacement = Vector3.zero;
        bool shouldFlee = false;
        //fleeUnits
        foreach (Unit unit in nearbyUnits)
        {
            if (unit.owner == sorcerer)
                continue;
            if ((unit.transform.position - sorcerer.transform.position).sqrMagnitude < 5f)
            {
                shouldFlee = true;
                // Adds a unit vector pointing away from each close unit. One unit to the left and
                // one below give (1,0)+(0,1), a push up and to the right.
                unitDisplacement += (sorcerer.transform.position - unit.transform.position).normalized;
            }
        }
        if (shouldFlee)
        {
            SetMovementInputs(unitDisplacement.normalized);
            return;
        }

        //moveToPickups
        bool metUpgGoal = false;
        // Squared 15-unit cutoff that shrinks to each closer pickup, so the final direction set
        // points at the nearest one.
        float closestUpgDist = 15f * 15f;
        if (upgGOs != null && upgGOs.Length > 0)
        {
            foreach (GameObject upg in upgGOs)
            {
                if ((upg.transform.position - sorcerer.transform.position).sqrMagnitude < closestUpgDist)
                {
                    closestUpgDist = (upg.transform.position - sorcerer.transform.position).sqrMagnitude;
                    SetMovementInputs((upg.transform.position - sorcerer.transform.position).normalized);
                    metUpgGoal = true;
                }
            }
        }
        if (metUpgGoal)
            return;
        
         
        //moveToClosestSorc
        float closestSorcDist = 20f * 20f;
        bool metSorcGoal = false;
        // Same nearest search for other sorcerers within 20 units. metSorcGoal is set even when
        // the nearest is within 2 units; then no new direction is written and the flags keep their
        // earlier values.
        foreach (Sorcerer otherSorc in otherSorcs)
        {
            if (otherSorc == sorcerer)
                continue;
            if ((sorcerer.transform.position - otherSorc.transform.position).sqrMagnitude < closestSorcDist)
            {
                metSorcGoal = true;
                closestSorcDist = (sorcerer.transform.position - otherSorc.transform.position).sqrMagnitude;
                if (closestSorcDist > 2f * 2f)
                    SetMovementInputs((otherSorc.transform.position - sorcerer.transform.position).normalized);
            }
        }
        if (metSorcGoal)
            return;

        if (aiType == AITactic.Fortress) //go back home
        {
            // Records the current position as home the first time Fortress gets here. Beyond 5
            // units from home it walks back; within that range it wanders like the others.
            if (favoritePosition.z < 0) //lazy approach
                favoritePosition = sorcerer.transform.position;
            if ((favoritePosition - sorcerer.transform.position).sqrMagnitude > 5f * 5f)
            {
                SetMovementInputs((favoritePosition - sorcerer.transform.position).normalized);    
                return;
            }
        }

        // PerlinNoise1D gives roughly 0 to 1, mapped here to -1 to 1. The x and y values sample
        // the curve 10 apart, and the 0.05 factor makes the direction drift slowly.
        SetMovementInputs(new Vector3(Mathf.PerlinNoise1D(age * 0.05f + seed) * 2f - 1f, Mathf.PerlinNoise1D(age * 0.05f + seed + 10f) * 2f - 1f, 0f));
    }

    /// <summary>
    /// Turns a direction into the four flags with a 0.3 dead zone per axis: (0.9, 0.2) moves right
    /// only, and (-0.5, 0.5) moves left and up.
    /// </summary>
    void SetMovementInputs(Vector3 direction)
    {
        IsMovingDown = direction.y < -0.3f;
        IsMovingUp = direction.y > 0.3f;
        IsMovingLeft = direction.x < -0.3f;
        IsMovingRight = direction.x > 0.3f;
    }

    /// <summary>
    /// Sets ActivateAbility entries per tactic; a flag is set only for slots the sorcerer reports
    /// as usable.
    /// </summary>
    void HandleSpawns()
    {
        if (aiType == AITactic.Fortress)
        {
            bool boosted = false;
            for (int i = 0; i < 10; ++i)
            {
                // Fortress first fires every usable slot whose ability id is below 2 or equal to 4
                // or 5.
                if (sorcerer.abilityIndices[i] < 2 || sorcerer.abilityIndices[i] == 4 || sorcerer.abilityIndices[i] == 5)
                {
                    if (sorcerer.CanUseAbility(i))
                    {
                        ActivateAbility[i] = true;
                        boosted = true;
                    }
                }
            }

            //defense doesn't worth this resource? back to business
            if (!boosted)
            for (int i = 0; i < 10; ++i)
            {
                // Only when none of those fired does it fall back to the first usable slot of any
                // kind.
                if (sorcerer.CanUseAbility(i))
                {
                    ActivateAbility[i] = true;
                    return;
                }
            }
        }
        else if (aiType == AITactic.Flex)
        {
            // Flex looks at slots 1 to 9 whose ability id is above 1 and whose cost is within
            // MaxMana, and picks the one with the least mana recorded. Strict < sends ties to the
            // lowest slot, and slot 1 is the default. Example: spentMana 10 in slot 2 and 0 in
            // slot 3 picks slot 3.
            int spentMP = 100000000;
            int candidateIndex = 1;
            for (int i = 1; i < 10; ++i) //find the one we have used the least
            {
                if (sorcerer.abilityIndices[i] > 1 && spentMana[i] < spentMP && AbilityManager.Instance.Abilities[sorcerer.abilityIndices[i]].Cost <= sorcerer.MaxMana)
                {
                    candidateIndex = i;
                    spentMP = spentMana[i];
                }
            }
            if (sorcerer.CanUseAbility(candidateIndex))
            {
                ActivateAbility[candidateIndex] = true;
                // Cost is recorded only when the slot is actually triggered, so blocked attempts
                // don't rotate the choice.
                spentMana[candidateIndex] += AbilityManager.Instance.Abilities[sorcerer.abilityIndices[candidateIndex]].Cost;
                return;
            }
        }
        else
        {
            for (int i = 0; i < 10; ++i)
            {
                if (sorcerer.CanUseAbility(i))
                {
                    // Other tactics fire every usable slot with id above 1, plus the
                    // RandomFavorite favorite; for Spammer favoriteIndex stays -1, so only the id
                    // check applies.
                    if (sorcerer.abilityIndices[i] > 1 || sorcerer.abilityIndices[i] == favoriteIndex)
                        ActivateAbility[i] = true;
                }
            }
        }
    }

    /// <summary>
    /// Values 0 to 3 in this order, matching the roll in Init.
    /// </summary>
    private enum AITactic { Spammer, Fortress, RandomFavorite, Flex }
}
