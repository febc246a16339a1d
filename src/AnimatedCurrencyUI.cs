/*
 * A reusable currency image. Start and Init pick a random sprite from the list for myCurrency, and
 * SetPos places the image by anchoredPosition. Sleep parks it at (-1000, -1000) instead of
 * destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedCurrencyUI : MonoBehaviour
{
	public GameCurrency myCurrency = GameCurrency.SC;
	public GameCurrency selectedCurrency = GameCurrency.SC;
	public List<Sprite> hcSprites;
	public List<Sprite> scSprites;
	public SVGImage coinImage;
	public bool pooled;

	RectTransform myRect;
	List<Sprite> sprites;
	int frameNumber;
	Coroutine animationRoutine;

	void Start()
	{
		myRect = GetComponent<RectTransform>();
		if ( myCurrency == GameCurrency.HC )
		{
			sprites = hcSprites;
		}
		else 
		{
			sprites = scSprites;
		}
		coinImage.sprite = sprites[Random.Range(0, sprites.Count)];
	}

	public void SetPos(Vector2 _pos)
	{
		// Fetched here when Start has not yet run.
		if ( myRect == null )
		{
			myRect = GetComponent<RectTransform>();
		}
		myRect.anchoredPosition = _pos;
	}

	/// <summary>
	/// Repeats Start's choice so a reused instance can change currency: set myCurrency first, then
	/// call Init.
	/// </summary>
	public void Init()
	{
		if ( myCurrency == GameCurrency.HC )
		{
			sprites = hcSprites;
		}
		else 
		{
			sprites = scSprites;
		}
		coinImage.sprite = sprites[Random.Range(0, sprites.Count)];
	}

	/// <summary>
	/// The delay runs as a coroutine, so the object must be active.
	/// </summary>
	public void Sleep(float delay)
	{
		StartCoroutine(SleepAfterDelay(delay));
	}

	public void Sleep()
	{
		if ( animationRoutine != null )
		{
			StopCoroutine(animationRoutine);
		}
		SetPos(new Vector2(-1000, -1000));
	}

	IEnumerator SleepAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		Sleep();
	}

	IEnumerator AnimationSequence()
	{
		while ( true )
		{
			yield return new WaitForEndOfFrame();
		}
	}
}
