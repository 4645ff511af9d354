/*
 * Builds a random marriage candidate from the shared Global.RND. The constructor picks a name, an
 * avatar and a level of 1 to 3, then generates inherited perks and up to one requirement per perk.
 * The other methods check a requirement against the static Player state and build Russian display
 * text for requirements and perks. Global.RND must be set before any Wife is created.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;




public class Wife
{
    public string Name { get; private set; }
    public WifeAvatar WifeAvatar { get; private set; }

    // Good or bad
    public List<MerchantPerk> Genetics { get; private set; }

    public List<WifeRequirement> WifeRequirements { get; private set; }
    public int WifeLevel { get; private set; }

    public int PoseIndex { get; private set; }

    /// <summary>
    /// WifeLevel / 2 is integer division, so level 1 asks for 0 to 3 perks and level 3 for 1 to 5;
    /// GenerateGenetics may return fewer.
    /// </summary>
    public Wife()
    {
        // The name is a fixed prefix plus a random number from 0 to 99999, so two candidates can
        // share a name.
        Name = GenerateWifeName();

        System.Array valuesWifeAvatar = System.Enum.GetValues(typeof(WifeAvatar));
        // Picks any defined WifeAvatar value with equal chance.
        WifeAvatar = (WifeAvatar)valuesWifeAvatar.GetValue(Global.RND.Next(valuesWifeAvatar.Length));

        // Generate wife's level
        WifeLevel = Global.RND.Next(1, 4);

        // Generate amount of perks
        int perks = Global.RND.Next(Mathf.FloorToInt(WifeLevel / 2), 3 + WifeLevel);

        // Generate wife's perks
        Genetics = GenerateGenetics(perks);

        // Negative generation
        int negativePerks = Global.RND.Next(WifeLevel, WifeLevel * 3);

        // Each perk gives one requirement attempt, but a type already in the list yields null, so
        // there are at most three requirements, one of each type.
        WifeRequirements = new List<WifeRequirement>();

        // Generate wife's requirements
        for (int i = 0; i < Genetics.Count; i++) {
            var n = WifeRequirement.GenerateRequirement(WifeLevel, WifeRequirements);

            if (n != null)
                WifeRequirements.Add(n);
        }

        // Set pose index to request
        PoseIndex = 1;
    }

    /// <summary>
    /// Returns false for any requirement type not handled below.
    /// </summary>
    public bool CheckRequirement(WifeRequirement requirement)
    {
        switch(requirement.Type)
        {
            case WifeRequirementType.HasMoney:
                if (Player.PlayerEconomy.CurrentMoney >= requirement.Amount1)
                    return true;

                break;

            case WifeRequirementType.Longlived:
                // Both bounds are inclusive: Amount1 = 300, Amount2 = 350 accepts 300 to 350 turns
                // left.
                if (Player.TurnsLeft >= requirement.Amount1 && Player.TurnsLeft <= requirement.Amount2)
                    return true;

                break;

            case WifeRequirementType.Reputated:
                // Amount1 holds the faction as an int, matched against each reputation's Faction
                // cast to int.
                var rep = Player.Reputations.Find(x => (int)x.Faction == requirement.Amount1);
                if (rep != null)
                {
                    // Amount3 == 1 needs a standing at least Amount2, and any other value needs
                    // one at most Amount2, so an equal value passes both ways.
                    if (requirement.Amount3 == 1)
                    {
                        return rep.Amount >= requirement.Amount2;
                    }
                    else
                    {
                        return rep.Amount <= requirement.Amount2;
                    }
                }
                else
                {
                    // A faction missing from Player.Reputations counts as not met.
                    Debug.Log("ДА НЕ МОЖЕТ ТАКОГО БЫТЬ");
                    return false;
                }
        }

        return false;
    }

    private string GenerateWifeName()
    {
        return "Жена: " + Global.RND.Next(0, 100000);
    }

    

    /// <summary>
    /// For each slot, a coin flip chooses good or bad, then a random member of that enum is drawn;
    /// good and bad perks are checked for duplicates separately, so the same index may appear once
    /// in each.
    /// </summary>
    public List<MerchantPerk> GenerateGenetics(int perksAmount)
    {
        var res = new List<MerchantPerk>();

        for (int i = 0; i < perksAmount; i++)
        {
            // to create the perk
            int tryTimes = 0;
            // tryTimes counts rejected draws for the current slot; after 100 of them the slot is
            // skipped, so the result can be shorter than perksAmount.
            bool canCreate = false;
            int genetic = 0;
            bool isGood;

            do
            {
                canCreate = true;
                isGood = Global.RND.Next(0, 2) == 1;

                if (isGood)  // add goodPerk
                {
                    // select perk
                    System.Array values = System.Enum.GetValues(typeof(MerchantGoodPerk));
                    MerchantGoodPerk randomPerk = (MerchantGoodPerk)values.GetValue(Global.RND.Next(values.Length));
                    // if exist - retry
                    if (res.Find(x => x.IsGoodPerk && x.PerkIndex == (int)randomPerk) != null)
                    {
                        canCreate = false;
                        tryTimes++;
                    }
                    else
                    {
                        genetic = (int)randomPerk;
                    }
                }
                else  // add badPerk
                {
                    System.Array values = System.Enum.GetValues(typeof(MerchantBadPerk));
                    MerchantBadPerk randomPerk = (MerchantBadPerk)values.GetValue(Global.RND.Next(values.Length));
                    if (res.Find(x => !x.IsGoodPerk && x.PerkIndex == (int)randomPerk) != null)
                    {
                        canCreate = false;
                        tryTimes++;
                    }
                    else
                    {
                        genetic = (int)randomPerk;
                    }
                }
            } 
            while(!canCreate && tryTimes < 100);


            if (tryTimes < 100)
            {
                // Each accepted perk is hidden with a 50% chance, and TranslatePerks shows hidden
                // perks as "???".
                bool isHidden = Global.RND.Next(0, 2) == 1;
                res.Add(new MerchantPerk(isGood, genetic, isHidden));
            }
                
        }

        // Return the fully generated perks of init-merchant
        return res;
    }

    /// <summary>
    /// i must be a valid index into WifeRequirements; the text uses Amount1 to Amount3 as
    /// CheckRequirement reads them.
    /// </summary>
    public string TranslateRequirements(int i)
    {
        string res = "";


        // what is required
        switch (WifeRequirements[i].Type)
        {
            case WifeRequirementType.HasMoney:
                res += "Должен иметь состояние не меньше " + Global.MoneyText(WifeRequirements[i].Amount1);
                break;

            case WifeRequirementType.Longlived:
                res += "Обязан быть в возрасте от " + WifeRequirements[i].Amount1 + " до " + WifeRequirements[i].Amount2 + " ходов";
                break;

            case WifeRequirementType.Reputated:
                // The comparison word follows the same Amount3 rule as CheckRequirement, where 1
                // means at least.
                string rep = WifeRequirements[i].Amount3 == 1 ? " выше " : " ниже ";
                res += "Должен иметь репутацию c " + FactionsNameRepped((Factions)WifeRequirements[i].Amount1) + rep + WifeRequirements[i].Amount2;
                break;
        }

        return res;
    }

    /// <summary>
    /// Gives the faction's form used in the reputation sentence; any value not listed falls back to
    /// the Humans text.
    /// </summary>
    private string FactionsNameRepped(Factions faction)
    {
        switch (faction)
        {
            case Factions.Humans:
                return "людьми";

            case Factions.Elves:
                return "эльфами";

            case Factions.Dwarfs:
                return "дварфами";

            case Factions.Orcs:
                return "орками";
        }

        return "людьми";
    }

    public string TranslatePerks()
    {
        string res = "";

        // Builds one line per perk, with a newline between lines but none after the last; an index
        // with no matching case adds an empty line.
        for(int i = 0; i < Genetics.Count; i++)
        {
            if (Genetics[i].IsHiddenPerk)
            {
                res += "???";
            }
            else if (Genetics[i].IsGoodPerk)
            {
                switch ((MerchantGoodPerk)Genetics[i].PerkIndex)
                {
                    case MerchantGoodPerk.GoodMerchant:
                        res += "Склонность к торговле";
                        break;

                    case MerchantGoodPerk.InventoryManager:
                        res += "Упаковка";
                        break;

                    case MerchantGoodPerk.Longlived:
                        res += "Долгожительство";
                        break;

                    case MerchantGoodPerk.Charismatic:
                        res += "Харизма";
                        break;
                }
            }
            else
            {
                switch ((MerchantBadPerk)Genetics[i].PerkIndex)
                {
                    case MerchantBadPerk.BadMerchant:
                        res += "Плохой торговец";
                        break;

                    case MerchantBadPerk.Shortlived:
                        res += "Короткая жизнь";
                        break;

                    case MerchantBadPerk.Ludo:
                        res += "Лудомания";
                        break;

                    case MerchantBadPerk.Crooked:
                        res += "Коварность";
                        break;

                    case MerchantBadPerk.Ugly:
                        res += "Уродливость";
                        break;
                }
            }

            res += i != Genetics.Count - 1 ? "\n" : "";
        }

        return res;
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone and the original share the same Genetics
    /// and WifeRequirements lists.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
