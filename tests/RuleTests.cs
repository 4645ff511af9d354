/*
 * Checks the rules beneath the jobs directly, with no scene: pathfinding, connecting points with
 * paths, pricing and trading between two Economy objects, a wife's requirements and translations,
 * the money text, and the loss cause. The trade tests build their two sides with the Trade helper.
 * The wife and loss tests overwrite the static Player and Global state before checking.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on
public class RuleTests
{
    private static Vector2Int At(int x, int y) => new Vector2Int(x, y);

    [Fact]
    public void PathfinderFindsTheCheapestPathOrNull()
    {
        // map[x, y]: the centre is dear, (2, 0) is water
        var map = new float[3, 3] { { 1, 1, 1 }, { 1, 9, 1 }, { 0, 1, 1 } };
        // The map is indexed [x, y], so each inner brace is one x column.
        var pathfinder = new Pathfinder(map);

        // Going straight through (1, 1) costs 9, so the path detours through y = 2 over four cells
        // of weight 1. Both ends are included in the path.
        Assert.Equal(new[] { At(0, 1), At(0, 2), At(1, 2), At(2, 2), At(2, 1) }, pathfinder.FindPath(At(0, 1), At(2, 1)));
        // (3, 0) lies outside the 3-wide map, so there is no path.
        Assert.Null(pathfinder.FindPath(At(0, 0), At(3, 0)));
        // A target on water, with weight 0, also gives no path.
        Assert.Null(pathfinder.FindPath(At(0, 0), At(2, 0)));
        // Water in the only middle cell leaves no way around, so there is no path.
        Assert.Null(new Pathfinder(new float[3, 1] { { 1 }, { 0 }, { 1 } }).FindPath(At(0, 0), At(2, 0)));
    }

    [Fact]
    public void GraphConnectorNeedsTwoPointsAndLeavesOutTheUnreachable()
    {
        // x = 2 is water: (3, 0) can't be reached
        var connector = new GraphConnector(new float[4, 3] { { 1, 1, 1 }, { 1, 1, 1 }, { 0, 0, 0 }, { 1, 1, 1 } });

        // A single point gives no paths from either method.
        Assert.Empty(connector.ConnectGraphPoints(new List<Vector2Int> { At(0, 0) }));
        Assert.Empty(connector.ConnectGraphPointsMinimal(new List<Vector2Int> { At(0, 0) }));
        List<List<Vector2Int>> paths = connector.ConnectGraphPoints(new List<Vector2Int> { At(0, 0), At(3, 0), At(1, 2) });
        // Assert.Single requires exactly one path. It must end at (1, 2), because the unreachable
        // (3, 0) is left out.
        Assert.Equal(new[] { At(1, 2) }, new[] { Assert.Single(paths)[paths[0].Count - 1] });
    }

    private static (Tradeble ware, Economy seller, Economy buyer) Trade(SellRate sellerRate, SellRate buyerRate, int buyerMoney, Ware[] buyerWares, bool isPlayer)
    {
        // The seller holds one unit of wheat plus an empty slot and starts with no money. A rate
        // is added to a side only when one is given.
        var seller = new Economy(new[] { Ware.GetWare(ProductType.Wheat, 1), null }, 0);
        var buyer = new Economy(buyerWares, buyerMoney);
        if (sellerRate != null)
            seller.SellRates.Add(sellerRate);
        if (buyerRate != null)
            buyer.SellRates.Add(buyerRate);
        Tradeble ware = new GameObject("Wheat").AddComponent<Tradeble>();
        // The trade item always offers the seller's first product. The isPlayer flag is passed
        // through to Setup.
        ware.Setup(seller.Products[0], seller, buyer, isPlayer);
        return (ware, seller, buyer);
    }

    /// <summary>
    /// Every rate here is for wheat, with its fourth argument fixed at 0.1.
    /// </summary>
    private static SellRate Rate(float price, float tradeRate, float bottom, float top) => new SellRate(ProductType.Wheat, price, tradeRate, 0.1f, bottom, top);

    [Fact]
    public void PriceMultipliesBothSidesAndKeepsWithinTheirBottomAndTop()
    {
        // Only the price is read, so the buyer's money and empty slot do not matter.
        int Price(SellRate sellerRate, SellRate buyerRate) => Trade(sellerRate, buyerRate, 0, new Ware[1], false).ware.GetTradeInfo().FinalPrice;

        // The baseline is 20. Raising the seller's bottom to 1.5 lifts it to 30, lowering the top
        // to 0.5 caps it at 10, and dropping the buyer's rate leaves it at 20.
        Assert.Equal(20, Price(Rate(10, 2, 0.5f, 2), Rate(2, 0.5f, 1, 1)));
        Assert.Equal(30, Price(Rate(10, 2, 1.5f, 2), Rate(2, 0.5f, 1, 1)));
        Assert.Equal(10, Price(Rate(10, 2, 0.5f, 0.5f), Rate(2, 0.5f, 1, 1)));
        Assert.Equal(20, Price(Rate(10, 2, 0.5f, 2), null));
    }

    [Fact]
    public void TradeMovesOneUnitAndTheMoneyAndMovesThePrice()
    {
        // Into the buyer's stack: the seller's emptied stack is removed, the seller's price goes up
        var stack = Ware.GetWare(ProductType.Wheat, 3);
        var (ware, seller, buyer) = Trade(Rate(10, 1, 0.1f, 2), Rate(1, 1, 0.1f, 2), 100, new[] { stack }, false);
        ware.TryTrade();
        // The unit joins the buyer's stack of 3, making 4. The seller's slot becomes null, 10
        // moves as money, and the seller's rate rises from 10 to 11.
        Assert.Equal(4, stack.CurrentCapacity);
        Assert.Null(seller.Products[0]);
        Assert.Equal((10, 90), (seller.CurrentMoney, buyer.CurrentMoney));
        Assert.Equal(11, seller.SellRates[0].CurrentPrice, 3);
        // The removed stack sells no more
        ware.TryTrade();
        // Trying again on the removed stack leaves every count and both money totals unchanged.
        Assert.Equal((4, 10, 90), (stack.CurrentCapacity, seller.CurrentMoney, buyer.CurrentMoney));

        // Into an empty slot: the player sells, the buyer's price goes down
        (ware, seller, buyer) = Trade(Rate(10, 1, 0.1f, 2), Rate(1, 1, 0.1f, 2), 100, new Ware[1], true);
        ware.TryTrade();
        // With isPlayer set, the unit fills the buyer's empty slot, and the buyer's rate drops
        // from 1 to 0.9.
        Assert.Equal(1, buyer.Products[0].CurrentCapacity);
        Assert.Equal(0.9f, buyer.SellRates[0].CurrentPrice, 3);

        // A ware that neither side rates, as the player's baggage, goes at the bare price with no rate to move
        (ware, seller, buyer) = Trade(null, null, 100, new Ware[1], true);
        ware.TryTrade();
        // With no rates on either side, the price is 1: the seller gets 1 and the buyer keeps 99.
        Assert.Equal((1, 99), (seller.CurrentMoney, buyer.CurrentMoney));

        // No room, then no money: nothing moves
        (ware, seller, buyer) = Trade(Rate(10, 1, 0.1f, 2), Rate(1, 1, 0.1f, 2), 100, new[] { Ware.GetWare(ProductType.Baggage, 1) }, false);
        // The buyer's only slot holds baggage, so there is no room for the unit.
        ware.TryTrade();
        (Tradeble poorWare, Economy poorSeller, _) = Trade(Rate(10, 1, 0.1f, 2), Rate(1, 1, 0.1f, 2), 9, new Ware[1], false);
        poorWare.TryTrade();
        // Neither attempt moves anything. The first seller keeps its unit and the buyer keeps 100;
        // the poor buyer has only 9 against a price of 10, so the poor seller keeps its unit and
        // no money.
        Assert.Equal((1, 100, 1, 0), (seller.Products[0].CurrentCapacity, buyer.CurrentMoney, poorSeller.Products[0].CurrentCapacity, poorSeller.CurrentMoney));
    }

    [Fact]
    public void WifeChecksAndTranslatesHerRequirementsAndPerks()
    {
        // The random source is seeded with 1 so that the new Wife's contents repeat on every run.
        Global.RND = new System.Random(1);
        var wife = new Wife();
        Player.PlayerEconomy = new Economy(new Ware[1], 5000);
        Player.TurnsLeft = 150;
        Player.Reputations = new List<FactionReputation> { new FactionReputation(Factions.Humans, 0), new FactionReputation(Factions.Elves, 5) };
        bool Check(WifeRequirementType type, int a1, int a2, int a3) => wife.CheckRequirement(new WifeRequirement(type, a1, a2, a3, ""));

        // The money threshold is inclusive: 5000 passes, 5001 fails.
        Assert.Equal((true, false), (Check(WifeRequirementType.HasMoney, 5000, 0, 0), Check(WifeRequirementType.HasMoney, 5001, 0, 0)));
        // With 150 turns, the range 100 to 150 passes and 151 to 300 fails, so the upper end of
        // the range is included.
        Assert.Equal((true, false), (Check(WifeRequirementType.Longlived, 100, 150, 0), Check(WifeRequirementType.Longlived, 151, 300, 0)));
        // Amount1 picks the faction by its int value. Against a reputation of 5, an Amount3 of 1
        // needs at least Amount2 and an Amount3 of 0 needs at most Amount2, both ends inclusive.
        Assert.Equal((true, false), (Check(WifeRequirementType.Reputated, 1, 5, 1), Check(WifeRequirementType.Reputated, 1, 6, 1)));
        Assert.Equal((true, false), (Check(WifeRequirementType.Reputated, 1, 5, 0), Check(WifeRequirementType.Reputated, 1, 4, 0)));
        // A faction missing from the player's reputations fails the check.
        Assert.False(Check(WifeRequirementType.Reputated, (int)Factions.Orcs, 0, 0));

        wife.WifeRequirements.Clear();
        wife.WifeRequirements.Add(new WifeRequirement(WifeRequirementType.HasMoney, 5000, 0, 0, ""));
        wife.WifeRequirements.Add(new WifeRequirement(WifeRequirementType.Longlived, 100, 200, 0, ""));
        wife.WifeRequirements.Add(new WifeRequirement(WifeRequirementType.Reputated, 3, -5, 0, ""));
        // 5000 is rendered through the money text as "50 см ", trailing space included, just as
        // 200 gives "2 см ".
        Assert.Equal("Должен иметь состояние не меньше 50 см ", wife.TranslateRequirements(0));
        Assert.Equal("Обязан быть в возрасте от 100 до 200 ходов", wife.TranslateRequirements(1));
        Assert.Equal("Должен иметь репутацию c орками ниже -5", wife.TranslateRequirements(2));

        wife.Genetics.Clear();
        wife.Genetics.Add(new MerchantPerk(true, (int)MerchantGoodPerk.Charismatic, false));
        wife.Genetics.Add(new MerchantPerk(false, (int)MerchantBadPerk.Ludo, false));
        wife.Genetics.Add(new MerchantPerk(true, 0, true));
        // Perks are joined with newlines. A perk created with true as its last argument shows as
        // "???".
        Assert.Equal("Харизма\nЛудомания\n???", wife.TranslatePerks());
    }

    [Fact]
    public void MoneyTextAndLossCause()
    {
        // 100 of "мм" make one "см" and 100 of "см" make one "зм". Zero lower parts are dropped
        // but leave a trailing space, so 12345 becomes 1, 23 and 45.
        Assert.Equal(new[] { "0 мм", "5 мм", "1 см 23 мм", "2 см ", "1 зм ", "1 зм 23 см 45 мм" },
            new[] { 0, 5, 123, 200, 10000, 12345 }.Select(Global.MoneyText));

        string Cause(int money, int turns)
        {
            Player.PlayerEconomy = new Economy(new Ware[1], money);
            Player.TurnsLeft = turns;
            // Inheritors are zeroed so that only the money and the turns decide the cause.
            Player.Inheritors = 0;
            return Player.LossCause();
        }
        Assert.Equal("Вы умудрились остаться одновременно без денег и наследников!", Cause(0, 0));
        Assert.Equal("Вы оказались банкротом", Cause(0, 5));
        Assert.Equal("Вы не оставили после себя наследников!", Cause(10, 0));
        // With money and turns both left, no loss applies and the text is "ERROR".
        Assert.Equal("ERROR", Cause(10, 5));
    }
}
