/// <summary>
/// Holds one ware's trade display data, built by Tradeble.GetTradeInfo: name, archetype, final
/// price, capacity and the IsPlayer flag, all set only in the constructor.
/// </summary>
public class TradeInfo
{
    public string Name { get; private set; }
    public string Archtype { get; private set; }
    public int FinalPrice { get; private set; }
    public int MaxCapacity { get; private set; }
    public bool IsPlayer { get; private set; }
    
    public TradeInfo(string name, string archtype, int finalPrice, int maxCapacity, bool isPlayer)
    {
        Name = name;
        Archtype = archtype;
        FinalPrice = finalPrice;
        MaxCapacity = maxCapacity;
        IsPlayer = isPlayer;
    }
}
