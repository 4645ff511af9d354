/// <summary>
/// Tracks the price of one product type, starting at the standard price. Each UpdatePrice call
/// scales the current price by TradeChange, so repeated calls compound rather than add.
/// </summary>
public class SellRate
{
    public ProductType Type { get; private set; }

    public float TradeRate { get; private set; }
    public float TradeChange { get; private set; }

    public float StandartPrice { get; private set; }
    public float CurrentPrice { get; private set; }
    public float BottomStandartPriceRate { get; private set; }
    public float TopStandartPriceRate { get; private set; }

    public SellRate(ProductType type, float standartPrice, float tradeRate, float tradeChange, float bottomStandartPriceRate, float topStandartPriceRate)
    {
        Type = type;

        StandartPrice = standartPrice;
        CurrentPrice = StandartPrice;

        TradeRate = tradeRate;
        TradeChange = tradeChange;

        BottomStandartPriceRate = bottomStandartPriceRate;
        TopStandartPriceRate = topStandartPriceRate;
    }

    public void UpdatePrice(bool isUp)
    {
        if (isUp)
        {
            // With isUp true the price falls: 5 with TradeChange 0.2 becomes 4, and a later false
            // call raises 4 to 4.8, so a fall followed by a rise does not return to 5.
            CurrentPrice -= CurrentPrice * TradeChange;
        }
        else
        {
            CurrentPrice += CurrentPrice * TradeChange;
        }
    }
}
