/// <summary>
/// Five places an unlock can come from, in capitals like PrizeTypeForLog.
/// </summary>
public enum UnlockLocation
{
    INRUN,
    GIFT,
    GRABBER,
    CHESTGAME,
    SECRET
}
