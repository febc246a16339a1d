/*
 * Animates a dripping paint splat. Init scales the splat and limits its three sprite masks to one
 * sorting layer. It then picks a random drip length and duration and tweens AnimateSplat from 0 to
 * 1, which stretches the middle piece and slides the bottom piece down. It also scales the top
 * piece and nudges it in a random direction.
 */
using UnityEngine;

public class Splatter : MonoBehaviour {

	public Transform topBit;
	public Transform midBit;
	public Transform bottomBit;
	public Transform container;
	private SpriteMask topBitMask;
	private SpriteMask midBitMask;
	private SpriteMask bottomBitMask;
	private float myLength = 3f;
	private float myTime = 1f;

	public void Init (int _num, float _scale) {

		container.localScale = Vector3.one * _scale;
			
		topBitMask = topBit.GetComponent<SpriteMask>();
		midBitMask = midBit.GetComponent<SpriteMask>();
		bottomBitMask = bottomBit.GetComponent<SpriteMask>();

		SetMaskLayer (topBitMask, _num);
		SetMaskLayer (midBitMask, _num);
		SetMaskLayer (bottomBitMask, _num);

		myLength = Random.Range (3f, 12f);
		// The duration is 20–100% of the length: a length of 10 gives 2 to 10 seconds.
		myTime = myLength * Random.Range (0.2f, 1.0f);

		LD.ValueTo(AnimateSplat, iTween.Hash(
			"time", myTime,
			"from", 0,
			"to", 1,
			"onupdate", "AnimateSplat",
			"easetype", iTween.EaseType.easeInOutQuad
		));

		// Both bounds are 3, so the top piece is always scaled to 3.
		topBit.localScale = (Vector2.one * Random.Range (3, 3));

		var angle = Random.Range (0f, 360f);
		var power = Random.Range (0f, 1f);
		// Moves the top piece by up to one unit in a random direction.
		Vector3 newPos = topBit.localPosition + (Vector3)LD.GetPower (angle, power);
		topBit.localPosition = newPos;

	}

	private float midSize = 1f;

	private void SetMaskLayer (SpriteMask _mask, int _num) {
		_mask.isCustomRangeActive = true;
		// _num 1 uses the Splats layer, and any other value uses SplatsBack. The mask affects
		// sprites on that layer with sorting order 0 to 1.
		string layer = (_num == 1) ? "Splats" : "SplatsBack";
		_mask.backSortingLayerID = SortingLayer.NameToID (layer);
		_mask.backSortingOrder = 0;
		_mask.frontSortingLayerID = SortingLayer.NameToID (layer);
		_mask.frontSortingOrder = 1;
	}

	public void AnimateSplat (float _t) {

		// With a length of 6 at t=0.5, the middle is scaled to 3 tall and centred at -1.5, and the
		// bottom piece sits at -3.
		float thisMiddle = myLength * _t;

		midBit.localScale = new Vector3 (1, thisMiddle, 1);
		midBit.localPosition = new Vector3 (0, -thisMiddle * 0.5f, 0);
		bottomBit.localPosition = new Vector3 (0, -(thisMiddle), 0);
		
	}

}
