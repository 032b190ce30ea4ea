/*
 * Bundles a sorcerer, its unit and a distance into one value.
 */
using UnityEngine;
public struct EnemyRecord
{
    public Sorcerer sorcerer;
    public Unit unit;
    public float distance;
}
