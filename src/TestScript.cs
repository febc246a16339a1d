/// <summary>
/// Test script choices; None comes first, so an unset field holds it.
/// </summary>
public enum TestScript
{
    None,
    OpenCharacterSelectScreen,
    GoToRandomGrindable,
    UnlockGrindable,
    GrabberGame,
    UnlockMultipleCharacters
}
