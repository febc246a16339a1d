/*
 * Keeps a shadow on the ground plane under its parent, shrinking it as the parent rises, and
 * destroys the shadow once the parent is gone.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour {

	public Transform myParent;
	public float maxScale = 1.75f;

	private Transform _transform;
	private float maxHeight = 8f;
	private float scale;

	private void Start()
	{
		_transform = transform;
	}

    private void FixedUpdate()
    {
        if (myParent == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 newPos = myParent.localPosition;

		// At a parent height of 0 the scale is 1.75, and at 4 it is (1 - 0.5) * 1.75 = 0.875; from
		// about 7.54 up it stays at 0.1.
		scale = Mathf.Clamp((1f - newPos.y / maxHeight) * maxScale, 0.1f, maxScale);

		newPos.y = 0;
		_transform.localPosition = newPos;
		_transform.localScale = Vector2.one * scale;
	}
}
