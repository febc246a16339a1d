/*
 * Plays a one-shot pop for a coin unless animateToCornerCoin is set, and in both cases picks a
 * random sprite from the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedCoin : MonoBehaviour
{
	public List<Sprite> sprites;
	public SVGImage coinImage;
	public bool animateToCornerCoin;
	Vector2 startPos;
	Transform _transform;
	int frameNumber;
	float height = 200f;
    float jumpTime = 0.2f;

	void Start()
	{
		_transform = transform;
		// Pop: the coin rises 160 to 240 units over 0.2 s while scaling from 0.5 to 1, then drops
		// back while shrinking to 0. It is destroyed at 0.4 s, when both phases end.
		if ( ! animateToCornerCoin )
		{
			_transform.SetAsFirstSibling();
			startPos = _transform.localPosition;

			height *= Random.Range(0.8f, 1.2f);

			LD.ValueTo(ChangeYPos, iTween.Hash("time", jumpTime, "from", startPos.y, "to", startPos.y + height, "onupdate", "ChangeYPos", "easetype", iTween.EaseType.easeOutQuad));
			LD.ValueTo(ChangeYPos, iTween.Hash("delay", jumpTime, "time", jumpTime, "from", startPos.y + height, "to", startPos.y, "onupdate", "ChangeYPos", "easetype", iTween.EaseType.easeInQuad));

			LD.ValueTo(ChangeScale, iTween.Hash("time", jumpTime, "from", 0.5f, "to", 1f, "onupdate", "ChangeScale", "easetype", iTween.EaseType.easeOutQuad));
			LD.ValueTo(ChangeScale, iTween.Hash("delay", jumpTime, "time", jumpTime, "from", 1f, "to", 0f, "onupdate", "ChangeScale", "easetype", iTween.EaseType.easeInQuad));
			// Starts at scale 0 before any update callback arrives.
			ChangeScale(0f);
			Destroy(gameObject, jumpTime * 2);
		}
		else 
		{
			// The last sibling is drawn above the other UI siblings.
			_transform.SetAsLastSibling();
		}
		coinImage.sprite = sprites[Random.Range(0, sprites.Count)];
	}

	IEnumerator AnimationSequence()
	{
		while ( true )
		{
			yield return new WaitForEndOfFrame();
		}
	}

	void ChangeYPos(float _y)
	{
		// X comes from startPos, so only Y moves.
		Vector2 pos = startPos;
		pos.y = _y;
		_transform.localPosition = pos;
	}

	void ChangeScale(float _scl)
	{
		Vector2 scl = Vector2.one * _scl;
		_transform.localScale = scl;
	}
}
