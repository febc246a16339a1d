/// <summary>
/// Holds string constants naming distribution channels, including the default "normal" channel.
/// </summary>
public struct Yodo1Channel
{
    public static string CHANNEL_4399 = "4399";
    public static string CHANNEL_OPPO = "OPPO";
    public static string CHANNEL_OPPO_CAOXIUXIAN = "OPPO01";
    public static string CHANNEL_NORMAL = "normal";
}
