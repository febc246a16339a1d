/*
 * Caches the main camera transform and this object's starting world position on Start; Update does
 * nothing.
 */
using UnityEngine;

public class FloorPhysics : MonoBehaviour {
	private Transform cameraTransform;
	private Transform _transform;

	private Vector3 pos;

	// Use this for initialization
	void Start () {
		cameraTransform = Camera.main.transform;
		_transform = transform;

		pos = _transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
