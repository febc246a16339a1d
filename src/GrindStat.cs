/// <summary>
/// Upgradable stats; GetGrindStat(Multiplier) gives the level EndScoreScript's coin bonus uses.
/// </summary>
public enum GrindStat
{
    Power,
    Jump,
    Multiplier,
    Offline,
    Bounce,
    Key
}
