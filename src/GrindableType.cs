/// <summary>
/// Grindable classes, numbered in declaration order from Common 0 to Legendary 3.
/// </summary>
public enum GrindableType
{
    Common,
    Uncommon,
    Heroes,
    Legendary
}
