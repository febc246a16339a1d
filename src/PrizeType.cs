/// <summary>
/// Four kinds of prize; PrizeTypeForLog holds the same names in capitals.
/// </summary>
public enum PrizeType
{
    SC,
    HC,
    Grindable,
    Dud
}
