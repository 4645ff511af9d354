/*
 * Holds a trader's money, a fixed-size array of ware slots and a list of sell rates. These are
 * either passed in directly or seeded from a tile type with random price and capacity rates. Empty
 * slots are null. The lookup methods scan the array in index order and return the first match, or
 * null or -1 when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is to describe how an object will trade
/// </summary>
public class Economy
{
    public Ware[] Products { get; private set; }
    public List<SellRate> SellRates { get; private set; }

    public float PriceRate { get; private set; }
    public float CapacityUpdateRate { get; private set; }

    public int CurrentMoney { get; private set; }

    /// <summary>
    /// Adds amount to the balance as given, so a negative amount subtracts; nothing here bounds the
    /// result.
    /// </summary>
    public void ChangeMoney(int amount)
    {
        CurrentMoney += amount;
    }

    public Economy(Ware[] products, int startingMoney)
    {
        PriceRate = 1;
        CapacityUpdateRate = 1;

        CurrentMoney = startingMoney;

        Products = products;

        SellRates = new List<SellRate>();
    }

    public Economy(TileType type, System.Random rnd, int inventoryAmount)
    {
        // rnd.Next's upper bound is exclusive, so PriceRate is one of 0.5 to 1.4 in steps of 0.1
        // and CapacityUpdateRate one of 0.2 to 0.9.
        PriceRate = rnd.Next(5, 15) / 10f;
        CapacityUpdateRate = rnd.Next(2, 10) / 10f;

        // Only Village and City are handled; for any other type Products and SellRates stay null
        // and CurrentMoney stays 0. Both cases write slot 0, so inventoryAmount must be at least
        // 1.
        switch (type)
        {
            case TileType.Village:
                CurrentMoney = 100;
                Products = new Ware[inventoryAmount];
                //Warez generated starting
                Products[0] = Ware.GetWare(ProductType.Wheat, 7);
                //Sell rates
                SellRates = new List<SellRate>()
                {
                    new SellRate(ProductType.Wheat, 5, 0.5f, 0.2f, 0.1f, 2),
                  
                };
                break;
            case TileType.City:
                CurrentMoney = 500;
                Products = new Ware[inventoryAmount];
                //Warez generated starting
                Products[0] = Ware.GetWare(ProductType.Wheat, 7);
                //Sell rates
                SellRates = new List<SellRate>()
                {
                    new SellRate(ProductType.Wheat, 5, 1.5f, 0.2f, 0.1f, 2),
                    
                };
                break;
                
        }
    }

    //Finds ware that has free space
    public Ware FindWareByTypeCapacity(ProductType type)
    {
        for (int i = 0; i < Products.Length; i++)
        {
            // Skips null slots and full wares, returning the first ware of this type whose
            // CurrentCapacity is still below MaxCapacity.
            if(Products[i] != null && Products[i].Type == type && Products[i].CurrentCapacity < Products[i].MaxCapacity)
            {
                return Products[i];
            }
        }
        Debug.Log("No warez");
        return null;
    }

    //Finds index
    public int FindWareIndexByTypeEmptyCapacity(ProductType type)
    {
        for (int i = 0; i < Products.Length; i++)
        {
            // Matches only a slot of this type whose CurrentCapacity is exactly 0, so a partly
            // filled ware of the same type does not count.
            if (Products[i] != null && Products[i].Type == type && Products[i].CurrentCapacity == 0)
            {
                return i;
            }
        }
        return -1;
    }

    //Finds bool
    public bool HasEmptyInProducts()
    {
        for (int i = 0; i < Products.Length; i++)
        {
            if (Products[i] == null)
            {
                return true;
            }
        }

        return false;
    }

    public int FindEmptyIndexInProducts()
    {
        for (int i = 0; i < Products.Length; i++)
        {
            if (Products[i] == null)
            {
                return i;
            }
        }

        Debug.Log("No warez");
        return -1;
    }
}
