using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

// The game keeps its state in static classes: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example host's scene, as a player types it
public static class Play
{
    public static GameScene Start(int seed = 6)
    {
        // Player state is static and outlives each test, so any earlier marriage is cleared.
        Player.Wife = null;
        UnityEngine.Random.InitState(seed);
        var scene = new GameScene();
        scene.Command("press StartGame");
        Until(scene, () => Global.GameState == GameState.World);
        return scene;
    }

    public static void Until(GameScene scene, Func<bool> done)
    {
        // At most 3000 frames; the 1 ms sleep gives the generation thread time to run.
        for (int i = 0; i < 3000 && !done(); i++)
        {
            scene.Command("frames 1");
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    public static GameObject Find(string name) => GameObject.All.First(o => o.name == name);
    public static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
    public static bool Shown(string name) => Find(name).activeInHierarchy;
    public static int Pose(GameObject bride) => bride.GetComponent<Animator>().GetInteger("Pose");

    // Puts the mouse on the object and runs a frame
    public static void Hover(GameScene scene, GameObject target)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
        // The invariant culture keeps '.' as the decimal mark in the command whatever the
        // machine's locale.
        scene.Command(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", point.x, point.y));
        scene.Command("frames 1");
    }

    public static void Click(GameScene scene, GameObject target)
    {
        Hover(scene, target);
        scene.Command("click");
    }

    // A house of the settlement that the mouse can point at, away from the screen's edges
    public static GameObject House(Settlement st)
    {
        // Scans the cells row by row and returns the first house of the settlement that sits
        // inside the margins and is hit first by a ray, not hidden behind another object.
        for (int i = 0; i < Global.WorldSize.x * Global.WorldSize.y; i++)
        {
            GameObject house = Global.AddInstanceGrid[i % Global.WorldSize.x, i / Global.WorldSize.x];
            if (Global.AddObjectGrid[i % Global.WorldSize.x, i / Global.WorldSize.x]?.SettlementID != st.ID)
                continue;
            Vector3 point = Camera.main.WorldToScreenPoint(house.transform.position);
            if (point.x > 200 && point.x < 1720 && point.y > 100 && point.y < 980 &&
                Physics.Raycast(Camera.main.ScreenPointToRay(point), out RaycastHit hit, 1500f, ~0) && hit.collider.gameObject == house)
                return house;
        }
        // No house of this settlement can be pointed at from the current camera.
        return null;
    }

    public static Settlement Here() => Global.Settlements.First(s => s.Position == Player.Position);

    /// <summary>
    /// Only settlements with a house in view and a path from the player.
    /// </summary>
    public static Settlement Other() => Global.Settlements.First(s => s.Position != Player.Position && House(s) != null &&
        new Pathfinder(Global.PathfinderGrid).FindPath(Player.Position, s.Position) != null);

    // Clicks the settlement that the player stands on
    public static Settlement Enter(GameScene scene)
    {
        Click(scene, House(Here()));
        Until(scene, () => Global.GameState == GameState.Settlement);
        return Here();
    }
}
