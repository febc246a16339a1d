/*
 * Each physics step sets the shadow's anchored position from LD.GetPower at angle -parentRot - 75
 * and distance 20, so a parent at 0 degrees gives -75.
 */
using UnityEngine;

public class GameGrindableShadow : MonoBehaviour {

	private RectTransform myTransform;

	public RectTransform myParent;

	// Use this for initialization
	void Start () {
		myTransform = GetComponent <RectTransform> ();
	}
	
	void FixedUpdate () {
		float parentRot = myParent.localEulerAngles.z;
		float dist = 20;

		Vector2 newPower = LD.GetPower (-parentRot - 90 + 15, dist);

		myTransform.anchoredPosition = newPower;

	}
}
