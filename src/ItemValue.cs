/// <summary>
/// Things given a value: two grindable kinds, an ad watch and a mini-game.
/// </summary>
public enum ItemValue
{
    CommonGrindable,
    UncommonGrindable,
    AdWatchOnGrindableScreen,
    MiniGame
}
