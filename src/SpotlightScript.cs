/*
 * Moves a UI spotlight around a flattened loop: it advances 2.5 degrees per physics step, which is
 * 144 steps per lap. Each step takes LD.GetPower's vector for that angle at 230, keeps a fifth of
 * its y and lifts it by 55.
 */
using UnityEngine;

public class SpotlightScript : MonoBehaviour {

	public float angle = 0f;

	private RectTransform rect;

	private void Start () {
		rect = GetComponent<RectTransform> ();
	}

	private void FixedUpdate () {
		angle += 2.5f;
		if (angle > 360) {
			angle -= 360;
		}

		Vector2 newPos = LD.GetPower (angle, 230);
		newPos.y *= 0.2f;
		rect.anchoredPosition = newPos + new Vector2 (0, 55);

	}

}
