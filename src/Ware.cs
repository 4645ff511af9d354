/*
 * Represents a stack of one product type with a current and a maximum amount. Static helpers map a
 * ProductType to fixed display strings and to a preset ware. Each switch falls back to the Wheat
 * result for types it does not list.
 */
using UnityEngine;

/// <summary>
/// Cllass for all types of wares
/// </summary>
public class Ware
{
    public ProductType Type { get; private set; }
    public int CurrentCapacity { get; private set; }
    public int MaxCapacity { get; private set; }

    public void ChangeCurrentCapacity(int amount)
    {
        // Adds amount as given; nothing here keeps CurrentCapacity between 0 and MaxCapacity.
        CurrentCapacity += amount;
    }

    public Ware(ProductType type, int maxCapacity, int currentCapacity)
    {
        Type = type;
        MaxCapacity = maxCapacity;
        CurrentCapacity = currentCapacity;
    }

    public static string GetWareName(ProductType type)
    {
        switch (type)
        {
            case ProductType.Wheat:
                return "Пшеница";
            case ProductType.Baggage:
                return "Багаж";
            case ProductType.Wife:
                return "Жена";
        }
        return "Пшеница";
    }

    public static string GetWareArchetype(ProductType type)
    {
        switch (type)
        {
            case ProductType.Wheat:
                return "Сырье";
            case ProductType.Baggage:
            case ProductType.Wife:
                return "Не для продажи";
        }
        return "Сырье";
    }

    public static Ware GetWare(ProductType type, int amount)
    {
        // Wheat wares hold up to 10 and start at the requested amount; Baggage and Wife are
        // single-unit wares that ignore amount and start full.
        switch (type)
        {
            case ProductType.Wheat:
                return new Ware(ProductType.Wheat, 10, amount);
            case ProductType.Baggage:
                return new Ware(ProductType.Baggage, 1, 1);
            case ProductType.Wife:
                return new Ware(ProductType.Wife, 1, 1);
        }
        return new Ware(ProductType.Wheat, 10, amount);
    }
}
