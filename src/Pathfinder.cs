/*
 * Finds the cheapest route with A* on a grid of per-cell costs, moving in four directions.
 * Entering a cell adds its cost, a cost of 0 blocks the cell, and Manhattan distance guides the
 * search. The returned list runs from start to goal and includes both ends. The result is null for
 * out-of-bounds or blocked endpoints, or when no route exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder
{
    /// <summary>
    /// One search entry: the best cost found so far to reach it, the estimate to the goal, and the
    /// node it was reached from, which is used to rebuild the route.
    /// </summary>
    private class Node
    {
        public Vector2Int Position;
        public float GCost;
        public float HCost;
        public Node Parent;

        public float FCost => GCost + HCost;

        public Node(Vector2Int position)
        {
            Position = position;
            // Unreached nodes start at infinite cost; FindPath always sets a real cost before
            // storing a node.
            GCost = float.MaxValue;
            HCost = 0;
            Parent = null;
        }

       
    }

    private float[,] map;
    private int width;
    private int height;

    public Pathfinder(float[,] map)
    {
        this.map = map;
        this.width = map.GetLength(0);
        this.height = map.GetLength(1);
    }

    public List<Vector2Int> FindPath(Vector2Int start, Vector2Int goal)
    {
        if (!IsValidPosition(start) || !IsValidPosition(goal))
        {
            Debug.LogError("Start or goal position is out of bounds!");
            return null;
        }

        // Endpoints are checked separately because neighbour expansion never looks at the start
        // cell's own cost.
        if (map[start.x, start.y] == 0 || map[goal.x, goal.y] == 0)
        {
            Debug.LogError("Start or goal position is impassable!");
            return null;
        }

        Dictionary<Vector2Int, Node> openNodes = new Dictionary<Vector2Int, Node>();
        HashSet<Vector2Int> closedNodes = new HashSet<Vector2Int>();

        Node startNode = new Node(start);
        startNode.GCost = 0;
        startNode.HCost = CalculateHeuristic(start, goal);
        openNodes[start] = startNode;

        while (openNodes.Count > 0)
        {
            // Picks by a linear scan, so each step costs time in proportion to the number of open
            // nodes.
            Node currentNode = GetLowestFCostNode(openNodes);

            // The goal test runs when a node is taken out, not when it is added, so a cheaper
            // route found later can still update the goal's parent first; start == goal returns a
            // one-cell list.
            if (currentNode.Position == goal)
            {
                return ConstructPath(currentNode);
            }

            openNodes.Remove(currentNode.Position);
            closedNodes.Add(currentNode.Position);

            foreach (var neighbor in GetNeighbors(currentNode.Position))
            {
                // Closed cells are never reopened.
                if (closedNodes.Contains(neighbor) || map[neighbor.x, neighbor.y] == 0)
                {
                    continue;
                }

                // The cost to move is the cost of the cell entered, not the one left; with all
                // costs 1, (0,0) to (2,0) gives [(0,0),(1,0),(2,0)] at cost 2.
                float tentativeGCost = currentNode.GCost + map[neighbor.x, neighbor.y];

                if (!openNodes.TryGetValue(neighbor, out Node neighborNode))
                {
                    neighborNode = new Node(neighbor);
                    neighborNode.Parent = currentNode;
                    neighborNode.GCost = tentativeGCost;
                    neighborNode.HCost = CalculateHeuristic(neighbor, goal);

                    openNodes[neighbor] = neighborNode;
                }
                else if (tentativeGCost < neighborNode.GCost)
                {
                    // A cheaper route found to a node already open updates its parent and cost;
                    // its estimate stays the same because the goal has not moved.
                    neighborNode.Parent = currentNode;
                    neighborNode.GCost = tentativeGCost;
                }
            }
        }

        return null; // No path found
    }

    private float CalculateHeuristic(Vector2Int a, Vector2Int b)
    {
        // Counts the fewest 4-way steps, so it never exceeds the true cost when every passable
        // cell costs at least 1.
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y); // Manhattan distance
    }

    private List<Vector2Int> GetNeighbors(Vector2Int position)
    {
        List<Vector2Int> neighbors = new List<Vector2Int>();
        Vector2Int[] directions = {
            new Vector2Int(0, 1), // Up
            new Vector2Int(1, 0), // Right
            new Vector2Int(0, -1), // Down
            new Vector2Int(-1, 0)  // Left
        };

        foreach (var dir in directions)
        {
            Vector2Int neighbor = position + dir;

            if (IsValidPosition(neighbor))
            {
                neighbors.Add(neighbor);
            }
        }

        return neighbors;
    }

    private bool IsValidPosition(Vector2Int pos)
    {
        return pos.x >= 0 && pos.x < width && pos.y >= 0 && pos.y < height;
    }

    private Node GetLowestFCostNode(Dictionary<Vector2Int, Node> openNodes)
    {
        Node lowestFCostNode = null;
        float lowestFCost = float.MaxValue;

        foreach (var node in openNodes.Values)
        {
            // The strict less-than keeps the first node found on ties, so tie order follows the
            // dictionary's enumeration.
            if (node.FCost < lowestFCost)
            {
                lowestFCost = node.FCost;
                lowestFCostNode = node;
            }
        }

        return lowestFCostNode;
    }

    /// <summary>
    /// Follows parent links back from the goal to the start node, whose parent is null, and then
    /// reverses the list.
    /// </summary>
    private List<Vector2Int> ConstructPath(Node endNode)
    {
        List<Vector2Int> path = new List<Vector2Int>();
        Node currentNode = endNode;

        while (currentNode != null)
        {
            path.Add(currentNode.Position);
            currentNode = currentNode.Parent;
        }

        path.Reverse(); // Reverse the path to get it from start to goal
        return path;
    }

}
