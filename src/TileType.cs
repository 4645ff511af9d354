/*
 * Defines a square-or-circle settlement layout choice and eight kinds of map tile.
 */
using UnityEngine;

public enum SettlementLayout
{
  Square,
  Circle
}

public enum TileType
{
  Earth,
  Water,
  Mountain,
  MountainPeak,
  Village,
  City,
  Trees,
  Road
}
