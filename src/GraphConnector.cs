/*
 * Links a set of grid cells into one network by running a Pathfinder built over the given map, and
 * returns the cell paths it chose. Two strategies share that pathfinder. ConnectGraphPoints grows
 * a network from the first point: each round it re-runs pathfinding from every network point to
 * every remaining one and attaches the remaining point whose path has the fewest cells.
 * ConnectGraphPointsMinimal computes each pair's path once and then builds a minimum spanning tree
 * over them, Prim style, weighted by step count. VisualizePaths draws either result as debug
 * lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GraphConnector
{
    /// <summary>
    /// Pairs a found path with its weight, so the spanning-tree search can compare candidate edges
    /// without running pathfinding again.
    /// </summary>
    private class PathInfo
    {
        public List<Vector2Int> Path { get; set; }
        public float Cost { get; set; }
    }

    private Pathfinder pathfinder;
    /// <summary>
    /// The map goes straight to the Pathfinder, and this class keeps no other copy of it.
    /// </summary>
    public GraphConnector(float[,] map)
    {
        pathfinder = new Pathfinder(map);
    }

    public List<List<Vector2Int>> ConnectGraphPoints(List<Vector2Int> points)
    {
        // Null or fewer than two points returns an empty list with a warning instead of throwing.
        if (points == null || points.Count < 2)
        {
            Debug.LogWarning("Need at least 2 points to connect");
            return new List<List<Vector2Int>>();
        }

        // Duplicates are dropped so one cell can't be both start and target; if every entry was
        // the same cell, only the start is left, the loop is skipped and the result is empty.
        points = points.Distinct().ToList();

        // Despite its name, "connected" holds the points still waiting to be joined, while
        // "inNetwork" holds those already reached; the start point seeds the network.
        HashSet<Vector2Int> connected = new(points);
        Vector2Int start = points[0];
        connected.Remove(start);

        List<List<Vector2Int>> paths = new();
        HashSet<Vector2Int> inNetwork = new() { start };

        // Each round makes one FindPath call per network-by-remaining pair, so with n points the
        // total number of calls grows roughly with n cubed.
        while (connected.Count > 0)
        {
            var closestPair = FindClosestPair(inNetwork, connected);
            // A null "from" means no network point has a path to any remaining point, so the loop
            // stops and returns the paths found so far.
            if (closestPair.from == null)
            {
                Debug.LogWarning("Cannot connect all points - some points might be unreachable");
                break;
            }

            // The path is computed again here because FindClosestPair returns only the endpoints.
            var path = pathfinder.FindPath(closestPair.from.Value, closestPair.to.Value);
            if (path != null && path.Count > 0)
            {
                paths.Add(path);
                inNetwork.Add(closestPair.to.Value);
                connected.Remove(closestPair.to.Value);
            }
            else
            {
                Debug.LogWarning($"Cannot find path between {closestPair.from.Value} and {closestPair.to.Value}");
                // The target is dropped even on failure, so every round shrinks the set and the
                // loop always ends.
                connected.Remove(closestPair.to.Value);
            }
        }

        return paths;
    }

    public List<List<Vector2Int>> ConnectGraphPointsMinimal(List<Vector2Int> points)
    {
        if (points == null || points.Count < 2)
        {
            Debug.LogWarning("Need at least 2 points to connect");
            return new List<List<Vector2Int>>();
        }

        points = points.Distinct().ToList();

        // Only pairs that have a path get an entry, keyed by (earlier index, later index); the
        // search below checks both orientations because edges are undirected.
        var allPairsPaths = new Dictionary<(Vector2Int, Vector2Int), PathInfo>();

        // n points need n(n-1)/2 FindPath calls, for example 45 calls for 10 points.
        for (int i = 0; i < points.Count; i++)
        {
            for (int j = i + 1; j < points.Count; j++)
            {
                var path = pathfinder.FindPath(points[i], points[j]);

                if (path != null && path.Count > 0)
                {
                    float cost = CalculatePathCost(path);
                    allPairsPaths[(points[i], points[j])] = new PathInfo
                    {
                        Path = path,
                        Cost = cost
                    };
                }
            }
        }

        List<List<Vector2Int>> selectedPaths = new();
        HashSet<Vector2Int> connected = new();
        HashSet<Vector2Int> unconnected = new(points);

        Vector2Int startPoint = points[0];
        connected.Add(startPoint);
        unconnected.Remove(startPoint);

        // Each round scans every stored pair for the cheapest one with exactly one end already in
        // the tree, then adds the other end.
        while (unconnected.Count > 0)
        {
            PathInfo bestConnection = null;
            Vector2Int? nextPoint = null;

            foreach (var pathInfo in allPairsPaths)
            {
                var from = pathInfo.Key.Item1;
                var to = pathInfo.Key.Item2;

                if (connected.Contains(from) && unconnected.Contains(to))
                {
                    // Strict less-than keeps the first cheapest edge met in dictionary order when
                    // costs tie.
                    if (bestConnection == null || pathInfo.Value.Cost < bestConnection.Cost)
                    {
                        bestConnection = pathInfo.Value;
                        nextPoint = to;
                    }
                }
                else if (connected.Contains(to) && unconnected.Contains(from))
                {
                    if (bestConnection == null || pathInfo.Value.Cost < bestConnection.Cost)
                    {
                        bestConnection = pathInfo.Value;
                        nextPoint = from;
                    }
                }
            }

            // With no qualifying edge, the remaining points have no path to the tree, so an error
            // is logged and a partial tree is returned.
            if (bestConnection != null && nextPoint != null)
            {
                // The stored path may run from the new point toward the tree or the other way,
                // depending on which point came first in the list.
                selectedPaths.Add(bestConnection.Path);
                connected.Add(nextPoint.Value);
                unconnected.Remove(nextPoint.Value);
            }
            else
            {
                Debug.LogError("Cannot create minimum spanning tree - some points might be unreachable");
                break;
            }
        }

        return selectedPaths;
    }

    /// <summary>
    /// Scores candidates by path cell count, not straight-line distance, and skips pairs with no
    /// path; both results stay null when no pair has one.
    /// </summary>
    private (Vector2Int? from, Vector2Int? to) FindClosestPair(HashSet<Vector2Int> connected, HashSet<Vector2Int> unconnected)
    {
        float minDistance = float.MaxValue;
        Vector2Int? bestFrom = null;
        Vector2Int? bestTo = null;

        foreach (Vector2Int from in connected)
        {
            foreach (Vector2Int to in unconnected)
            {
                var path = pathfinder.FindPath(from, to);
                if (path != null && path.Count > 0)
                {
                    float actualDistance = path.Count;

                    if (actualDistance < minDistance)
                    {
                        minDistance = actualDistance;
                        bestFrom = from;
                        bestTo = to;
                    }
                }
            }
        }

        return (bestFrom, bestTo);
    }

    /// <summary>
    /// Cost is the number of steps, one per cell after the first, so a 5-cell path costs 4; null or
    /// empty input returns float.MaxValue.
    /// </summary>
    private float CalculatePathCost(List<Vector2Int> path)
    {
        if (path == null || path.Count == 0)
            return float.MaxValue;

        float cost = 0f;
        for (int i = 1; i < path.Count; i++)
        {
            cost += 1f;
        }
        return cost;
    }

    /// <summary>
    /// Grid x maps to world x and grid y to world z at height 0; each consecutive pair of cells
    /// becomes one Debug.DrawLine segment that stays visible for duration seconds.
    /// </summary>
    public void VisualizePaths(List<List<Vector2Int>> paths, Color pathColor, float duration = 10f)
    {
        foreach (var path in paths)
        {
            for (int i = 0; i < path.Count - 1; i++)
            {
                Vector3 start = new(path[i].x, 0, path[i].y);
                Vector3 end = new(path[i + 1].x, 0, path[i + 1].y);
                Debug.DrawLine(start, end, pathColor, duration);
            }
        }
    }
}
