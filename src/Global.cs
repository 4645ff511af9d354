/*
 * Holds game-wide shared state as static fields: manager references set by their owners, the
 * shared random generator, the settlement list and the world grids indexed [x, y]. It also formats
 * money amounts into three denominations. GameState starts at Menu and other code reads it to
 * decide which input and UI are active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameState
{
    Menu,
    Start,
    World,
    TavernUI,
    TradeUI,
    InventoryUI,
    Settlement
}
public static class Global
{
    // Main managers
    public static PlayerManager PlayerManager;
    public static PlayerDrawer PlayerDrawer;
    public static GameUI GameUI;
    public static TradeUI TradeUI;

    // Other
    public static System.Random RND;

    public static List<Settlement> Settlements = new List<Settlement>();

    // World
    public static Vector3 WorldPivot;
    public static float CubeSize;
    public static Vector2Int WorldSize;
    /// <summary>
    /// Per-cell movement cost read by Pathfinder, where 0 marks a blocked cell.
    /// </summary>
    public static float[,] PathfinderGrid;
    public static WorldPoint[,] WorldObjectGrid;
    public static GameObject[,] WorldInstanceGrid;
    public static WorldPoint[,] AddObjectGrid;
    public static GameObject[,] AddInstanceGrid;
    public static int IDPlacer;

    public static string MoneyText(int money)
    {
        // 100 of the smallest unit make one middle and 10000 make one top unit; 12345 gives "1 зм
        // 23 см 45 мм", 10000 gives "1 зм " and 0 gives "0 мм". Negative amounts give an empty
        // string because every part must be positive.
        int mm = money % 10000;
        string zm = Mathf.FloorToInt(money / 10000.0f) > 0 ? Mathf.FloorToInt(money / 10000.0f).ToString() + " зм " : "";
        string sm = Mathf.FloorToInt(mm / 100.0f) > 0 ? Mathf.FloorToInt(mm / 100.0f).ToString() + " см " : "";
        string mm2 = money == 0 || mm % 100 > 0 ? (mm % 100).ToString() + " мм" : "";

        return zm + sm + mm2;
    }

    
    public static GameState GameState = GameState.Menu;
}
