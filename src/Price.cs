/*
 * Pairs a currency with an amount; the parameterless constructor gives 0 SC.
 */
using UnityEngine;
public class Price
{
    public GameCurrency currency;
    public int amount;
    public Price(GameCurrency _currency, int _amount)
    {
        currency = _currency;
        amount = _amount;
    }
    public Price()
    {
        currency = GameCurrency.SC;
        amount = 0;
    }
    
}
