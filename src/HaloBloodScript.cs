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
		float num = 1f - GameVars.health;
		Vector2 one = Vector2.one;
		float num2 = 0.75f * num;
		float a = Mathf.Clamp(0.5f * num - 0.5f, 0f, 1f);
		Color color = blood1Color;
		Color color2 = blood2Color;
		Color color3 = blood1Color;
		color.a = num2;
		color2.a = num2;
		color3.a = a;
		for (int i = 0; i < blood1List.Count; i++)
		{
			blood1List[i].color = color;
		}
		for (int j = 0; j < blood2List.Count; j++)
		{
			blood2List[j].color = color2;
		}
		for (int k = 0; k < transformList.Count; k++)
		{
			transformList[k].localScale = one;
		}
		fullScreenBlood.color = color3;
	}

	private void FixedUpdate()
	{
		if (displayedHealth != GameVars.health)
		{
			ChangeHealth();
			displayedHealth = GameVars.health;
		}
	}
}
