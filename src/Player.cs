/*
 * Holds the single player's state in static fields: grid position, economy, per-turn expenses,
 * turn counters, inheritors, faction reputations and wife. CheckGameLoss applies the two loss
 * rules and, when one holds, shows the loss screen through Global.GameUI with the text from
 * LossCause.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    // Info
    public static Vector2Int Position;

    // Economy
    public static Economy PlayerEconomy;

    public static int Expenses;
    public static int TurnsLeft;
    public static int TurnsMax;
    public static int Inheritors;

    public static List<FactionReputation> Reputations; 

    

    // Marriages
    public static Wife Wife;

    
    // Checks if player lost the game
    public static bool CheckGameLoss()
    {
        // The player loses on money at or below 0, or when turns have run out and there are no
        // inheritors left; Global.GameUI must be set before this call.
        if (PlayerEconomy.CurrentMoney <= 0 || (TurnsLeft <= 0 && Inheritors <= 0))
        {
            Debug.Log("Game lost!");

            // show loss screen
            Global.GameUI.ShowLossScreen(LossCause());
            return true;
        }

        return false;
    }

    public static string LossCause()
    {
        // Returned only if neither loss condition holds, which CheckGameLoss never lets happen
        // when it calls this.
        string res = "ERROR";

        if (PlayerEconomy.CurrentMoney <= 0)
        {
            if (TurnsLeft <= 0 && Inheritors <= 0)
            {
                return "Вы умудрились остаться одновременно без денег и наследников!";
            }

            else
            {
                return "Вы оказались банкротом";
            }
        }
        else
        {
            if (TurnsLeft <= 0 && Inheritors <= 0)
            {
                return "Вы не оставили после себя наследников!";
            }

            
        }

        return res;
    }
}
