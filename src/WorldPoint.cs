/*
 * Stores the data for one world grid cell, set once in the constructor: world position, prefab,
 * water flag, tile type, level values and the owning settlement's ID. Global.WorldObjectGrid and
 * Global.AddObjectGrid hold these, and GameUI reads SettlementID to map a hovered tile to its
 * settlement.
 */
using UnityEngine;

//---------WORLD STRUCT-----------------
public class WorldPoint
{
    public Vector3 Position { get; private set; }
    public GameObject Prefab { get; private set; }
    public bool IsWater { get; private set; }
    public TileType Type { get; private set; }
    public float MediumLevel { get; private set; }
    public float YPos { get; private set; }
    /// <summary>
    /// Compared with Settlement.ID in GameUI to find which settlement a tile belongs to and which
    /// tiles to tint.
    /// </summary>
    public int SettlementID { get; private set; }
    public WorldPoint(Vector3 position, GameObject prefab, bool isWater, TileType type, float mediumLevel, float yPos, int settlementID)
    {
        Position = position;
        Prefab = prefab;
        IsWater = isWater;
        Type = type;
        MediumLevel = mediumLevel;
        YPos = yPos;
        SettlementID = settlementID;
    }
}
