public enum GameState
{
    Idle,
    Customise,
    AwaitingPower,
    Aiming,
    InFlight,
    EndScreen,
    Reloading
}
