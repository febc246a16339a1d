/*
 * Rocks its transform about the z axis between minus and plus an angle, around a fixed offset. The
 * loop restarts whenever the component wakes, starts or is re-enabled.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;

public class Wobble : MonoBehaviour {

public float startAngle = 5f;
public float timeMultiplier = 1f;
public bool reverse;
public float angleOffset;

Coroutine wobbleRoutine;
Transform _transform;

void Start () {
	StartRoutine();
}

void Awake () {
	StartRoutine();
}

void OnEnable () {
	StartRoutine();
}

void StartRoutine () {
	_transform = transform;
	// Awake, OnEnable and Start all land here, and stopping the previous routine keeps only one
	// loop alive.
	if (wobbleRoutine != null) StopCoroutine(wobbleRoutine);
	wobbleRoutine = StartCoroutine(WobbleSequence());
}



void ChangeRotation (float _rot) {
	// Only z is written, so any x or y rotation is reset to zero.
	_transform.localEulerAngles = new Vector3(0f, 0f, this.angleOffset + _rot);
}

IEnumerator WobbleSequence () {
	// Each half swing lasts 0.25 s times timeMultiplier. With startAngle 5 and multiplier 2, the
	// angle goes from -5 to 5 in 0.5 s and back in 0.5 s, a 1 s cycle.
	float time = 0.25f * timeMultiplier;
	float angle = startAngle;

	// reverse negates the angle, so the first swing runs from plus to minus instead.
	if (reverse) {
		angle = -angle;
	}

	while (true) {
		LD.ValueTo(ChangeRotation, iTween.Hash(
			"time", time,
			"from", -angle,
			"to", angle,
			"onupdate", "ChangeRotation",
			"easetype", iTween.EaseType.easeInOutQuad
		));

		// Waiting the same time passed in the hash chains each half swing onto the end of the one
		// before.
		yield return new WaitForSeconds(time);

		LD.ValueTo(ChangeRotation, iTween.Hash(
			"time", time,
			"from", angle,
			"to", -angle,
			"onupdate", "ChangeRotation",
			"easetype", iTween.EaseType.easeInOutQuad
		));

		yield return new WaitForSeconds(time);

	}
}
}
