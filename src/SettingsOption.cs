/// <summary>
/// Three settings, named like PlayerData's sfxEnabled, musicEnabled and vibrationEnabled flags.
/// </summary>
public enum SettingsOption
{
    sfx,
    music,
    vibration
}
