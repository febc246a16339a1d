/*
 * Spins its transform about z by 10 degrees per frame, so the spin speed follows the frame rate
 * rather than time.
 */
using UnityEngine;

public class GrinderSprite : MonoBehaviour
{
	private Transform _transform;

	private Transform _parentTransform;

	private float rot;

	private void Start()
	{
		_transform = base.transform;
		_parentTransform = _transform.parent;
	}

	private void Update()
	{
		rot += 10f;
		_transform.localEulerAngles = new Vector3(0f, 0f, rot);
	}
}
