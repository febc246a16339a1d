/// <summary>
/// Button colour choices: four colours, a disabled look and two secret on/off states.
/// </summary>
public enum ButtonColor
{
    Blue,
    Orange,
    Pink,
    Yellow,
    Disabled,
    SecretSimonOn,
    SecretSimonOff
}
