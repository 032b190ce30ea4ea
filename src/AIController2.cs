/*
 * Computer-controlled sorcerer that locks onto one enemy sorcerer, walks toward it until within
 * the sorcerer's approach distance, and triggers ability slot 1 on a fixed timer. The targeting
 * strategy is rolled once on the first Update; Mixed re-rolls among the three concrete strategies
 * each time a target is chosen.
 */
using UnityEngine;

public class AIController2 : CharacterController
{
    enum Strategy { Closest, MostPowerful, Balance, Mixed, None }

    /// <summary>
    /// None marks that no strategy has been rolled yet.
    /// </summary>
    private Strategy strategy=Strategy.None;
    public float spawnDelay = 2;

    public float spawnTimer = 0;
    public Sorcerer currentTarget = null;

    public override void Update()
    {
        // Range(0, 4) excludes None.
        if (strategy == Strategy.None)
            strategy = (Strategy)(Random.Range(0, 4));

        if (currentTarget == null)
        {
            ChooseTarget();

        }
        
        
        Vector3 displacement = currentTarget.transform.position - sorcerer.transform.position;
        Vector3 direction = displacement.normalized;
        // Each axis follows only the sign of the direction, so even a tiny offset sets a flag;
        // only an exact zero leaves both off.
        if (displacement.magnitude > sorcerer.approachDistance)
        {
            // Move towards the target sorcerer
            if (direction.x < 0)
            {
                IsMovingLeft = true;
                IsMovingRight = false;
            }
            else if (direction.x > 0)
            {
                IsMovingLeft = false;
                IsMovingRight = true;
            }
            else
            {
                IsMovingLeft = false;
                IsMovingRight = false;
            }

            if (direction.y > 0)
            {
                IsMovingUp = true;
                IsMovingDown = false;
            }
            else if (direction.y < 0)
            {
                IsMovingUp = false;
                IsMovingDown = true;
            }
            else
            {
                IsMovingUp = false;
                IsMovingDown = false;
            }
        }
        else
        {
            IsMovingUp = false;
            IsMovingDown = false;
            IsMovingLeft = false;
            IsMovingRight = false;
        }

        spawnTimer += Time.deltaTime;
        // Subtracting rather than resetting keeps the overshoot: delay 2 and timer 2.1 fire once
        // and leave 0.1.
        if (spawnTimer > spawnDelay)
        {
            spawnTimer -= spawnDelay;
            ActivateAbility[1] = true;
        }
    }
    void ChooseTarget()
    {
        if (currentTarget != null)
            currentTarget.OnSorcererDied -= TargetDied;
        // The chosen strategy's search returns a record whose sorcerer becomes the target.
        Strategy chosenStrat = strategy;
        if (chosenStrat == Strategy.Mixed)
            chosenStrat = (Strategy)Random.Range(0, 3);

        switch (chosenStrat)
        {
            case Strategy.Closest:
                currentTarget = FindClosestEnemySorcerer().sorcerer;
                break;
            case Strategy.MostPowerful:
                currentTarget = FindMostPowerfulEnemySorcerer().sorcerer;
                break;
            case Strategy.Balance:
                currentTarget = FindMostPowerfulClosestEnemySorcerer().sorcerer;
                break;
        }
    }

    /// <summary>
    /// Clears the target and re-targets only when the reported sorcerer is the current target; any
    /// other sorcerer is just unsubscribed.
    /// </summary>
    void TargetDied(Sorcerer s)
    {
        if (s != currentTarget)
        {
            s.OnSorcererDied -= TargetDied;
            return;
        }
        s.OnSorcererDied -= TargetDied;
        currentTarget = null;
        ChooseTarget();
    }
}
