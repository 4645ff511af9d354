/// <summary>
/// Enumerates three building kinds, numbered from zero in declared order.
/// </summary>
public enum BuildingType {
  House,
  Market,
  Bank,
}
