/*
 * Sets up a new player once the world exists: fixed starting cargo, money, turn limit, expenses
 * and neutral standing with four factions. It then places the player at a random settlement, shows
 * the token and switches to the world view.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    [SerializeField] int startingMoney = 0;
    [SerializeField] int startingTurns = 0;

    private void Awake()
    {
        Global.PlayerManager = this;
    }

    /// <summary>
    /// Global.Settlements must not be empty; the int overload of Random.Range excludes its upper
    /// bound, so every index it returns is valid.
    /// </summary>
    public void InitializePlayer()
    {
        SetupPlayerVariables();
        Player.Position = Global.Settlements[Random.Range(0, Global.Settlements.Count)].Position;

        Global.PlayerDrawer.TeleportPlayer();
        Global.GameState = GameState.World;
        Global.GameUI.RedrawWorldUI();
    }

    public void SetupPlayerVariables()
    {
        // Twelve cargo slots: slot 0 holds 5 wheat, slots 3 to 11 hold one baggage each, and slots
        // 1 and 2 stay null so Tradeble.TryTrade has free slots for new ware types.
        Ware[] wares = new Ware[12];

        Ware gift = Ware.GetWare(ProductType.Wheat, 5);
        Debug.Log("Startwares: " + wares.Length);

        wares[11] = Ware.GetWare(ProductType.Baggage, 1);
        wares[10] = Ware.GetWare(ProductType.Baggage, 1);
        wares[9] = Ware.GetWare(ProductType.Baggage, 1);
        wares[8] = Ware.GetWare(ProductType.Baggage, 1);
        wares[7] = Ware.GetWare(ProductType.Baggage, 1);
        wares[6] = Ware.GetWare(ProductType.Baggage, 1);
        wares[5] = Ware.GetWare(ProductType.Baggage, 1);
        wares[4] = Ware.GetWare(ProductType.Baggage, 1);
        wares[3] = Ware.GetWare(ProductType.Baggage, 1);
        wares[0] = gift;

        Player.PlayerEconomy = new Economy(wares, startingMoney);
        Player.TurnsMax = startingTurns;
        Player.TurnsLeft = Player.TurnsMax;
        // Deducted once per step in PlayerDrawer.MovePlayer.
        Player.Expenses = 1;

        var reputations = new List<FactionReputation>();
        reputations.Add(new FactionReputation(Factions.Humans, 0));
        reputations.Add(new FactionReputation(Factions.Elves, 0));
        reputations.Add(new FactionReputation(Factions.Dwarfs, 0));
        reputations.Add(new FactionReputation(Factions.Orcs, 0));

        Player.Reputations = reputations;

    }
}
