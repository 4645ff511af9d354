/*
 * Plays the game's jobs end to end through the example host's scene, one test per job. Each test
 * starts a seeded game with Play.Start, drives it by typing commands such as "mouse", "frames",
 * "click", "key" and "press", waits with Until, and then checks UI texts, which objects are shown,
 * and the static state in Global and Player. All tests share that static state and the console, so
 * they rely on the assembly attribute in Play.cs that runs them one at a time. Some tests reach
 * private fields by reflection to watch the world generation thread or change the cube size.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;
using static Play;

// One test a job of the game, played through the example host's scene
public class JobTests
{
    /// <summary>
    /// Enumerates every world cell row by row: index i becomes x = i % width and y = i / width, so
    /// with a width of 4, index 6 gives (2, 1).
    /// </summary>
    private static IEnumerable<Vector2Int> Cells() =>
        Enumerable.Range(0, Global.WorldSize.x * Global.WorldSize.y).Select(i => new Vector2Int(i % Global.WorldSize.x, i / Global.WorldSize.x));

    /// <summary>
    /// Counts only objects that are active in the hierarchy, so hidden windows and deactivated
    /// items do not count. The result is a snapshot list.
    /// </summary>
    private static List<GameObject> Active(string tag) => GameObject.All.Where(o => o.tag == tag && o.activeInHierarchy).ToList();

    [Fact]
    public void StartRidesTheWagonGeneratesTheWorldAndPlacesThePlayer()
    {
        // Start uses the default seed of 6, so every test that calls it sees the same generated
        // world.
        Start();

        Assert.False(Shown("Wagon"));
        // The test expects the wagon to be hidden and to have moved to an x of at least 10 by the
        // time the world state is reached.
        Assert.True(Find("Wagon").transform.position.x >= 10);
        Assert.Contains(Global.Settlements, s => s.Position == Player.Position);
        // The player model must stand exactly on the tile instance at the player's grid position.
        Assert.Equal(Global.WorldInstanceGrid[Player.Position.x, Player.Position.y].transform.position, Find("Player").transform.position);
        // These are the starting values: 200 turns, 20000 money and an expense of 1 per turn.
        Assert.Equal("Ходов осталось: 200 / 200", Text("TurnsLeft"));
        Assert.Equal("Состояние: " + Global.MoneyText(20000), Text("Money"));
        Assert.Equal("Затраты: 1 мм / ход", Text("Expenses"));
    }

    [Fact]
    public void ExitGameEndsTheHost()
    {
        // Output goes to a synchronized StringWriter so that what Main prints can be read
        // afterwards.
        var output = new StringWriter();
        System.Console.SetOut(TextWriter.Synchronized(output));
        // Two lines are fed in. After "press ExitGame" sets Application.QuitRequested, the loop in
        // Main stops before it reads "look".
        System.Console.SetIn(new StringReader("press ExitGame\nlook\n"));

        // Main gets no arguments, so no seed is set.
        Program.Main(new string[0]);

        Assert.Contains("Application.Quit", output.ToString());
        // The absence of the "-- screen --" marker shows that the second command never ran.
        Assert.DoesNotContain("-- screen --", output.ToString());
    }

    [Fact]
    public void EMakesANewWorldAndRStopsItsGeneration()
    {
        GameScene scene = Start();
        // The old tile and settlements are kept to prove later that the new world replaced them.
        GameObject oldTile = Global.WorldInstanceGrid[0, 0];
        List<Settlement> oldSettlements = Global.Settlements.ToList();

        scene.Command("key E");
        // The thread is read right after E, while generation is still running.
        Thread thread = Generation();
        var labels = new HashSet<string>();
        var bars = new HashSet<float>();
        // Steps one frame at a time while the thread lives, sampling the label and the bar scale
        // each frame, so that intermediate progress gets caught.
        while (thread.IsAlive)
        {
            scene.Command("frames 1");
            labels.Add(Text("LoadingLabel"));
            bars.Add(Find("LoadingBar").transform.localScale.x);
        }
        // Generation finishing does not mean the world is built. The test waits until the (0, 0)
        // tile exists and the state is World.
        Until(scene, () => Global.WorldInstanceGrid[0, 0] != null && Global.GameState == GameState.World);

        // The loading bar and label follow the generation while it runs
        Assert.Contains(bars, b => b < 1);
        // A bar scale below 1 proves that at least one frame was sampled before generation
        // completed.
        Assert.Contains(labels, l => l.StartsWith("Генерация"));
        Assert.DoesNotContain(oldTile, GameObject.All);
        // No settlement of the old world may remain in the new list.
        Assert.Empty(oldSettlements.Intersect(Global.Settlements));
        Assert.Contains(Global.Settlements, s => s.Position == Player.Position);

        scene.Command("key E");
        thread = Generation();
        scene.Command("key R");
        // Pressing R right after E must end the thread within 5 seconds. Its state must carry
        // AbortRequested or Aborted, which shows it was stopped rather than left to finish.
        Assert.True(thread.Join(5000));
        Assert.NotEqual((ThreadState)0, thread.ThreadState & (ThreadState.AbortRequested | ThreadState.Aborted));
        scene.Command("frames 50");
        // Even 50 frames after the abort, no tile exists at (0, 0).
        Assert.Null(Global.WorldInstanceGrid[0, 0]);

        // After R, E starts a new world
        scene.Command("key E");
        // The "key E" command above must build a complete world again after the aborted one.
        Until(scene, () => Global.WorldInstanceGrid[0, 0] != null && Global.GameState == GameState.World);
    }

    /// <summary>
    /// Reads the private generationThread field of GlobalThreader.Threader. It returns whichever
    /// thread is stored at the moment of the call.
    /// </summary>
    private static Thread Generation() =>
        (Thread)typeof(Threader).GetField("generationThread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GlobalThreader.Threader);

    [Fact]
    public void WorldHasItsTilesForestSettlementsRoadsAndWeights()
    {
        Start();
        // Holds the base tile of every cell.
        List<WorldPoint> tiles = Cells().Select(p => Global.WorldObjectGrid[p.x, p.y]).ToList();
        // Holds the cells that carry an added object, such as trees, roads or settlement houses.
        List<Vector2Int> added = Cells().Where(p => Global.AddObjectGrid[p.x, p.y] != null).ToList();
        TileType Added(Vector2Int p) => Global.AddObjectGrid[p.x, p.y].Type;

        // With seed 6, all four base terrain types must appear.
        foreach (TileType type in new[] { TileType.Earth, TileType.Water, TileType.Mountain, TileType.MountainPeak })
            Assert.Contains(tiles, t => t.Type == type);
        Assert.Contains(added, p => Added(p) == TileType.Trees);
        // Trees may stand only on earth.
        Assert.All(added.Where(p => Added(p) == TileType.Trees), p => Assert.Equal(TileType.Earth, Global.WorldObjectGrid[p.x, p.y].Type));
        // Every added object needs its instance.
        Assert.All(added, p => Assert.NotNull(Global.AddInstanceGrid[p.x, p.y]));

        Assert.Contains(Global.Settlements, s => s.Type == TileType.Village);
        Assert.Contains(Global.Settlements, s => s.Type == TileType.City);
        Assert.Contains(Global.Settlements, s => s.Wives.Count > 0);
        foreach (Settlement st in Global.Settlements)
        {
            // No settlement may stand on water, and each one's first product is wheat.
            Assert.NotEqual(TileType.Water, Global.WorldObjectGrid[st.Position.x, st.Position.y].Type);
            Assert.Equal(ProductType.Wheat, st.Economy.Products[0].Type);
            // The spacing rule is strict and depends on the pair: two cities must be more than 10
            // apart, and any other pair more than 5. A city and a village 6 apart pass, but two
            // cities 6 apart fail.
            foreach (Settlement other in Global.Settlements.Where(o => o != st))
                Assert.True(Vector2.Distance(st.Position, other.Position) > (st.Type == TileType.City && other.Type == TileType.City ? 10 : 5));
        }

        // Roads join the settlements: each road tile touches another road or a settlement
        List<Vector2Int> roads = added.Where(p => Added(p) == TileType.Road).ToList();
        Assert.NotEmpty(roads);
        var around = new[] { new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1) };
        // Only the four straight neighbours count, not diagonals. Any added object that is not
        // Trees qualifies, so a house next to a road is enough. Neighbours off the grid are never
        // in the added list, so they never match.
        Assert.All(roads, r => Assert.Contains(around.Select(d => r + d), n => added.Contains(n) && Added(n) != TileType.Trees));

        // The check runs both ways: a cell is water exactly when its pathfinder weight is 0.
        Assert.All(Cells(), p => Assert.Equal(Global.WorldObjectGrid[p.x, p.y].Type == TileType.Water, Global.PathfinderGrid[p.x, p.y] == 0));
    }

    [Fact]
    public void CameraMovesAtTheEdgesScrollsAndTurnsWithinItsClamps()
    {
        GameScene scene = Start();
        Transform camera = Camera.main.transform;
        // The starting height is kept so the scroll step can be measured.
        float height = camera.position.y;

        // With the mouse at the left edge for 200 frames, the camera should end clamped at x = 0.
        // The label echoes the mouse position.
        scene.Command("mouse 0 540");
        scene.Command("frames 200");
        Assert.Equal(0, camera.position.x);
        Assert.Equal("x: 0y: 540", Text("CameraLabel"));

        // One scroll step of -1 lowers the camera by 2 units.
        scene.Command("scroll -1");
        Assert.Equal(height - 2, camera.position.y, 3);

        // Holds at the screen centre, drags 480 pixels to the left within one frame, then
        // releases. The yaw must end at 22.5 degrees while the pitch stays at 60.
        scene.Command("mouse 960 540");
        scene.Command("hold");
        scene.Command("frames 1");
        scene.Command("mouse 480 540");
        scene.Command("frames 1");
        scene.Command("release");
        Assert.Equal(22.5f, camera.eulerAngles.y, 2);
        Assert.Equal(60f, camera.eulerAngles.x, 2);
    }

    [Fact]
    public void HoveringASettlementHighlightsItAndShowsItsRoute()
    {
        GameScene scene = Start();
        Settlement st = Other();
        GameObject house = House(st);
        // A path includes its start cell, so the number of steps is the count minus one: a 5-cell
        // path is 4 steps.
        int steps = new Pathfinder(Global.PathfinderGrid).FindPath(Player.Position, st.Position).Count - 1;

        Hover(scene, house);
        Assert.Equal(Color.red, house.GetComponent<Renderer>().material.color);
        Assert.Equal(st.Name, Text("SettlementName"));
        Assert.Equal(st.Type == TileType.City ? "Город" : "Деревня", Text("SettlementType"));
        Assert.Equal("Путь: " + steps + " ходов", Text("Route"));
        // The route cost shows one unit of money per step, the same as the per-turn expense.
        Assert.Equal("Затраты в пути: " + Global.MoneyText(steps), Text("RouteExpenses"));
        Assert.Equal("", Text("RouteError"));

        // Straight onto another settlement: the first one goes back to white
        Settlement next = Global.Settlements.First(s => s != st && House(s) != null);
        // Moving straight from one house to another must move the highlight without passing over
        // empty ground.
        Hover(scene, House(next));
        Assert.Equal(Color.white, house.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.red, House(next).GetComponent<Renderer>().material.color);
        Assert.Equal(next.Name, Text("SettlementName"));

        // A y of 1020 lies outside the 100 to 980 band that House picks from, so the mouse points
        // away from the houses.
        scene.Command("mouse 960 1020");
        scene.Command("frames 1");
        Assert.Equal(Color.white, house.GetComponent<Renderer>().material.color);
        Assert.False(Shown("SettlementView"));

        // One turn short of the route produces the turns error and turns the route text red.
        Player.TurnsLeft = steps - 1;
        Hover(scene, house);
        Assert.Equal("Не хватит ходов на путь!", Text("RouteError"));
        Assert.Equal(Color.red, Find("Route").GetComponent<TMP_Text>().color);

        scene.Command("mouse 960 1020");
        scene.Command("frames 1");
        Player.TurnsLeft = steps;
        // Changes the money by the difference so that steps - 1 is left. For example, with 20000
        // money and 12 steps, the change is 11 - 20000 and leaves 11.
        Player.PlayerEconomy.ChangeMoney(steps - 1 - Player.PlayerEconomy.CurrentMoney);
        Hover(scene, house);
        Assert.Equal("Не хватит денег на затраты в пути!", Text("RouteError"));

        // In a world of bigger cubes the mouse still finds the settlement under it
        scene.Command("mouse 960 1020");
        // Both the generator's private cubeSize and Global.CubeSize are set to 2 before
        // regenerating, so the new world uses 2-unit cubes.
        typeof(WorldGenerator).GetField("cubeSize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Find("WorldGenerator").GetComponent<WorldGenerator>(), 2f);
        Global.CubeSize = 2;
        scene.Command("key E");
        Until(scene, () => Global.WorldInstanceGrid[0, 0] != null && Global.GameState == GameState.World);
        st = Global.Settlements.First(s => House(s) != null);
        Hover(scene, House(st));
        Assert.True(Shown("SettlementView"));
        Assert.Equal(st.Name, Text("SettlementName"));
    }

    [Fact]
    public void ClickingASettlementEntersItOrTravelsThereStepByStep()
    {
        GameScene scene = Start();
        Enter(scene);
        // Entering the own settlement shows its map at unit scale.
        Assert.Equal(Vector3.one, Find("SettlementMap").transform.localScale);
        scene.Command("press StartLeaveSettlement");
        Until(scene, () => Global.GameState == GameState.World);

        Settlement st = Other();
        // The path is taken before travel so its cells can be compared with where the player
        // stops.
        List<Vector2Int> path = new Pathfinder(Global.PathfinderGrid).FindPath(Player.Position, st.Position);
        Click(scene, House(st));
        // 198 turns means two steps have been taken. Space then stops the walk, and path[2] is the
        // cell two steps past the start.
        Until(scene, () => Player.TurnsLeft == 198);
        scene.Command("key Space");
        Until(scene, () => !Global.PlayerDrawer.IsMoving());
        Assert.Equal(path[2], Player.Position);
        Assert.Equal(GameState.World, Global.GameState);

        // The rest of the way is found again from where the player stopped
        int rest = new Pathfinder(Global.PathfinderGrid).FindPath(Player.Position, st.Position).Count - 1;
        // The second click must carry the player the rest of the way and into the settlement.
        Click(scene, House(st));
        Until(scene, () => Global.GameState == GameState.Settlement);
        Assert.Equal(st.Position, Player.Position);
        Assert.Equal(198 - rest, Player.TurnsLeft);
        // Each step costs one turn and one unit of money: two steps, then the rest. With rest = 7,
        // this gives 191 turns and 19991 money.
        Assert.Equal(20000 - 2 - rest, Player.PlayerEconomy.CurrentMoney);
    }

    [Fact]
    public void RunningOutOfTurnsShowsTheLossScreen()
    {
        GameScene scene = Start();
        // With one turn left, the route to another settlement cannot be finished.
        Player.TurnsLeft = 1;

        Click(scene, House(Other()));
        Until(scene, () => !Global.PlayerDrawer.IsMoving());

        Assert.True(Shown("LossScreen"));
        // This cause matches Player.LossCause when money remains but turns are zero.
        Assert.Equal("Вы не оставили после себя наследников!", Text("LossCause"));
        Assert.Equal(GameState.Menu, Global.GameState);
    }

    [Fact]
    public void HoveringBuildingsShowsTheWaresTheBridesAndTheBank()
    {
        GameScene scene = Start();
        Settlement st = Enter(scene);
        // A wife is added so the Quarter has a count to show.
        st.Wives.Add(new Wife());

        Hover(scene, Find("Market"));
        Assert.Equal("Рынок", Text("BuildingName"));
        Assert.Equal("В продаже:\nПшеница", Text("BuildingText"));

        Hover(scene, Find("Quarter"));
        Assert.Equal("Квартал", Text("BuildingName"));
        Assert.Equal("Потенциальных жен: " + st.Wives.Count, Text("BuildingText"));
        st.Wives.Clear();
        // One frame without moving the mouse is enough for the text to follow the emptied list.
        scene.Command("frames 1");
        Assert.Equal("Не нашлось потенциальных жен...", Text("BuildingText"));

        Hover(scene, Find("Bank"));
        Assert.Equal("Банк", Text("BuildingName"));
        Assert.Equal("", Text("BuildingText"));
    }

    [Fact]
    public void MarketBuysAndSellsOneUnitAtATime()
    {
        GameScene scene = Start();
        Settlement st = Enter(scene);
        Economy player = Player.PlayerEconomy;
        // Finds the active wheat item whose parent object is the named cell.
        GameObject Wheat(string cell) => Active("Tradeble").First(o => o.transform.parent.gameObject.name == cell && o.name == "Wheat");

        Click(scene, Find("Market"));
        Assert.True(Shown("TradeWindow"));
        // At the start, the player's first cell holds 5 wheat, the trader's holds 7, and the
        // player's fourth cell is empty.
        Assert.Equal("5", Text("PlayerCell0"));
        Assert.Equal("", Text("PlayerCell3"));
        Assert.Equal("7", Text("TraderCell0"));
        Assert.Equal(Global.MoneyText(20000), Text("PlayerMoney"));
        Assert.Equal(Global.MoneyText(st.Economy.CurrentMoney), Text("TraderMoney"));
        Assert.Equal(10, Active("Tradeble").Count(o => o.transform.parent.gameObject.name == "PlayerCell"));

        Hover(scene, Wheat("TraderCell"));
        // The price and the trader's rate are read before buying so the effects of the click can
        // be compared with them.
        int price = Wheat("TraderCell").GetComponent<Tradeble>().GetTradeInfo().FinalPrice;
        float rate = st.Economy.SellRates[0].CurrentPrice;
        Assert.Equal(new[] { "Пшеница", "Сырье", "Цена покупки: " + Global.MoneyText(price), "Размер пачки: 10" },
            new[] { Text("ItemName"), Text("ItemType"), Text("ItemPrice"), Text("ItemStack") });
        int traderMoney = st.Economy.CurrentMoney;
        scene.Command("click");
        // One click moves one unit and exactly the price in money, and it raises the trader's rate
        // by a factor of 1.2.
        Assert.Equal(20000 - price, player.CurrentMoney);
        Assert.Equal(traderMoney + price, st.Economy.CurrentMoney);
        Assert.Equal("6", Text("PlayerCell0"));
        Assert.Equal("6", Text("TraderCell0"));
        Assert.Equal(rate * 1.2f, st.Economy.SellRates[0].CurrentPrice, 3);

        Hover(scene, Wheat("PlayerCell"));
        int sale = Wheat("PlayerCell").GetComponent<Tradeble>().GetTradeInfo().FinalPrice;
        Assert.Equal("Цена продажи: " + Global.MoneyText(sale), Text("ItemPrice"));
        scene.Command("click");
        // Selling the unit back restores both counts, and the player's money ends at 20000 - price
        // + sale.
        Assert.Equal(20000 - price + sale, player.CurrentMoney);
        Assert.Equal("5", Text("PlayerCell0"));
        Assert.Equal("7", Text("TraderCell0"));

        player.ChangeMoney(-player.CurrentMoney);
        // With no money, the buy does nothing: the count stays at 5 and the money stays at 0.
        Click(scene, Wheat("TraderCell"));
        Assert.Equal("5", Text("PlayerCell0"));
        Assert.Equal(0, player.CurrentMoney);
    }

    [Fact]
    public void QuarterBridesPoseDeclineAndMarry()
    {
        GameScene scene = Start();
        Settlement st = Enter(scene);
        while (st.Wives.Count < 2)
            st.Wives.Add(new Wife());

        Click(scene, Find("Quarter"));
        // Each wife gets one active bride object.
        List<GameObject> brides = Active("Wife");
        Assert.Equal(st.Wives.Count, brides.Count);
        Wife wife = brides[0].GetComponent<WifeInfo>().GetWife();
        // A requirement of 1000000 money cannot be met, so she must decline.
        wife.WifeRequirements.Add(new WifeRequirement(WifeRequirementType.HasMoney, 1000000, 0, 0, ""));

        Hover(scene, brides[0]);
        Assert.Equal(wife.Name, Text("WifeName"));
        Assert.Equal(wife.Genetics.Count > 0 ? wife.TranslatePerks() : "У этой невесты нет\nособенностей...", Text("WifePerks"));
        List<TMP_Text> lines = GameObject.All.Where(o => o.name == "Requirement" && o.activeInHierarchy).Select(o => o.GetComponent<TMP_Text>()).ToList();
        Assert.Equal(wife.WifeRequirements.Count, lines.Count);
        // The unmet requirement, added last, is shown in red.
        Assert.Equal(Color.red, lines.Last().color);
        // Hovering sets the pose to 1, and a declined click sets it to 98.
        Assert.Equal(1, Pose(brides[0]));

        scene.Command("click");
        Assert.Equal(98, Pose(brides[0]));
        Assert.Null(Player.Wife);

        // Meets every requirement
        wife.WifeRequirements.RemoveAt(wife.WifeRequirements.Count - 1);
        // Each requirement is met in its own way. HasMoney adds Amount1 on top of the current
        // money. Longlived sets the turns to Amount1. Reputated sets the reputation of the faction
        // whose int value is Amount1 to exactly Amount2, which the rule tests show passes in
        // either direction.
        foreach (WifeRequirement requirement in wife.WifeRequirements)
        {
            if (requirement.Type == WifeRequirementType.HasMoney)
                Player.PlayerEconomy.ChangeMoney(requirement.Amount1);
            if (requirement.Type == WifeRequirementType.Longlived)
                Player.TurnsLeft = requirement.Amount1;
            FactionReputation reputation = Player.Reputations.Find(r => (int)r.Faction == requirement.Amount1);
            if (requirement.Type == WifeRequirementType.Reputated)
                reputation.ChangeAmount(requirement.Amount2 - reputation.Amount);
        }
        Hover(scene, brides[0]);
        scene.Command("click");
        // After the marriage, the chosen bride's pose is 100 and the other's is 99. The wife joins
        // the player's products, where empty slots are null, hence the "?.".
        Assert.Equal(100, Pose(brides[0]));
        Assert.Equal(99, Pose(brides[1]));
        Assert.Equal(wife.Name, Player.Wife.Name);
        Assert.Contains(Player.PlayerEconomy.Products, w => w?.Type == ProductType.Wife);
        // The settlement's whole list of brides is emptied.
        Assert.Empty(st.Wives);
    }

    [Fact]
    public void BackReturnsToTheSettlementAndLeavingToTheWorld()
    {
        GameScene scene = Start();
        Enter(scene);
        Click(scene, Find("Market"));

        // Going back from the trade window shows the settlement again and deactivates every trade
        // item.
        scene.Command("press OpenSettlement");
        Assert.True(Shown("SettlementWindow"));
        Assert.True(Shown("SettlementMap"));
        Assert.False(Shown("TradeWindow"));
        Assert.Empty(Active("Tradeble"));

        scene.Command("press StartLeaveSettlement");
        Until(scene, () => Global.GameState == GameState.World);
        Assert.False(Shown("SettlementMap"));
        Assert.False(Shown("SettlementWindow"));
        Assert.True(Shown("WorldUI"));
    }

    [Fact]
    public void DebugCubeTurns360DegreesASecond()
    {
        var scene = new GameScene();
        scene.Command("frames 12");

        // The expectation counts 13 frames of 0.02 seconds each, one more than the 12 commanded:
        // 13 × 0.02 × 360 = 93.6 degrees.
        Assert.Equal(13 * 0.02f * 360, Find("DebugCube").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void MinimalConnectionTakesTheCheapestTreeAndVisualizeDrawsEachStep()
    {
        // Uses a 5 by 5 grid where every cell has weight 1.
        var connector = new GraphConnector(new float[5, 5] { { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 } });
        var output = new StringWriter();
        System.Console.SetOut(TextWriter.Synchronized(output));

        List<List<Vector2Int>> paths = connector.ConnectGraphPointsMinimal(new List<Vector2Int> { new Vector2Int(0, 0), new Vector2Int(0, 4), new Vector2Int(1, 0) });
        connector.VisualizePaths(paths, Color.green, 1f);

        // The cheapest tree joins (0, 0) to (1, 0) in 1 step and (0, 0) to (0, 4) in 4 steps, 5
        // steps in total. Joining (1, 0) to (0, 4) directly would take 5 steps on its own.
        Assert.Equal(new[] { 1, 4 }, paths.Select(p => p.Count - 1).OrderBy(n => n));
        // One "Line" per step is written, so the 1 + 4 steps give 5 lines.
        Assert.Equal(5, output.ToString().Split('\n').Count(l => l.StartsWith("Line")));
    }
}
