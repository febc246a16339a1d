/// <summary>
/// Names the loops MusicManager.PlayLoop loads, each a clip under Audio/Music/Loops.
/// </summary>
public enum MusicTrack
{
    FirstGrindable,
    GrindableScreen,
    GrindableScreenUnlock,
    MiniGame,
    GrabberBeep1,
    GrabberBeep2,
    Settings
}
