/*
 * Builds a tile world from layered Perlin noise and records it in shared Global grids: terrain, an
 * overlay for trees, settlements and roads, and a travel-cost grid. ClearWorld must run first,
 * since it destroys earlier instances and allocates the grids that GenerateWorld fills.
 * GenerateWorld seeds one System.Random, then lays terrain, forest, settlements and roads in that
 * order, each later pass able to overwrite overlay cells from earlier ones. InstantiateWorld
 * spawns GameObjects from the finished grids, so it comes after generation. All random choices
 * share one generator, so the order of passes and draws decides what a seed produces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for the world generation.
/// </summary>
public class WorldGenerator : MonoBehaviour
{
    [SerializeField] Vector2Int worldSize;
    [SerializeField] GameObject earthPrefab;
    [SerializeField] GameObject waterPrefab;
    [SerializeField] GameObject mountainPrefab;
    [SerializeField] GameObject mountainPeakPrefab;
    [SerializeField] GameObject treePrefab;
    [SerializeField] GameObject cityHousePrefab;
    [SerializeField] GameObject villagePrefab;
    /// <summary>
    /// GetRoadPrefab picks entry 0 for cells with fewer than two linked neighbours or two opposite
    /// ones, 1 for two adjacent ones, 2 for three and 3 for four, so the list needs four entries.
    /// </summary>
    [SerializeField] List<GameObject> roadPrefabs;

    [SerializeField] Vector3 worldPivot;
    [SerializeField] float cubeSize;
    [SerializeField] List<GenerationLayer> generationLayers;
    [SerializeField] float globalScaler;
    [SerializeField] bool isFixedOffset;
    /// <summary>
    /// waterLevel, mountainLevel and mountainPeakLevel are multipliers of a tile's medium level,
    /// not absolute heights; see GetPrefab.
    /// </summary>
    [SerializeField] float waterLevel;
    [SerializeField] float mountainLevel;
    [SerializeField] float mountainPeakLevel;
    [Space]
    [Header("Civilization")]
    [SerializeField] List<SettlementTypeBase> settlementTypes;
    [SerializeField] Vector2 villagesAmount;
    [SerializeField] Vector2 citiesAmount;
    /// <summary>
    /// citiesBetweenDistance applies only between two cities; every other pair of settlements uses
    /// vllagesBetweenDistance.
    /// </summary>
    [SerializeField] float citiesBetweenDistance;
    [SerializeField] float vllagesBetweenDistance;
    [SerializeField] Vector2Int citySizeRange;
    [SerializeField] Vector2Int villageSizeRange;
    [SerializeField] Vector2Int cityDistrictSpawnRange;
    [SerializeField] Vector2Int villageDistrictSpawnRange;
    [SerializeField] bool placeRoads;
    [Space]
    [Header("Forest")]
    [SerializeField] Vector2 forestAmount;
    [SerializeField] float treeLevel;
    [SerializeField] List<GenerationLayer> forestGenerationLayers;

    Pathfinder pathfinder;
    System.Random rnd;

    private Queue<System.Action> mainThreadActions = new Queue<System.Action>();

    private void Awake()
    {
        Global.WorldPivot = worldPivot;
        Global.CubeSize = cubeSize;
        Global.GameState = GameState.Menu;
    }

    //Clears world
    public void ClearWorld()
    {
        // Loops over the old terrain grid's bounds, which all four old grids share, so the
        // previous world's instances are destroyed even if worldSize has changed since.
        if(Global.WorldObjectGrid != null)
        {
            for (int y = 0; y < Global.WorldObjectGrid.GetLength(1); y++)
            {
                for (int x = 0; x < Global.WorldObjectGrid.GetLength(0); x++)
                {
                    Destroy(Global.AddInstanceGrid[x, y]);
                    Destroy(Global.WorldInstanceGrid[x, y]);
                }
            }
        }
        
        // The grids are reallocated at the current worldSize; Global.IDPlacer is not touched here,
        // so settlement IDs keep counting across worlds.
        Global.WorldObjectGrid = new WorldPoint[worldSize.x, worldSize.y];
        Global.WorldInstanceGrid = new GameObject[worldSize.x, worldSize.y];
        Global.AddObjectGrid = new WorldPoint[worldSize.x, worldSize.y];
        Global.AddInstanceGrid = new GameObject[worldSize.x, worldSize.y];
        Global.PathfinderGrid = new float[worldSize.x, worldSize.y];
        Global.Settlements.Clear();
    }

    //Generates world
    public void GenerateWorld(int seed)
    {
        Global.GameState = GameState.Menu;
        //Sets size
        Global.WorldSize = worldSize;
        //Rnd
        rnd = new System.Random(seed);
        // Stored in Global too; anything else drawing from it shifts the sequence the later passes
        // here receive.
        Global.RND = rnd;
        //Layers
        foreach (GenerationLayer layer in generationLayers)
        {
            // Offsets are drawn first, two values per layer in list order, terrain layers before
            // forest layers; changing either list changes every later draw.
            layer.SetOffset(isFixedOffset, rnd);
        }
        foreach (GenerationLayer layer in forestGenerationLayers)
        {
            layer.SetOffset(isFixedOffset, rnd);
        }
        //Setups loading bar
        GlobalThreader.Threader.SetupLoadingBar(worldSize.x * worldSize.y, "Генерация ландшафта");
        //Generates landscape
        GenerateLandscape();
        //Setups loading bar
        GlobalThreader.Threader.SetupLoadingBar(worldSize.x * worldSize.y, "Генерация леса");
        //Generates forest
        PlaceForest();
        //Goes through all settlement types
        foreach (SettlementTypeBase type in settlementTypes)
        {
            //if spawnable
            if (type.CanSpawn)
            {
                //Loading bar
                GlobalThreader.Threader.SetupLoadingBar(type.AmountRange.y, $"Генерация: {type.Name}");
                //Generates settlements
                PlaceSettlements(type.AmountRange, type.SizeRange, type.Type, type.HousePrefab, type.DistrictSpawnRange);
            }
        }
        //Generates roads
        if (placeRoads)
        {
            // Roads come last because they link the centres of all settlements placed above.
            PlaceRoads();
        }
    }

    //Generates land
    private void GenerateLandscape()
    {
        //Goes through all tiles
        for (int y = 0; y < worldSize.y; y++)
        {
            for (int x = 0; x < worldSize.x; x++)
            {
                //Mixed layers
                float mediumLevel;
                // x and y are normalised to the range 0 to just under 1, so each layer's
                // NoiseScale, not worldSize, sets how many noise features fit across the map.
                float mixedLayers = ApplyLayers(generationLayers, (float)x / worldSize.x, (float)y / worldSize.y, out mediumLevel);

                bool isWater;
                TileType tile;
                GameObject prefab = GetPrefab(mixedLayers, mediumLevel, out isWater, out tile);

                Vector2Int point = new Vector2Int(x, y);

                Global.WorldObjectGrid[point.x, point.y] = new WorldPoint(new Vector3(point.x, 0, point.y), prefab, isWater, tile, mediumLevel, mixedLayers, -1);
                // The cost comes from the raw terrain value and medium level; later passes
                // overwrite it for trees, settlements and roads.
                Global.PathfinderGrid[x, y] = GetPathfinderWeightValues(tile, mixedLayers, mediumLevel);
                GlobalThreader.Threader.AddLoadingBar();
            }
        }
    }

    //Instaitates world plane
    public void InstantiateWorld()
    {
        //Goes through all tiles
        for (int y = 0; y < worldSize.y; y++)
        {
            for (int x = 0; x < worldSize.x; x++)
            {
                GameObject prefab = Instantiate(Global.WorldObjectGrid[x, y].Prefab, worldPivot + Global.WorldObjectGrid[x, y].Position * cubeSize, Quaternion.identity);
                Global.WorldInstanceGrid[x, y] = prefab;

                if (Global.WorldObjectGrid[x, y].IsWater)
                {
                    // Water tiles sit at the same height GetPrefab used as the water threshold,
                    // medium level times waterLevel, so they form a level surface; land tiles use
                    // their stored YPos instead.
                    prefab.transform.position += new Vector3(0, Global.WorldObjectGrid[x, y].MediumLevel * waterLevel, 0);
                }
                else
                {
                    prefab.transform.position += new Vector3(0, Global.WorldObjectGrid[x, y].YPos, 0);
                }
                prefab.transform.parent = transform;

                if (Global.AddObjectGrid[x, y] != null)
                {
                    GameObject gameObject = Global.AddObjectGrid[x, y].Prefab;
                    Quaternion euler = Quaternion.identity;

                    // Road prefab and rotation are chosen here rather than during placement
                    // because they depend on the final contents of the neighbouring overlay cells.
                    if (Global.AddObjectGrid[x, y].Type == TileType.Road)
                    {
                        gameObject = GetRoadPrefab(new Vector2Int(x, y), out euler);
                    }

                    // Placed relative to the tile's already adjusted position, so overlay objects
                    // follow the terrain height.
                    GameObject addPrefab = Instantiate(gameObject, prefab.transform.position + new Vector3(0, 0.35f, 0), euler);
                    addPrefab.transform.parent = transform;
                    Global.AddInstanceGrid[x, y] = addPrefab;
                }
            }
        }
    }

    //Palces settlements
    private void PlaceSettlements(Vector2 amountRange, Vector2Int settlementSizeRange, TileType type, GameObject settlementPrefab, Vector2Int settlementDistrictRange)
    {
        //Goes through amount
        int amount = rnd.Next((int)amountRange.x, (int)amountRange.y);
        // rnd.Next excludes the upper bound, so AmountRange (3, 6) gives 3, 4 or 5 placement
        // attempts, and fractional range values are truncated.
        for (int i = 0; i < amount; i++)
        {
            Vector2Int position;
            bool isPosition = false;
            int attempts = 0;
            //Finds position
            do
            {
                isPosition = true;
                // Up to 500 random cells are tried; a cell fails when it is too close to an
                // existing settlement or CheckSurface rejects it.
                position = new Vector2Int(rnd.Next(0, worldSize.x), rnd.Next(0, worldSize.y));
                if (!CheckDistances(position, type) ||
                    !CheckSurface(position))
                {
                    isPosition = false;
                    attempts++;
                }

            } while (!isPosition && attempts < 500);

            // After 500 failures this settlement is dropped without notice, so fewer than amount
            // settlements may be placed.
            if(attempts < 500)
            {
                int size = rnd.Next(settlementSizeRange.x, settlementSizeRange.y);
                Settlement settlement = new Settlement(position, type, size, rnd, settlementDistrictRange);
                Global.Settlements.Add(settlement);

                // The centre cell is claimed unconditionally, replacing any tree; only the
                // surrounding cells depend on the layout and district chance.
                Global.AddObjectGrid[position.x, position.y] = new WorldPoint(new Vector3(position.x, 0, position.y), settlementPrefab, false, type, 0, 0, settlement.ID);
                //Pathfinder
                Global.PathfinderGrid[position.x, position.y] = GetPathfinderWeightValues(type, Global.WorldObjectGrid[position.x, position.y].YPos, Global.WorldObjectGrid[position.x, position.y].MediumLevel);

                //Layout
                for (int y = Mathf.Clamp(position.y - size, 0, worldSize.y - 1); y <= Mathf.Clamp(position.y + size, 0, worldSize.y - 1); y++)
                {
                    // The scan covers a square of side 2*size+1 clamped to the grid: for size 2 at
                    // (1, 5), x runs from 0 to 3 and y from 3 to 7.
                    for (int x = Mathf.Clamp(position.x - size, 0, worldSize.x - 1); x <= Mathf.Clamp(position.x + size, 0, worldSize.x - 1); x++)
                    {
                        if (PlaceSettlementLayout(settlement, x, y))
                        {
                            // Each accepted cell carries the settlement's ID, linking it to its
                            // Settlement in Global.Settlements.
                            Global.AddObjectGrid[x, y] = new WorldPoint(new Vector3(x, 0, y), settlementPrefab, false, type, 0, 0, settlement.ID);
                            //Pathfinder
                            Global.PathfinderGrid[x, y] = GetPathfinderWeightValues(type, Global.WorldObjectGrid[x, y].YPos, Global.WorldObjectGrid[x, y].MediumLevel);
                        }
                    }
                }

                //Loading bar
                GlobalThreader.Threader.AddLoadingBar();
            }
        }
    }

    //Places settlement layout
    private bool PlaceSettlementLayout(Settlement settlement, int x, int y)
    {
        bool isSettlement = false;

        //Settlement layout
        switch (settlement.SettlementLayout)
        {
            case SettlementLayout.Square:
                // Square accepts every land cell in the scanned square.
                if(CheckSurface(new Vector2Int(x, y)))
                {
                    isSettlement = true;
                }
                break;
            case SettlementLayout.Circle:
                // Circle keeps land cells within Euclidean distance SettlementSize of the centre:
                // with size 2, the cell two steps along x is inside, while the one two along x and
                // one along y, at about 2.24, is outside.
                if(Vector2.Distance(new Vector2(x, y), new Vector2(settlement.Position.x, settlement.Position.y)) <= settlement.SettlementSize &&
                    CheckSurface(new Vector2Int(x, y)))
                {
                    isSettlement = true;
                }
                break;
        }

        if (isSettlement)
        {
            // The chance works as a percentage: rnd.Next(0, 100) yields 0 to 99, so a chance of 40
            // accepts 40 of those values and 100 or more accepts every cell. rnd is drawn only for
            // cells that passed the layout test.
            if(rnd.Next(0, 100) < settlement.SettlementDistrictChance)
            {
                return true;
            }
        }

        return false;
    }

    //Palces roads
    private void PlaceRoads()
    {
        // GraphConnector is built from the travel-cost grid and asked to link every settlement
        // centre; each connection comes back as a list of cells.
        GraphConnector graphConnector = new GraphConnector(Global.PathfinderGrid);

        List<Vector2Int> objectPositions = new List<Vector2Int>();
        foreach (Settlement settlement in Global.Settlements)
        {
            objectPositions.Add(settlement.Position);
        }

        List<List<Vector2Int>> roadPath = graphConnector.ConnectGraphPoints(objectPositions);

        GlobalThreader.Threader.SetupLoadingBar(roadPath.Count, "Прокладка дорог");
        foreach (List<Vector2Int> road in roadPath)
        {
            for (int i = 0; i < road.Count; i++)
            {
                // Cells already holding a village or city are skipped, so roads pass through
                // settlements without replacing them, while trees and earlier road cells are
                // overwritten.
                if (Global.AddObjectGrid[road[i].x, road[i].y] != null)
                {
                    if(Global.AddObjectGrid[road[i].x, road[i].y].Type == TileType.Village)
                    {
                        continue;
                    }
                    if (Global.AddObjectGrid[road[i].x, road[i].y].Type == TileType.City)
                    {
                        continue;
                    }
                }
                // Every road cell gets the first road prefab as a placeholder; InstantiateWorld
                // chooses the actual piece from its neighbours.
                Global.AddObjectGrid[road[i].x, road[i].y] = new WorldPoint(new Vector3(road[i].x, 0, road[i].y), roadPrefabs[0], false, TileType.Road, 0, 0, -1);
                //Pathfinder
                Global.PathfinderGrid[road[i].x, road[i].y] = GetPathfinderWeightValues(TileType.Road, Global.WorldObjectGrid[road[i].x, road[i].y].YPos, Global.WorldObjectGrid[road[i].x, road[i].y].MediumLevel);
            }
            GlobalThreader.Threader.AddLoadingBar();
        }
    }

    //Gets road prefab based on directions
    private GameObject GetRoadPrefab(Vector2Int pos, out Quaternion euler)
    {
        euler = Quaternion.Euler(0, 0, 0);

        bool top = false, bottom = false, left = false, right = false;
        int roadCount = 0;
        // Neighbours are probed as +x into left, +y into top, -x into right and -y into bottom;
        // the rotations below use these names.
        roadCount += GetRoadPos(pos, 1, 0, out left);
        roadCount += GetRoadPos(pos, 0, 1, out top);
        roadCount += GetRoadPos(pos, -1, 0, out right);
        roadCount += GetRoadPos(pos, 0, -1, out bottom);

        switch (roadCount)
        {
            // With one neighbour the piece turns 90 degrees when that neighbour lies along y and
            // stays at 0 along x; with none the rotation stays 0.
            case 0:
            case 1:
                if (top || bottom)
                {
                    euler = Quaternion.Euler(0, 90, 0);
                }
                if (right || left)
                {
                    euler = Quaternion.Euler(0, 0, 0);
                }
                break;
            // Two opposite neighbours break out to the first prefab at the end; two adjacent ones
            // take the second prefab, for example top and right (cells at y+1 and x-1) rotate it
            // 180 degrees.
            case 2:
                if (top && bottom)
                {
                    euler = Quaternion.Euler(0, 90, 0);
                    break;
                }
                if (right && left)
                {
                    euler = Quaternion.Euler(0, 0, 0);
                    break;
                }

                if (top && right)
                {
                    euler = Quaternion.Euler(0, 180, 0);
                }
                if (top && left)
                {
                    euler = Quaternion.Euler(0, 270, 0);
                }
                if (bottom && right)
                {
                    euler = Quaternion.Euler(0, 90, 0);
                }
                if (bottom && left)
                {
                    euler = Quaternion.Euler(0, 0, 0);
                }
                return roadPrefabs[1];
            case 3:
                // Three neighbours leave exactly one side empty, and that side alone sets the
                // rotation.
                if (!right)
                {
                    euler = Quaternion.Euler(0, 0, 0);
                }
                if (!top)
                {
                    euler = Quaternion.Euler(0, 90, 0);
                }
                if (!left)
                {
                    euler = Quaternion.Euler(0, 180, 0);
                }
                if (!bottom)
                {
                    euler = Quaternion.Euler(0, 270, 0);
                }
                return roadPrefabs[2];
            case 4:
                return roadPrefabs[3];
        }

        return roadPrefabs[0];
    }

    //Returns if road is nearby
    private int GetRoadPos(Vector2Int pos, int x, int y, out bool direction)
    {
        if (pos.x + x >= 0 && pos.y + y >= 0 && pos.x + x < worldSize.x && pos.y + y < worldSize.y)
        {
            if (Global.AddObjectGrid[pos.x + x, pos.y + y] != null)
            {
                // Village and city cells count as links, so road pieces beside a settlement turn
                // towards it; cells off the grid count as no link.
                if (Global.AddObjectGrid[pos.x + x, pos.y + y].Type == TileType.Road || Global.AddObjectGrid[pos.x + x, pos.y + y].Type == TileType.Village || Global.AddObjectGrid[pos.x + x, pos.y + y].Type == TileType.City)
                {
                    direction = true;
                    return 1;
                }
            }
        }

        direction = false;
        return 0;
    }

    //Checks distances between settlements
    private bool CheckDistances(Vector2Int position, TileType type)
    {
        foreach (Settlement settlement in Global.Settlements)
        {
            // Distances are Euclidean in cells and a distance equal to the limit also rejects; a
            // city candidate checked against a village uses the village limit.
            if (settlement.Type == TileType.City && type == TileType.City)
            {
                if (Vector2.Distance(settlement.Position, position) <= citiesBetweenDistance)
                {
                    return false;
                }
                continue;
            }
            if (Vector2.Distance(settlement.Position, position) <= vllagesBetweenDistance)
            {
                return false;
            }
        }
        return true;
    }

    //Checks surface
    private bool CheckSurface(Vector2Int position)
    {
        // Requires x and y strictly above 0, so row 0 and column 0 are never accepted, and rejects
        // water; mountains count as valid surface.
        if(position.x > 0 && position.y > 0 && position.x < worldSize.x && position.y < worldSize.y)
        {
            if (Global.WorldObjectGrid[position.x, position.y].Type != TileType.Water)
                return true;
        }
        return false;
    }
    
    //Places forest
    private void PlaceForest()
    {
        //Goes through all tiles
        for (int y = 0; y < worldSize.y; y++)
        {
            for (int x = 0; x < worldSize.x; x++)
            {
                //Mixed layers
                float mediumLevel;
                // Forest uses its own noise layers; only their raw sum is compared with treeLevel,
                // and the medium level they return is ignored.
                float mixedLayers = ApplyLayers(forestGenerationLayers, (float)x / worldSize.x, (float)y / worldSize.y, out mediumLevel);

                // Trees go only on tiles that are not water, mountain or mountain peak; because
                // this runs before settlements and roads, those passes can replace trees.
                if (Global.WorldObjectGrid[x, y].Type != TileType.Water && Global.WorldObjectGrid[x, y].Type != TileType.Mountain && Global.WorldObjectGrid[x, y].Type != TileType.MountainPeak)
                {
                    if (mixedLayers >= treeLevel)
                    {
                        Global.AddObjectGrid[x, y] = new WorldPoint(new Vector3(x, 0, y), treePrefab, false, TileType.Trees, 0, 0, -1);
                        //Pathfinder
                        Global.PathfinderGrid[x, y] = GetPathfinderWeightValues(TileType.Trees, Global.WorldObjectGrid[x, y].YPos, Global.WorldObjectGrid[x, y].MediumLevel);
                        //Loading bar
                        GlobalThreader.Threader.AddLoadingBar();
                    }
                }
            }
        }
    }

    //Gets prefab
    private GameObject GetPrefab(float pos, float mediumLevel, out bool isWater, out TileType tile)
    {
        isWater = false;
        tile = TileType.Earth;

        // Thresholds scale with the medium level and are tested water first, then peak before
        // mountain, so a value above both mountain thresholds becomes a peak. With medium 1,
        // waterLevel 0.1, mountainLevel 0.5 and mountainPeakLevel 0.8: 0.05 is water, 0.3 earth,
        // 0.6 mountain and 0.9 peak.
        if (pos <= mediumLevel * waterLevel)
        {
            isWater = true;
            tile = TileType.Water;
            return waterPrefab;
        }
        else if (pos >= mediumLevel * mountainPeakLevel)
        {
            tile = TileType.MountainPeak;
            return mountainPeakPrefab;
        }
        else if (pos >= mediumLevel * mountainLevel)
        {
            tile = TileType.Mountain;
            return mountainPrefab;
        }


        return earthPrefab;
    }

    //Applys noise layers all together
    private float ApplyLayers(List<GenerationLayer> layers, float x, float y, out float mediumLevel)
    {
        float layerPoint = 0;
        mediumLevel = 0;

        foreach (GenerationLayer layer in layers)
        {
            float sampleX = x * layer.NoiseScale + layer.Offset.x;
            float sampleY = y * layer.NoiseScale + layer.Offset.y;
            float point = Mathf.PerlinNoise(sampleX, sampleY);
            point = Mathf.Clamp(point, layer.Clamp.x, layer.Clamp.y);

            // Each layer adds (point - 0.5) * Attenuation * Impact, centring its contribution on
            // zero, while mediumLevel collects Attenuation / 2 * Impact. Example: Attenuation 2,
            // Impact 1 and point 0.7 add 0.4 to the value and 1 to mediumLevel.
            layerPoint += (point * layer.Attenuation * layer.Impact) - (layer.Attenuation / 2 * layer.Impact);
            mediumLevel += (layer.Attenuation / 2) * layer.Impact;
        }
        // Only the summed value is multiplied by globalScaler; mediumLevel is returned unscaled,
        // so globalScaler shifts terrain relative to the level thresholds.
        return layerPoint * globalScaler;
    }

    //Takes from grid points
    private float GetPathfinderWeightValues(TileType type, float altitute, float mediumAltitude)
    {
        // The altitude term is |medium / altitude| * 0.2 clamped to 0..2, so it grows as altitude
        // nears zero: medium 1 and altitude 0.5 give 0.4, an Earth cost of 1.4. Altitude 0 with a
        // non-zero medium divides to infinity and clamps to 2.
        float sum = Mathf.Clamp(Mathf.Abs(mediumAltitude / altitute) * 0.2f, 0, 2);

        switch (type)
        {
            case TileType.Earth:
                return 1f + sum;
            case TileType.Water:
                // Water returns 0 with no altitude term; every other type, including unlisted
                // ones, adds it.
                return 0f;
            case TileType.Trees:
                return 1.5f + sum;
            case TileType.Mountain:
                return 2f + sum;
            case TileType.MountainPeak:
                return 3f + sum;
            case TileType.Village:
                return 1f + sum;
            case TileType.City:
                return 1f + sum;
            case TileType.Road:
                return 0.5f + sum;
        }
        return 1f + sum;
    }
}

[System.Serializable]
public class GenerationLayer
{
    /// <summary>
    /// Serialized, but SetOffset overwrites it on every GenerateWorld call.
    /// </summary>
    [SerializeField] private Vector2 offset = Vector2.zero;

    public float NoiseScale;
    public float Attenuation;
    public Vector2 Clamp;
    [Range(0, 10)]
    public float Impact;

    public Vector2 Offset { get => offset; }

    //Sets offset
    public void SetOffset(bool isFixed, System.Random rnd)
    {
        // A fixed offset samples every layer from the noise origin, so the noise, and with it
        // terrain and forest, comes out the same for every seed.
        if (isFixed)
        {
            offset = Vector2.zero;
        }
        else
        {
            // rnd.Next(0, 99999) gives 0 to 99998 on each axis, moving each layer to a different
            // region of the noise field.
            offset = new Vector2(rnd.Next(0, 99999), rnd.Next(0, 99999));
        }
    }
}

[System.Serializable]
public class SettlementTypeBase
{
    public string Name;
    public GameObject HousePrefab;
    public TileType Type;

    public Vector2 AmountRange;
    public float BetweenDistance;
    public Vector2Int SizeRange;
    public Vector2Int DistrictSpawnRange;
    public bool CanSpawn;
}

public class Settlement
{
    public string Name { get; private set; }
    public TileType Type { get; private set; }

    public Vector2Int Position { get; private set; }

    public Economy Economy { get; private set; }
    public int ID { get; private set; }
    public int SettlementSize { get; private set; }
    public int SettlementDistrictChance { get; private set; }
    public SettlementLayout SettlementLayout { get; private set; }
    public List<Wife> Wives { get; private set; } 

    public Settlement(Vector2Int position, TileType type, int size, System.Random rnd, Vector2Int settlementDistrictRange)
    {
        Position = position;
        Type = type;
        Name = GenerateName(Type);

        // Every settlement gets an Economy with four product slots, built from its tile type; its
        // draws from rnd come before those for the layout, district chance and wife count.
        Economy = new Economy(type, rnd, 4);

        SettlementSize = size;
        SettlementLayout = SetSettlementLayout(size, type, rnd);

        // Drawn once per settlement with an exclusive upper bound and used as the percentage in
        // PlaceSettlementLayout.
        SettlementDistrictChance = rnd.Next(settlementDistrictRange.x, settlementDistrictRange.y);

        // IDs come from the shared Global counter in creation order; the same ID is stored on
        // every overlay cell of this settlement.
        ID = Global.IDPlacer;
        Global.IDPlacer += 1;

        Wives = new List<Wife>();
        int wifeAmount = rnd.Next(0, 4);
        for (int i = 0; i < wifeAmount; i++)
        {
            Wives.Add(new Wife());
        }      
    }

    public static string GetArchtype(TileType type)
    {
        switch (type)
        {
            case TileType.Village:
                return "Деревня";
            case TileType.City:
                return "Город";
        }
        return "Деревня";
    }

    //Setups settlement layout
    private SettlementLayout SetSettlementLayout(int size, TileType type, System.Random rnd)
    {
        // Cities pick Square or Circle at random; other types do so only when size exceeds 1, and
        // otherwise stay Square without drawing from rnd.
        switch (type)
        {
            case TileType.City:
                SettlementLayout[] cityLayouts = new SettlementLayout[] { SettlementLayout.Square, SettlementLayout.Circle };
                return cityLayouts[rnd.Next(0, cityLayouts.Length)];
        }
        if (size > 1)
        {
            SettlementLayout[] layouts = new SettlementLayout[] { SettlementLayout.Square, SettlementLayout.Circle };
            return layouts[rnd.Next(0, layouts.Length)];
        }
        return SettlementLayout.Square;
    }

    private string GenerateName(TileType type)
    {
        string baseString = "";

        // The name is a fixed string per type, so all settlements of one type share a name.
        switch (type)
        {
            case TileType.Village:
                baseString = "Животня";
                break;
            case TileType.City:
                baseString = "Живоград";
                break;
        }

        return baseString;
    }
}
