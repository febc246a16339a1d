/*
 * Holds one mini-game prize as a type tag plus either a currency amount or a grindable id,
 * depending on the constructor used.
 */
using UnityEngine;

public class GamePrize{

	public PrizeType myType;
	public GameCurrency currency;
	public int currencyAmount;

	public string grindableID;

	/// <summary>
	/// Any currency other than HC is recorded as an SC prize.
	/// </summary>
	public GamePrize(GameCurrency _currency, int _amount)
	{
		if (_currency == GameCurrency.HC){
			myType = PrizeType.HC;
		} else {
			myType = PrizeType.SC;
		}
		currency = _currency;
		currencyAmount = _amount;


	}

	public GamePrize(string _id)
	{
		myType = PrizeType.Grindable;
		grindableID = _id;
	}

	public GamePrize()
	{
		myType = PrizeType.Dud;
	}
}
