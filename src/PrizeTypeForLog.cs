/// <summary>
/// The same four prize kinds as PrizeType, in order, in capitals.
/// </summary>
public enum PrizeTypeForLog
{
    SC,
    HC,
    GRINDABLE,
    DUD
}
