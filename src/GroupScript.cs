/*
 * Draws an editor gizmo: a translucent green 20-unit cube sitting on the object's position, its
 * centre raised by half its size.
 */
using UnityEngine;

public class GroupScript : MonoBehaviour
{
	private float groupSize = 20f;

	private void Start()
	{
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f, 1f, 0f, 0.1f);
		Gizmos.DrawCube(base.transform.position + new Vector3(0f, groupSize * 0.5f, 0f), new Vector3(groupSize, groupSize, groupSize));
	}
}
