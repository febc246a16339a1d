/// <summary>
/// Whether a gift hands out currency or a grindable.
/// </summary>
public enum GiftType
{
    Currency,
    Grindable
}
