using UnityEngine;

public enum Factions { 
  Humans,
  Elves,
  Dwarfs,
  Orcs
}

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
