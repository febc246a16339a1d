/*
 * Scales a UI element by the main camera's distance: -z is clamped to 100..350 and mapped linearly
 * to a scale of 1.5..4, so a z of -225 gives 2.75.
 */
using UnityEngine;

public class ScaleWithCamera : MonoBehaviour {
	RectTransform _rect;
	private Transform _cameraTransform;
	// Use this for initialization
	void Start () {
		_rect = GetComponent<RectTransform>();
		_cameraTransform = Camera.main.transform;
	}
	
	void FixedUpdate () {
		float multiplier = (Mathf.Clamp(-_cameraTransform.localPosition.z,100, 350) - 100) / 250;
		float scale = 1.5f + 2.5f * multiplier;
		_rect.localScale = Vector2.one * scale;
	}
}
