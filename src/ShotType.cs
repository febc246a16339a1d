/// <summary>
/// Three kinds of shot; Normal comes first, so it is the default.
/// </summary>
public enum ShotType
{
    Normal,
    Perfect,
    Scuff
}
