/*
 * Represents one ware offered for trade between a selling and a buying Economy. Setup must run
 * first to bind the ware, both economies and the IsPlayer flag. GetTradeInfo and TryTrade both
 * price the ware through GetFinalPrice. TryTrade then moves one unit, the money and a price update
 * between the two economies.
 */
using UnityEngine;

public class Tradeble : MonoBehaviour
{
    private Ware Ware = null;
    private Economy SellEconomy = null;
    private Economy BuyEconomy = null;
    private bool IsPlayer;
    
    public void Setup(Ware ware, Economy sellEconomy, Economy buyEconomy, bool isPlayer)
    {
        Ware = ware;
        SellEconomy = sellEconomy;
        BuyEconomy = buyEconomy;
        this.IsPlayer = isPlayer;
    }

    public TradeInfo GetTradeInfo()
    {
        return new TradeInfo(Ware.GetWareName(Ware.Type), Ware.GetWareArchetype(Ware.Type), GetFinalPrice(), Ware.MaxCapacity, IsPlayer);
    }

    private int GetFinalPrice()
    {
        // Either side may have no rate for this ware type; a missing side counts as a factor of 1,
        // or 1000 for the upper bound.
        SellRate BuyEconomySellRate = BuyEconomy.SellRates.Find(x => x.Type == Ware.Type);
        SellRate SellEconomySellRate = SellEconomy.SellRates.Find(x => x.Type == Ware.Type);
        float tradeRate = (BuyEconomySellRate != null ? BuyEconomySellRate.TradeRate : 1) *
                        (SellEconomySellRate != null ? SellEconomySellRate.TradeRate : 1);
        float currentPrice = (BuyEconomySellRate != null ? BuyEconomySellRate.CurrentPrice : 1) * (SellEconomySellRate != null ? SellEconomySellRate.CurrentPrice : 1);

        Vector2 standartPriceRate = new Vector2(
                (BuyEconomySellRate != null ? BuyEconomySellRate.BottomStandartPriceRate : 1) * (SellEconomySellRate != null ? SellEconomySellRate.BottomStandartPriceRate : 1), 
                (BuyEconomySellRate != null ? BuyEconomySellRate.TopStandartPriceRate : 1000) * (SellEconomySellRate != null ? SellEconomySellRate.TopStandartPriceRate : 1000));
        // The price is round(current × trade), clamped between the ceilings of that product times
        // the lower and upper bounds; for example, buyer price 10 and rate 1.2 with the seller
        // missing gives 12, bounds ceil(12×0.5)=6 and ceil(12×2×1000)=24000, result 12.
        return Mathf.Clamp(Mathf.RoundToInt(currentPrice * tradeRate), 
            Mathf.CeilToInt(currentPrice * tradeRate * standartPriceRate.x), 
            Mathf.CeilToInt(currentPrice * tradeRate * standartPriceRate.y));
    }

    public void TryTrade()
    {
        int finalPrice = GetFinalPrice();

        // If money or stock is short, the method returns without logging anything.
        if (BuyEconomy.CurrentMoney >= finalPrice && Ware.CurrentCapacity > 0)
        {
            // An existing stack of the same type with free capacity is used before an empty slot.
            Ware buyerWare = BuyEconomy.FindWareByTypeCapacity(Ware.Type);
            bool hasEmptyInProducts = BuyEconomy.HasEmptyInProducts();

            if (buyerWare != null || hasEmptyInProducts)
            {
                if (buyerWare != null)
                {
                    buyerWare.ChangeCurrentCapacity(1);
                }
                else
                {
                    // The new unit goes into the first null slot, which HasEmptyInProducts has
                    // confirmed exists.
                    for (int i = 0; i < BuyEconomy.Products.Length; i++)
                    {
                        if (BuyEconomy.Products[i] == null)
                        {
                            BuyEconomy.Products[i] = Ware.GetWare(Ware.Type, 1);
                            break;
                        }
                    }
                }



                if(Ware != null)
                {
                    Ware.ChangeCurrentCapacity(-1);
                    // An emptied stack is removed from the seller by nulling its slot, which frees
                    // the slot for any type.
                    if (Ware.CurrentCapacity == 0)
                    {
                        int index = SellEconomy.FindWareIndexByTypeEmptyCapacity(Ware.Type);
                        SellEconomy.Products[index] = null;
                    }
                }
                
                // The money moved is the same price that passed the affordability check.
                SellEconomy.ChangeMoney(finalPrice);
                BuyEconomy.ChangeMoney(-finalPrice);


                // The flag picks which side's rate is updated: the buyer's with true when IsPlayer
                // is set, otherwise the seller's with false; if that side has no rate, no update
                // happens.
                if (IsPlayer)
                {
                    BuyEconomy.SellRates.Find(x => x.Type == Ware.Type)?.UpdatePrice(true);
                }
                else
                {
                    SellEconomy.SellRates.Find(x => x.Type == Ware.Type)?.UpdatePrice(false);
                }

                UnityEngine.Debug.Log("Удачная сделка!");
            }
            else
            {
                UnityEngine.Debug.Log("Сделка не вышла!");
            }
        }
    }
}
