/*
 * Describes one gift as a GiftType tag plus either a currency amount or a grindable id.
 */
using UnityEngine;

public class Gift {

	public GiftType giftType;

	public GameCurrency currency;
	public int currencyAmount;

	public string grindableID;

	public bool isDaily;
		
	public Gift(GameCurrency _currency, int _currencyAmount)
	{
		giftType = GiftType.Currency;
		currency = _currency;
		currencyAmount = _currencyAmount;
	}

	public Gift(string _id)
	{
		giftType = GiftType.Grindable;
		grindableID = _id;
	}

	/// <summary>
	/// Works like the single-id constructor but also records isDaily, which the other constructors
	/// leave false.
	/// </summary>
	public Gift(string _id, bool _isDaily)
	{
		giftType = GiftType.Grindable;
		grindableID = _id;
		isDaily = _isDaily;
	}
}
