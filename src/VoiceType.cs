/// <summary>
/// Four kinds of voice; Dead comes first, so it is the default.
/// </summary>
public enum VoiceType
{
    Dead,
    Jump,
    Positive,
    Negative
}
