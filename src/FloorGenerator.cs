/*
 * Builds a square arena at start: a grid of floor tiles plus a ring of wall pieces around it. The
 * tile prefab is the menu choice stored in GameData, or a random one from floorPrefab when none
 * was chosen. Floor sits at z 1 behind the walls at z 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorGenerator : MonoBehaviour
{
    public int ArenaSize = 20;
    [SerializeField] GameObject WallLPrefab;
    [SerializeField] GameObject WallRPrefab;
    [SerializeField] GameObject WallBPrefab;
    [SerializeField] GameObject WallTPrefab;
    [SerializeField] GameObject WallTRCorner;
    [SerializeField] GameObject WallBRCorner;
    [SerializeField] GameObject WallTLCorner;
    [SerializeField] GameObject WallBLCorner;
    public List<GameObject> floorPrefab = new List<GameObject>();

    public static FloorGenerator Instance;

    void Start()
    {
        Instance = this;
        // The inspector value is overwritten by the menu setting, which defaults to 50.
        ArenaSize = GameData.ArenaSize;

        // Picked even when a tile was selected, so floorPrefab must be non-empty.
        int randomIndex = Random.Range(0, floorPrefab.Count);
        GameObject prefab = GameData.SelectedTile == null?
                            floorPrefab[randomIndex] : GameData.SelectedTile;
        // Generate floor
        for (float i = -(float)ArenaSize / 2; i <= ((float)ArenaSize / 2); i++)
        {
            // Runs from -size/2 to +size/2 inclusive; for size 20 that is -10 to 10, 21 tiles per
            // row and 441 tiles in all.
            for (float j = -(float)ArenaSize / 2; j <= ((float)ArenaSize / 2); j++)
            {
                Instantiate(prefab, new Vector3(j, i, 1), Quaternion.identity, transform);
            }
        }

        // Generate border
        float posMax = ((float)ArenaSize / 2) + 1;
        // The walls sit one unit outside the outermost tiles, so for size 20 they lie at -11 and
        // 11.
        float posMin = -(float)ArenaSize / 2 - 1;

        // Corners occupy the four cells where the edge runs below would meet, since those runs
        // only cover -size/2 to +size/2.
        Instantiate(WallTLCorner, new Vector3(posMin, posMax, 0), Quaternion.identity, transform);
        Instantiate(WallTRCorner, new Vector3(posMax, posMax, 0), Quaternion.identity, transform);
        Instantiate(WallBLCorner, new Vector3(posMin, posMin, 0), Quaternion.identity, transform);
        Instantiate(WallBRCorner, new Vector3(posMax, posMin, 0), Quaternion.identity, transform);

        for (float i = -(float)ArenaSize / 2; i <= ((float)ArenaSize / 2); i++)
        {
            Instantiate(WallLPrefab, new Vector3(posMin, i, 0), Quaternion.identity, transform);
            Instantiate(WallRPrefab, new Vector3(posMax, i, 0), Quaternion.identity, transform);
            Instantiate(WallTPrefab, new Vector3(i, posMax, 0), Quaternion.identity, transform);
            Instantiate(WallBPrefab, new Vector3(i, posMin, 0), Quaternion.identity, transform);
        }
    }
}
