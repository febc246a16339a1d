/// <summary>
/// Game phases held in GameManager.gameState; CompletedSets checks AwaitingPower when closing.
/// </summary>
public enum GameState
{
    Idle,
    Customise,
    AwaitingPower,
    InFlight,
    EndScreen,
    Reloading
}
