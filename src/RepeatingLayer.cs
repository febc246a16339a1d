/*
 * Serializable holder for a layer's transform, its left and right transforms, and its width.
 */
using UnityEngine;
[System.Serializable]
public class RepeatingLayer{

	public Transform _transform, _leftTransform, _rightTransform;
	public float myWidth;
	public RepeatingLayer(){}
	public RepeatingLayer(Transform _myTransform)
	{
		_transform = _myTransform;
	}
}
