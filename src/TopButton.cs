/// <summary>
/// Six buttons by name; Customise comes first, so it is the default.
/// </summary>
public enum TopButton
{
    Customise,
    Settings,
    Shop,
    NoAds,
    MiniGame,
    Close
}
