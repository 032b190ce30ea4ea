using System;
using UnityEngine;

/// <summary>
/// A plain class, not a MonoBehaviour, so Unity never calls Update. The owning sorcerer must call
/// it each frame and then read the flags.
/// </summary>
public abstract class CharacterController
{
    /// <summary>
    /// One flag per ability slot, 10 slots.
    /// </summary>
    public bool[] ActivateAbility { get; protected set; } = new bool[10];
    protected Sorcerer sorcerer;
    
    public bool IsMovingUp { get; protected set; }
    public bool IsMovingDown { get; protected set; }
    public bool IsMovingLeft { get; protected set; }
    public bool IsMovingRight { get; protected set; }

    public bool UpgradesAvailable;

    /// <summary>
    /// AI controllers set a slot 0..2. The keyboard uses -1 for no choice this frame.
    /// </summary>
    public int UpgradeSelected;

    /// <summary>
    /// Clears all inputs. Overrides that call this first start each frame from a clean state.
    /// </summary>
    public virtual void Update()
    {
        IsMovingUp = IsMovingDown = IsMovingRight = IsMovingLeft = false;
        
        // Assigns a new array rather than clearing it, so references to the old array keep their
        // values.
        ActivateAbility = new bool[10];
    }


    /// <summary>
    /// Scans every Sorcerer in the scene. With no other sorcerer it returns a null sorcerer and
    /// infinite distance.
    /// </summary>
    protected EnemyRecord FindClosestEnemySorcerer() {
        // Get an array of all objects with the Sorcerer script attached
        Sorcerer[] enemySorcerers = UnityEngine.Object.FindObjectsOfType<Sorcerer>();

        // Initialize variables to track the closest sorcerer and its distance
        Sorcerer closestSorcerer = null;
        float closestDistance = float.PositiveInfinity;

        // Iterate through the enemy sorcerers
        foreach (Sorcerer sorcerer in enemySorcerers)
        {
            // Skip this instance of the Sorcerer script itself
            if (sorcerer != this.sorcerer)
            {
                // Calculate the distance to the current enemy sorcerer
                float distance = Vector3.Distance(this.sorcerer.transform.position, sorcerer.transform.position);

                // Check if the current enemy sorcerer is closer than the previous closest
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestSorcerer = sorcerer;
                }
            }
        }

        return new EnemyRecord() { distance = closestDistance, sorcerer = closestSorcerer };
    }

    protected EnemyRecord FindMostPowerfulEnemySorcerer()
    {
        // Get an array of all objects with the Sorcerer script attached
        Sorcerer[] enemySorcerers = UnityEngine.Object.FindObjectsOfType<Sorcerer>();

        // Initialize variables to track the most powerful sorcerer and its power level
        Sorcerer mostPowerfulSorcerer = null;
        float highestPower = float.NegativeInfinity;

        // Iterate through the enemy sorcerers
        foreach (Sorcerer sorcerer in enemySorcerers)
        {
            // Skip this instance of the Sorcerer script itself
            if (sorcerer != this.sorcerer)
            {
                // Calculate the power level based on the Sorcerer's MaxHealth, CurrentHealth, MaxMana, and CurrentMana
                float power = sorcerer.MaxHealth + (sorcerer.MaxHealth - sorcerer.CurrentHealth) + sorcerer.MaxMana + (sorcerer.MaxMana - sorcerer.CurrentMana);

                // Check if the current enemy sorcerer is more powerful than the previous most powerful one
                if (power > highestPower)
                {
                    highestPower = power;
                    mostPowerfulSorcerer = sorcerer;
                }
            }
        }

        // The distance field carries the power score here, not a distance.
        return new EnemyRecord() { distance = highestPower, sorcerer = mostPowerfulSorcerer };
    }
    protected EnemyRecord FindMostPowerfulClosestEnemySorcerer()
    {
        // Get an array of all objects with the Sorcerer script attached
        Sorcerer[] enemySorcerers = UnityEngine.Object.FindObjectsOfType<Sorcerer>();

        // Initialize variables to track the most estimated sorcerer based on the specified formula
        Sorcerer mostEstimatedSorcerer = null;
        float highestEstimatedValue = float.NegativeInfinity;

        // Iterate through the enemy sorcerers
        foreach (Sorcerer sorcerer in enemySorcerers)
        {
            // Skip this instance of the Sorcerer script itself
            if (sorcerer != this.sorcerer)
            {
                // Calculate the estimated value based on the specified formula
                float estimatedValue = sorcerer.MaxHealth + (sorcerer.MaxHealth - sorcerer.CurrentHealth) + sorcerer.MaxMana + (sorcerer.MaxMana - sorcerer.CurrentMana) - Vector3.Distance(this.sorcerer.transform.position, sorcerer.transform.position);

                // Check if the current enemy sorcerer has a higher estimated value than the previous one
                if (estimatedValue > highestEstimatedValue)
                {
                    highestEstimatedValue = estimatedValue;
                    mostEstimatedSorcerer = sorcerer;
                }
            }
        }

        return new EnemyRecord() { distance = highestEstimatedValue, sorcerer = mostEstimatedSorcerer };
    }

    /// <summary>
    /// Any player type other than AI gets a keyboard controller.
    /// </summary>
    public static CharacterController Create(PlayerType playerType, Sorcerer sorcerer)
    {
        if (playerType == PlayerType.AI)
        {
            return new AIController() { sorcerer = sorcerer };
        }
        else
        {
            return new KeyboardController() { sorcerer = sorcerer };
        }
    }
}
