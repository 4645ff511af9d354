/*
 * Holds the player's standing with one faction as a faction value and a signed integer that only
 * changes by added deltas. Wife requirement checks find an entry by comparing the faction cast to
 * int.
 */
using UnityEngine;

public enum Factions
{
    Humans,
    Elves,
    Dwarfs,
    Orcs,
}

public class FactionReputation
{
    public Factions Faction { get; private set; }
    public int Amount { get; private set; }

    public FactionReputation(Factions faction, int amount)
    {
        Faction = faction;
        Amount = amount;
    }

    /// <summary>
    /// Adds a signed delta with no bounds, so negative values lower the standing.
    /// </summary>
    public void ChangeAmount(int amount)
    {
        Amount += amount;
    }
}
