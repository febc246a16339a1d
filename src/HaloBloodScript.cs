/*
 * Tints blood overlay images by the player's health. SetBloodColors takes the active character's
 * two blood colours and sets every layer to them at zero alpha. FixedUpdate calls ChangeHealth
 * whenever GameVars.health differs from the last value shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class HaloBloodScript : MonoBehaviour
{
	public static HaloBloodScript instance;

	public List<SVGImage> blood1List;

	public List<SVGImage> blood2List;

	public SVGImage fullScreenBlood;

	public List<RectTransform> transformList;

	private Color blood1Color;

	private Color blood2Color;

	private float displayedHealth = 1f;

	private void Start()
	{
		instance = this;
	}

	public void SetBloodColors()
	{
		blood1Color = GameVars.activeCharacterData.blood1;
		blood2Color = GameVars.activeCharacterData.blood2;
		for (int i = 0; i < blood1List.Count; i++)
		{
			blood1List[i].color = new Color(blood1Color.r, blood1Color.g, blood1Color.b, 0f);
		}
		for (int j = 0; j < blood2List.Count; j++)
		{
			blood2List[j].color = new Color(blood2Color.r, blood2Color.g, blood2Color.b, 0f);
		}
	}

	private void ChangeHealth()
	{
		// Layer alpha is 0.75 × damage: health 0.4 gives damage 0.6 and alpha 0.45. The
		// full-screen layer uses blood1Color and stays clear until health falls below 0; health
		// -0.5 gives it alpha 0.25.
		float damage = 1f - GameVars.health;
		float bloodAlpha = 0.75f * damage;
		float fullScreenAlpha = Mathf.Clamp(0.5f * damage - 0.5f, 0f, 1f);
		Color blood1Tint = blood1Color;
		Color blood2Tint = blood2Color;
		Color fullScreenTint = blood1Color;
		blood1Tint.a = bloodAlpha;
		blood2Tint.a = bloodAlpha;
		fullScreenTint.a = fullScreenAlpha;
		for (int i = 0; i < blood1List.Count; i++)
		{
			blood1List[i].color = blood1Tint;
		}
		for (int j = 0; j < blood2List.Count; j++)
		{
			blood2List[j].color = blood2Tint;
		}
		for (int k = 0; k < transformList.Count; k++)
		{
			transformList[k].localScale = Vector2.one;
		}
		fullScreenBlood.color = fullScreenTint;
	}

	/// <summary>
	/// displayedHealth starts at 1, so nothing is drawn until health first moves away from 1.
	/// SetBloodColors should run before that; otherwise the tints start from default zero colours.
	/// </summary>
	private void FixedUpdate()
	{
		if (displayedHealth != GameVars.health)
		{
			ChangeHealth();
			displayedHealth = GameVars.health;
		}
	}
}
