/*
 * Start caches each grinder's Rigidbody2D in the same order as grinders. Update then holds every
 * body's angular velocity at -100 degrees per second, which is clockwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrinderScript : MonoBehaviour
{
	public List<Transform> grinders;

	public List<Rigidbody2D> grindersRBs;

	private float rot;

	private void Start()
	{
		grindersRBs = new List<Rigidbody2D>();
		for (int i = 0; i < grinders.Count; i++)
		{
			grindersRBs.Add(grinders[i].GetComponent<Rigidbody2D>());
		}
	}

	private void Update()
	{
		rot += 500f * Time.deltaTime;
		for (int i = 0; i < grinders.Count; i++)
		{
			grindersRBs[i].angularVelocity = -100f;
		}
	}
}
