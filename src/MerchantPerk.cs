/*
 * Stores one inherited trait: whether it is good or bad, an index into the good-perk or bad-perk
 * enum chosen by that flag, and whether it is shown as hidden.
 */
using UnityEngine;

public class MerchantPerk
{
    public bool IsGoodPerk { get; private set; }
    public int PerkIndex { get; private set; }
    public bool IsHiddenPerk { get; private set; }

    public MerchantPerk(bool isGoodPerk, int perkIndex, bool isHiddenPerk)
    {
        IsGoodPerk = isGoodPerk;
        PerkIndex = perkIndex;
        IsHiddenPerk = isHiddenPerk;
    }
}
