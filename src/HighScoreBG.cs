/*
 * Fades the sprite in over 1 s, holds it, fades it out over 1 s, then destroys the object. It uses
 * unscaled time, so it still runs while game time is slowed or paused.
 */
using System.Collections;
using UnityEngine;

public class HighScoreBG : MonoBehaviour
{
	private SpriteRenderer _sprite;

	private Color _color;

	private void Start()
	{
		_sprite = GetComponent<SpriteRenderer>();
		_color = _sprite.color;
		StartCoroutine(Sequence());
	}

	private IEnumerator Sequence()
	{
		ChangeAlpha(0f);
		LD.ValueTo(delegate(float _a)
		{
			ChangeAlpha(_a);
		}, iTween.Hash("ignoretimescale", true, "time", 1, "from", 0, "to", 1, "onupdate", "ChangeAlpha"));
		// The 2 s wait covers the 1 s fade-in plus about 1 s fully opaque.
		yield return new WaitForSecondsRealtime(2f);
		LD.ValueTo(delegate(float _a)
		{
			ChangeAlpha(_a);
		}, iTween.Hash("ignoretimescale", true, "time", 1, "from", 1, "to", 0, "onupdate", "ChangeAlpha"));
		yield return new WaitForSecondsRealtime(1f);
		Object.Destroy(base.gameObject);
	}

	private void ChangeAlpha(float _a)
	{
		_color.a = _a;
		_sprite.color = _color;
	}
}
