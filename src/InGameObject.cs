/*
 * Serializable description of a currency pickup: its currency, amount, position and scale, plus
 * slots for its prefab and spawned object.
 */
using System;
using UnityEngine;

[Serializable]
public class InGameObject
{
	public GameObject prefab;

	public GameObject spawnedObject;

	public GameCurrency currency;

	public int amount;

	public Vector2 pos;

	public float scale;

	public bool isRendered;

	public bool isSpecial;

	public InGameObject()
	{
	}

	public InGameObject(GameCurrency _currency, Vector2 _pos, int _amount)
	{
		currency = _currency;
		amount = _amount;
		pos = _pos;
		// Pickups at y 40 or above get scale 2 and lower ones 1.25, so y 39.9 gives 1.25.
		// isSpecial marks SC pickups worth more than 1.
		scale = ((!(_pos.y < 40f)) ? 2f : 1.25f);
		isSpecial = (currency == GameCurrency.SC && amount > 1);
	}

	public InGameObject(GameCurrency _currency, Vector2 _pos)
	{
		currency = _currency;
		// Integer Random.Range excludes its maximum, so SC gets 2 to 5 and other currencies 1 to
		// 4. An SC pickup built here is therefore always special.
		amount = ((_currency != GameCurrency.SC) ? UnityEngine.Random.Range(1, 5) : UnityEngine.Random.Range(2, 6));
		pos = _pos;
		scale = ((!(_pos.y < 40f)) ? 2f : 1.25f);
		isSpecial = (currency == GameCurrency.SC && amount > 1);
	}

	/// <summary>
	/// Copies the data fields only, leaving prefab, spawnedObject and isRendered at their defaults.
	/// </summary>
	public InGameObject DeepCopy()
	{
		return new InGameObject
		{
			currency = currency,
			amount = amount,
			pos = pos,
			scale = scale,
			isSpecial = isSpecial
		};
	}
}
