/// <summary>
/// Currencies and progress counts; CurrencyObject pickups use SC for coins, HC for gems.
/// </summary>
public enum GameCurrency
{
    SC,
    HC,
    XP,
    Rank
}
