/// <summary>
/// Declares enumerations for wife avatars, merchant perks and product types, plus a static holder
/// for a shared Threader.
/// </summary>
public enum WifeAvatar
{
  Peasant,
  Gypsy,
  Monk,
}
public enum MerchantBadPerk
{
  BadMerchant,
  Shortlived,
  Ludo,
  Crooked,
  Ugly,
}
public enum MerchantGoodPerk
{
  GoodMerchant,
  InventoryManager,
  Longlived,
  Charismatic,
}
public enum ProductType
{
  Wheat,
  Bread,
  Iron,
  Weapons,
  Baggage,
  Wife,
  Child,
}

public static class GlobalThreader
{
  /// <summary>
  /// Null until assigned, and every reader sees the same static value.
  /// </summary>
  public static Threader Threader;
}
