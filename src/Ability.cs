/*
 * Serializable settings for one ability: prefab, cooldown, cost and icon.
 */
using UnityEngine;

[System.Serializable]
public class Ability
{
    public string Name;
    public GameObject Prefab;
    public float Cooldown;
    public int Cost;
    public Sprite Image;
}
