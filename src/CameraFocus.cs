/// <summary>
/// Where the camera aims: face, launcher, gameplay, death, customise or completed set.
/// </summary>
public enum CameraFocus
{
    Face,
    Launcher,
    Gameplay,
    Death,
    Customise,
    CompletedSet
}
