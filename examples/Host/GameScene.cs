// The game's scene, made in code as Unity would load it: its objects, their components and serialized fields,
// and the commands that a player types: the mouse, the keys and the UI buttons.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in its constructor, then turns each typed command into input values and
/// stepped frames; the buttons table and the texts named "Button" that the Button helper makes must
/// stay in step, because "press" looks up both by the same label.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Each mask built from these layers is a single bit: 1 &lt;&lt; 8 is 256, for the village and
    /// city houses, and 1 &lt;&lt; 9 is 512, for the wares, the brides and the settlement's market,
    /// quarter and bank.
    /// </summary>
    public const int SettlementsLayer = 8;
    public const int TradeLayer = 9;

    // Paces the frames in real time, as a player sees them
    public bool RealTime;

    // The UI buttons, by the method that they call
    private readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();

    /// <summary>
    /// Objects are made in dependency order, because each Add call fills in references to objects
    /// made before it; the one back reference, from the menu to its Threader, is filled in
    /// afterwards by Set.
    /// </summary>
    public GameScene()
    {
        // Camera.main, Physics.Raycast and Look all search this global list, so emptying it first
        // keeps objects from an earlier scene out of all three.
        GameObject.All.Clear();
        // With the default 1920 by 1080 screen this is 960, 540.
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        // Main camera, above the world and looking down at it
        GameObject camera = Make("Main Camera", null, 20, 35, 0);
        camera.tag = "MainCamera";
        // A turn of 60 degrees about x swings the forward axis from (0, 0, 1) to about (0, -0.87,
        // 0.5), which points the camera down and ahead.
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        camera.AddComponent<Camera>();
        Add<CameraMoving>(camera, "horizontalSpeed", 20f, "verticalSpeed", 100f, "rotatingSpeed", 90f, "borderWidth", 0.05f,
            "xClamp", new Vector2(0, 40), "yClamp", new Vector2(10, 60), "zClamp", new Vector2(-20, 40), "text", Text("CameraLabel", null));

        // Prefabs with blank art
        Transform prefabs = Make("Prefabs").transform;
        // Every prefab below an inactive parent is inactive in hierarchy, so Look and
        // Physics.Raycast skip them even though they carry colliders and texts.
        prefabs.gameObject.SetActive(false);
        GameObject villageHouse = Box("VillageHouse", prefabs, "Untagged", SettlementsLayer, 0.8f);
        GameObject cityHouse = Box("CityHouse", prefabs, "Untagged", SettlementsLayer, 0.8f);
        villageHouse.AddComponent<Renderer>();
        cityHouse.AddComponent<Renderer>();
        // Five boxes are named after the ProductType values 0 to 4; a scale of 50 times the 0.02
        // scale of TradeObjects comes to one unit.
        List<GameObject> wares = Enumerable.Range(0, 5).Select(i => Box(((ProductType)i).ToString(), prefabs, "Tradeble", TradeLayer, 50)).ToList();
        wares.ForEach(w => w.AddComponent<Tradeble>());
        List<GameObject> brides = Enum.GetNames(typeof(WifeAvatar)).Select(n => Box(n, prefabs, "Wife", TradeLayer, 1)).ToList();
        foreach (GameObject bride in brides)
        {
            bride.AddComponent<WifeInfo>();
            bride.AddComponent<Animator>();
            bride.AddComponent<Tradeble>();
        }

        // World
        var generator = Add<WorldGenerator>(Make("WorldGenerator"), "worldSize", new Vector2Int(40, 40),
            "earthPrefab", Make("Earth", prefabs), "waterPrefab", Make("Water", prefabs), "mountainPrefab", Make("Mountain", prefabs),
            "mountainPeakPrefab", Make("MountainPeak", prefabs), "treePrefab", Make("Tree", prefabs),
            "roadPrefabs", Enumerable.Range(0, 4).Select(i => Make("Road" + i, prefabs)).ToList(), "cubeSize", 1f,
            "generationLayers", new List<GenerationLayer> { Layer(3, 1), Layer(9, 0.5f) }, "globalScaler", 10f,
            "waterLevel", -2f, "mountainLevel", 2.5f, "mountainPeakLevel", 4f,
            "settlementTypes", new List<SettlementTypeBase> { Settlements("Деревни", villageHouse, TileType.Village, 4, 1), Settlements("Города", cityHouse, TileType.City, 2, 2) },
            "citiesBetweenDistance", 10f, "vllagesBetweenDistance", 5f, "placeRoads", true,
            "treeLevel", 0.8f, "forestGenerationLayers", new List<GenerationLayer> { Layer(6, 1) });

        // Menu: the wagon rides off while the world is generated
        GameObject wagon = Make("Wagon", null, -10, 0, 0);
        var menu = Add<MenuManager>(wagon, "wheels", new List<Transform> { Make("Wheel", wagon.transform, -1).transform, Make("Wheel", wagon.transform, 1).transform },
            "wheelRotateSpeed", 360f, "vagonSpeed", 10f, "xBorder", 10f);
        // Each Button call puts a text reading the method name on the wagon and also stores the
        // delegate under that text for "press".
        Button("StartGame", wagon, menu.StartGame);
        Button("ExitGame", wagon, menu.ExitGame);
        // The Threader needs the menu and the menu needs the Threader, so the menu is made first
        // and its threader field is set here, once the Threader exists.
        Set(menu, "threader", Add<Threader>(Make("Threader"), "worldGenerator", generator, "loadingBar", UI("LoadingBar", null).transform,
            "loadingLabel", Text("LoadingLabel", null), "menuManager", menu));

        // Player
        Add<PlayerManager>(Make("PlayerManager"), "startingMoney", 20000, "startingTurns", 200);
        GameObject player = Make("Player");
        player.SetActive(false);
        Add<PlayerDrawer>(Make("PlayerDrawer"), "playerObject", player, "speed", 10f, "turnTime", 0.2f);

        // World UI
        GameObject worldUI = UI("WorldUI", null);
        GameObject settlementView = UI("SettlementView", null);
        GameObject lossScreen = UI("LossScreen", null);
        // The mask is 256, the single bit of SettlementsLayer, which the village and city houses
        // carry.
        Add<GameUI>(Make("GameUI"), "layerMask", (LayerMask)(1 << SettlementsLayer), "worldUI", worldUI,
            "turnsLeft", Text("TurnsLeft", worldUI), "moneyLabel", Text("Money", worldUI), "expensesLabel", Text("Expenses", worldUI),
            "viewSettlementRect", settlementView.transform, "viewSettlementBack", Image("SettlementBack", settlementView),
            "viewSettlementName", Text("SettlementName", settlementView), "viewSettlementArchetype", Text("SettlementType", settlementView),
            "viewSettlementRoute", Text("Route", settlementView), "viewSettlementRouteExpenses", Text("RouteExpenses", settlementView),
            "viewSettlementError", Text("RouteError", settlementView), "lossScreen", lossScreen, "lossCauseLabel", Text("LossCause", lossScreen));
        // The screen is hidden only after its texts are made under it, so the loss cause label
        // exists but Look does not list it until the screen is shown.
        lossScreen.SetActive(false);

        // Settlement: its map, its market and its quarter stand before the camera
        GameObject map = Make("SettlementMap", camera.transform, 0, -1, 10);
        // These three boxes of size 2 sit at x -3, 0 and 3 under the map, and the map hangs 10
        // units ahead of the camera and 1 unit below it, so they move with the camera and Look
        // reports them by their tags.
        Box("Market", map.transform, "Market", TradeLayer, 2, -3);
        Box("Quarter", map.transform, "Quarter", TradeLayer, 2, 0);
        Box("Bank", map.transform, "Bank", TradeLayer, 2, 3);
        // The trade objects stand on a canvas of 50 units to 1, as the wife's ware expects
        GameObject tradeObjects = Make("TradeObjects", camera.transform, 0, 0, 10);
        // 0.02 is the inverse of the 50-unit scale of the wares, so the cell offsets of 100 below
        // become 2 world units.
        tradeObjects.transform.localScale = Vector3.one * 0.02f;
        GameObject quarterObjects = Make("QuarterObjects", camera.transform, 0, -1, 8);
        GameObject tradeUI = UI("TradeWindow", null), settlementUI = UI("SettlementWindow", null), quarterUI = UI("QuarterWindow", null);
        GameObject itemView = UI("ItemView", null), buildingView = UI("BuildingView", null), wifeView = UI("WifeView", null);
        // The player cells form 4 columns and 3 rows: column i % 4 gives x = -350 + 100 per
        // column, and row i / 4 gives y = 100 - 100 per row, so cell 5 lands at (-250, 0); the
        // trader cells form one row at y 100, from x 100 to 400.
        var tradeScript = Add<TradeUI>(Make("TradeUI"), "tradeObjectUI", tradeObjects, "tradeUI", tradeUI, "worldUI", worldUI,
            "settlementViewUI", settlementView, "settlementUI", settlementUI, "quarterObjectUI", quarterObjects, "quarterUI", quarterUI,
            "itemViewRect", itemView.transform, "itemViewBackground", Image("ItemBack", itemView), "itemViewName", Text("ItemName", itemView),
            "itemViewArchtype", Text("ItemType", itemView), "itemViewPrice", Text("ItemPrice", itemView), "itemViewMaxCapacity", Text("ItemStack", itemView),
            "buildingViewRect", buildingView.transform, "buildingViewBackground", Image("BuildingBack", buildingView),
            "buildingViewName", Text("BuildingName", buildingView), "buildingViewText", Text("BuildingText", buildingView),
            "wifeViewRect", wifeView.transform, "wifeViewBackground", Image("WifeBack", wifeView), "wifeViewPerksBackground", Image("WifePerksBack", wifeView),
            "wifeViewName", Text("WifeName", wifeView), "wifeViewPerks", Text("WifePerks", wifeView),
            "wifeViewRequirementsPrefab", Text("Requirement", prefabs.gameObject).gameObject, "wifeViewRequirementsAnchor", new Vector3(0, -40, 0), "wifeViewRequirementsHeight", 30f,
            "wifePrefabs", brides, "wifeSpawnAnchor", Vector3.zero, "wifeSpawnInterval", new Vector3(2, 0, 0),
            "playerCells", Enumerable.Range(0, 12).Select(i => Make("PlayerCell", tradeObjects.transform, -350 + i % 4 * 100, 100 - i / 4 * 100).transform).ToList(),
            "playerCellAmounts", Enumerable.Range(0, 12).Select(i => Text("PlayerCell" + i, tradeUI)).ToList(),
            "traderCells", Enumerable.Range(0, 4).Select(i => Make("TraderCell", tradeObjects.transform, 100 + i * 100, 100).transform).ToList(),
            "traderCellAmounts", Enumerable.Range(0, 4).Select(i => Text("TraderCell" + i, tradeUI)).ToList(),
            "playerMoneyLabel", Text("PlayerMoney", tradeUI), "traderMoneyLabel", Text("TraderMoney", tradeUI),
            "settlementMap", Add<SettlementMap>(map, "shrinkTime", 0.5f), "tradeLayer", (LayerMask)(1 << TradeLayer), "WarePrefabs", wares);
        // The trade and quarter windows both get a button with the same label; the second call
        // writes the same table entry with the same delegate, so "press OpenSettlement" works in
        // whichever window is showing.
        Button("OpenSettlement", tradeUI, tradeScript.OpenSettlement);
        Button("OpenSettlement", quarterUI, tradeScript.OpenSettlement);
        Button("StartLeaveSettlement", settlementUI, tradeScript.StartLeaveSettlement);

        Add<DebugCube>(Make("DebugCube", null, 20, 5, 20));

        // The scene is loaded: its first frame wakes it
        Frames(1);
    }

    /// <summary>
    /// Commands are words separated by spaces. A missing argument throws IndexOutOfRangeException
    /// and a bad number throws FormatException; Program reports either as a bad command.
    /// </summary>
    public void Command(string line)
    {
        // Dropping empty entries lets extra spaces pass, and it makes a blank line an empty array,
        // which FirstOrDefault turns into null.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "mouse":
                // Parsing uses the invariant culture, so "480.5" works in any locale; no frame
                // runs here, so scripts first see the new position at the next frame.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "click":
                // Button 0 counts as pressed during the single frame stepped here.
                Input.Click(0);
                Frames(1);
                break;
            case "hold":
                // Button 1 stays held until "release" and no frame is stepped here, so the hold
                // combines with later "mouse", "scroll" or "frames" commands.
                Input.Hold(1, true);
                break;
            case "release":
                Input.Hold(1, false);
                break;
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0, Number(words[1]));
                Frames(1);
                break;
            case "key":
                // The key name is matched ignoring case, so "key space" finds Space; an unknown
                // name throws ArgumentException.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Frames(1);
                break;
            case "press":
                // A button is pressed only when an active "Button" text shows that label, so a
                // button in a hidden window cannot run; the label is also the key into the buttons
                // table.
                if (GameObject.All.Any(o => o.name == "Button" && o.activeInHierarchy && o.GetComponent<TMP_Text>().text == words[1]))
                    PlayerLoop.Run(buttons[words[1]]);
                else
                    Console.WriteLine("No button " + words[1] + " on the screen");
                break;
            case "frames":
                Frames(int.Parse(words[1]));
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Stopwatch frame = Stopwatch.StartNew();
            PlayerLoop.Step();
            // The sleep fills the rest of deltaTime. At 0.02 s that is 20 ms, so a 7 ms step
            // sleeps 13 ms, and a step over 20 ms does not sleep at all because of the Max with 0.
            if (RealTime)
                Thread.Sleep(Math.Max(0, (int)(Time.deltaTime * 1000 - frame.ElapsedMilliseconds)));
        }
    }

    // What the screen shows: each text, and each collider that the mouse can point at, with its point
    private static void Look()
    {
        Console.WriteLine("-- screen --");
        foreach (GameObject o in GameObject.All.Where(o => o.activeInHierarchy))
        {
            TMP_Text text = o.GetComponent<TMP_Text>();
            // Empty texts are left out. Line breaks become " | " so that each text takes one
            // output line, and the colour is added only when it is not white.
            if (text != null && text.text != "")
                Console.WriteLine(o.name + ": " + text.text.Replace("\n", " | ") + (text.color.Equals(Color.white) ? "" : " " + text.color));
            Collider collider = o.GetComponent<Collider>();
            // An object without a collider gets the zero point, whose z of 0 fails the test below,
            // so only its text is printed.
            Vector3 point = collider != null ? Camera.main.WorldToScreenPoint(o.transform.position) : Vector3.zero;
            // A collider is listed only if its centre is in front of the camera and inside the
            // screen, and a ray through that point over all layers (~0) hits this collider first
            // within 1500 units; boxes hidden behind others are therefore left out, and the
            // printed point can be passed to "mouse".
            if (point.z > 0 && point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height &&
                Physics.Raycast(Camera.main.ScreenPointToRay(point), out RaycastHit hit, 1500f, ~0) && hit.collider == collider)
                Console.WriteLine($"{o.name} [{o.tag}] at {point.x:0} {point.y:0}");
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// The parent is set before the local position, so x, y and z are offsets from the parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, z);
        gameObject.transform.localRotation = Quaternion.identity;
        return gameObject;
    }

    /// <summary>
    /// Only x can be offset. The collider is a box as big as the object's scale, so the size is
    /// also the area that can be hit, such as 2 for the market.
    /// </summary>
    private static GameObject Box(string name, Transform parent, string tag, int layer, float size, float x = 0)
    {
        GameObject box = Make(name, parent, x);
        box.tag = tag;
        box.layer = layer;
        box.transform.localScale = Vector3.one * size;
        box.AddComponent<Collider>();
        return box;
    }

    private static GameObject UI(string name, GameObject parent)
    {
        var gameObject = new GameObject(name);
        gameObject.AddComponent<RectTransform>();
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    private static TMP_Text Text(string name, GameObject parent) => UI(name, parent).AddComponent<TMP_Text>();

    private static Image Image(string name, GameObject parent) => UI(name, parent).AddComponent<Image>();

    /// <summary>
    /// The label is both what "press" looks for on the screen and the key of the stored delegate; a
    /// second call with the same label replaces the delegate.
    /// </summary>
    private void Button(string method, GameObject parent, Action press)
    {
        Text("Button", parent).text = method;
        buttons[method] = press;
    }

    /// <summary>
    /// Every layer uses attenuation 1 and a clamp of 0 to 1; only the noise scale and the impact
    /// vary, as in Layer(9, 0.5f).
    /// </summary>
    private static GenerationLayer Layer(float scale, float impact) =>
        new GenerationLayer { NoiseScale = scale, Attenuation = 1, Clamp = new Vector2(0, 1), Impact = impact };

    /// <summary>
    /// The ranges grow from the given numbers. Villages, made with 4 and 1, get AmountRange (4, 7)
    /// and SizeRange (1, 3); cities, made with 2 and 2, get (2, 5) and (2, 4). Both share
    /// DistrictSpawnRange (40, 80).
    /// </summary>
    private static SettlementTypeBase Settlements(string name, GameObject house, TileType type, int amount, int size) => new SettlementTypeBase
    {
        Name = name, HousePrefab = house, Type = type, AmountRange = new Vector2(amount, amount + 3),
        SizeRange = new Vector2Int(size, size + 2), DistrictSpawnRange = new Vector2Int(40, 80), CanSpawn = true
    };

    /// <summary>
    /// The fields are set only after AddComponent returns, so they hold their defaults during that
    /// call.
    /// </summary>
    private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new() => Set(gameObject.AddComponent<T>(), fields);

    // Fills the serialized fields by name, as Unity does from the scene
    private static T Set<T>(T component, params object[] fields)
    {
        // Arguments alternate name and value, so an odd count throws IndexOutOfRangeException. A
        // name that is not a field of T makes GetField return null and SetValue throw a
        // NullReferenceException, and a value of the wrong type makes SetValue throw an
        // ArgumentException; the lookup uses the static type T.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }
}
