/*
 * Serializable holder of three float multipliers, each defaulting to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class GrindableStats
{
	public float power = 1f;

	public float bounce = 1f;

	public float shotHeight = 1f;
}
