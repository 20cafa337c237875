/// <summary>
/// Whether a purchase is kept permanently or lasts a period.
/// </summary>
public enum BuyPeriod
{
    permanent,
    period
}
