/// <summary>
/// How an item is bought: cash or coin, already owned, or none.
/// </summary>
public enum BuyType
{
    cash,
    coin,
    owned,
    none
}
