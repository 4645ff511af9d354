/*
 * Describes one condition a marriage candidate sets for the player, as a type and three integers
 * whose meaning depends on the type. GenerateRequirement draws a random type and returns null if
 * the list already has one of that type. Otherwise it builds amounts scaled by the candidate's
 * level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum WifeRequirementType
{
    HasMoney,
    Longlived,
    Reputated,
}

public class WifeRequirement
{
    public WifeRequirementType Type { get; private set; }
    public int Amount1 { get; private set; }
    public int Amount2 { get; private set; }
    public int Amount3 { get; private set; }
    public string StringAmount { get; private set; }


    public WifeRequirement(WifeRequirementType type, int amount1, int amount2, int amount3, string stringAmount)
    {
        Type = type;
        Amount1 = amount1;      // min money, min age, Faction for rep
        Amount2 = amount2;      // max age, Amount for rep
        Amount3 = amount3;      // 0 - lower, 1 - higher
        StringAmount = stringAmount;
    }


    /// <summary>
    /// wifeLevel must be at least 1, because the Longlived branch divides by it.
    /// </summary>
    public static WifeRequirement GenerateRequirement(int wifeLevel, List<WifeRequirement> existedRequirements)
    {
        System.Array valuesRequirementType = System.Enum.GetValues(typeof(WifeRequirementType));
        var type = (WifeRequirementType)valuesRequirementType.GetValue(Global.RND.Next(valuesRequirementType.Length));

        // if can be crested
        if (existedRequirements.Find(x => x.Type == type) == null)
        {
            switch (type)
            {
                case WifeRequirementType.HasMoney:
                    // Next's upper bound is exclusive, so the base is 1000 to 4999; at level 2 the
                    // amount ranges from 4000 to 19996.
                    int amount = Global.RND.Next(1000, 5000) * (wifeLevel * 2);
                    return new WifeRequirement(type, amount, 0, 0, "");

                case WifeRequirementType.Longlived:
                    int age1 = Global.RND.Next(100, 1000);
                    // The width is divided using integers; at level 3 the base of 50 to 199
                    // becomes 16 to 66 extra turns above age1.
                    int age2 = age1 + Global.RND.Next(50, 200) / wifeLevel;
                    return new WifeRequirement(type, age1, age2, 0, "");

                case WifeRequirementType.Reputated:
                    System.Array valuesFactions = System.Enum.GetValues(typeof(Factions));
                    var faction = (Factions)valuesFactions.GetValue(Global.RND.Next(valuesFactions.Length));
                    // The base runs from -15 to 14, so a level 3 threshold ranges from -45 to 42;
                    // higherThan is 0 or 1.
                    int repAmount = Global.RND.Next(-15, 15) * wifeLevel;
                    int higherThan = Global.RND.Next(0, 2);
                    return new WifeRequirement(type, (int)faction, repAmount, higherThan, "");

                default:
                    break;
            }
        }

        return null;
        

    }
}
