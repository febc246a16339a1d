/*
 * Runs two endless loops on unscaled time, so the tutorial keeps moving when Time.timeScale is 0.
 * The prompt text blinks, showing for 0.35 seconds and hiding for 0.1. The hand, rotated to -270
 * degrees, slides from x=-180 to 280 in 0.5 seconds, pauses 0.25 seconds and starts again.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class SwipeTutorial : MonoBehaviour {

	public SVGImage handImage;
	public TextMeshProUGUI swipeText;

	private float minX = -180;
	private float maxX = 280;

	private RectTransform handRect;
	private float handY;

	private float handMoveTime = 0.5f;
	private float waitTime = 0.25f;

	private void Start () {
		handRect = handImage.GetComponent<RectTransform>();
		// The hand's y is captured once; MoveHand changes only x.
		handY = handRect.anchoredPosition.y;
		StartCoroutine(SwipeSequence());
		StartCoroutine(FlashText());
	}

	private void MoveHand (float _x) {
		handRect.anchoredPosition = new Vector2(_x, handY);
	}

	private IEnumerator FlashText () {
		while (true) {
			swipeText.enabled = true;
			yield return new WaitForSecondsRealtime(0.35f);
			swipeText.enabled = false;
			yield return new WaitForSecondsRealtime(0.1f);
		}
	}

	private IEnumerator SwipeSequence () {

		while (true) {

			// The rotation is reset on every loop.
			handRect.localEulerAngles = new Vector3 (0, 0, -270);

			// "from" is minX, so the hand jumps back to -180 at the start of each pass.
			LD.ValueTo(MoveHand, iTween.Hash(
				"ignoretimescale", true,
				"time", handMoveTime,
				"from", minX,
				"to", maxX,
				"onupdate", "MoveHand",
				"easetype", iTween.EaseType.easeInQuad
			));

			// The realtime wait matches the tween's length, so each swipe finishes before the
			// pause and the next one.
			yield return new WaitForSecondsRealtime(handMoveTime);
			yield return new WaitForSecondsRealtime(waitTime);

		}

	}

}
