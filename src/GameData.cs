/*
 * Static settings and match counters shared between the menu scene and the game scene. The menu
 * writes choices such as tile, sprite, summoner count and arena size, and GameStarter,
 * FloorGenerator and CameraManager read them. NextColor hands out the first color index not held
 * by a living sorcerer.
 */
using Unity.Services.Lobbies.Models;
using UnityEngine;

public static class GameData
{
    public static bool[] AbilityAvailable = new bool[10]; // Abilities the player can possess
    /// <summary>
    /// Indexed in parallel with AbilityAvailable and the ten ability event slots.
    /// </summary>
    public static int[] AbilityCost = { 5, 3, 10, 10, 15, 15, 10, 20, 10, 25 }; // Cost for each ability

    public static bool DoUpdates = true;

    public static Color[] colors = { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.white, new Color(1, 1, 0)};
    public static int colorIndex = 0;

    public static bool endlessMode = false;

    public static GameObject SelectedTile = null;
    public static int SelectedSprite = -1;

    public static int SummonersInGame = 8;

    public static int HumansInGame = 8;

    public static int PlayerSummoner = -1;
    public static int SummonersRemaining = 0;
    public static int UpgradesCollected = 0;


    public static int ArenaSize = 50;

    public static int KeysetSelected = 0; //0-1

    /// <summary>
    /// Marks the colors of living sorcerers and returns the lowest free index; if indices 0 and 2
    /// are taken, it returns 1.
    /// </summary>
    public static int NextColor()
    {
        bool[] takenColors = new bool[colors.Length];

        foreach (Sorcerer summoner in UnitManager.livingSorcerers)
        {
            takenColors[summoner.sorcererColorIndex] = true;
        }

        for(int i = 0; i < takenColors.Length; i++)
        {
            if (!takenColors[i])
            {
                return i;
            }   
        }

        // When every color is taken, index 1 is reused.
        return 1;
    }
}
