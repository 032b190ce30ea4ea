/*
 * Uniform spatial grid of partitionCount × partitionCount cells over the square arena, each cell a
 * list of units. Units add and remove themselves by cell coordinate, and GetUnitsNearPoint
 * collects whole cells around a point. All grid state is static and built in Awake, so the static
 * methods need Awake to have run. The class also holds the list of living sorcerers.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitManager : MonoBehaviour
{
  public static UnitManager inst;

  [SerializeField] int partitionCount = 10;

  public static List<Sorcerer> livingSorcerers;

  static List<Unit>[,] unitPartitions;

  float partitionWidth;
  Vector2 corner;

  private void Awake()
  {
    inst = this;

    unitPartitions = new List<Unit>[partitionCount, partitionCount];
    livingSorcerers = new List<Sorcerer>();

    for (int x = 0; x < partitionCount; x++)
    {
      for (int y = 0; y < partitionCount; y++)
      {
        unitPartitions[x, y] = new List<Unit>();
      }
    }

    FloorGenerator floorGenerator = FindObjectOfType<FloorGenerator>();
    // With ArenaSize 20 and 10 partitions, each cell is 2 units wide and the grid starts at corner
    // (-10, -10).
    partitionWidth = floorGenerator.ArenaSize / (float)partitionCount;
    corner = new Vector2(-floorGenerator.ArenaSize / 2f, -floorGenerator.ArenaSize / 2f);
  }

  public static void RegisterUnitInPartition(Vector2Int partition, Unit unit)
  {
    unitPartitions[partition.x, partition.y].Add(unit);
  }

  public static void RemoveUnitFromPartition(Vector2Int partition, Unit unit)
  {
    unitPartitions[partition.x, partition.y].Remove(unit);
  }

  //Get units that are somewhere near this point
  //This list is not everything near a point. It's optimized for larger amounts of units.
  public static Unit[] GetUnitsNearPoint(Vector3 point, float distance)
  {
    List<Unit> nearUnits = new List<Unit>();
    Vector2Int partitionCoord = GetPartitionCoord(point);

    // The span rounds up, so distance 3 with cell width 2 gives span 2 and a 5×5 block. The result
    // is whole square cells, so it can include units farther away than the given distance.
    int span = Mathf.CeilToInt(distance / inst.partitionWidth);

      for (int i = partitionCoord.x - span; i <= partitionCoord.x + span; i++)
      {
        for (int j = partitionCoord.y - span; j <= partitionCoord.y + span; j++)
        {
          // Cells that fall off the grid near the arena edge are skipped.
          if (i >= 0 && i < inst.partitionCount && j >= 0 && j < inst.partitionCount)
          {
            nearUnits.AddRange(unitPartitions[i, j]);
          }
        }
      }

    return nearUnits.ToArray();
  }

  public static Vector2Int GetPartitionCoord(Vector3 point)
  {
    // With corner (-10, -10) and width 2, the point (3, -10) maps to cell (6, 0). Points outside
    // the arena are clamped to the edge cells.
    Vector2Int p = new Vector2Int((int)((point.x - inst.corner.x) / inst.partitionWidth), (int)((point.y - inst.corner.y) / inst.partitionWidth));
    p = new Vector2Int(Mathf.Clamp(p.x, 0, inst.partitionCount - 1), Mathf.Clamp(p.y, 0, inst.partitionCount - 1));
    return p;
  }

  public static float ClampedDeltaTime()
  {
    // Caps the frame step at 0.1 s, so a long frame does not produce one large jump.
    return Mathf.Clamp(Time.deltaTime, 0, 0.1f);
  }
}
