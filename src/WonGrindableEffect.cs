/*
 * Makes the object pulse in scale forever between 1.25 and 0.8 of unit size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;

public class WonGrindableEffect : MonoBehaviour {

	void Start () {
		StartCoroutine(ScaleEffect());
	}

	IEnumerator ScaleEffect () {
		// Duration and start delay are drawn once per object, so copies started together drift out
		// of step. With time 0.4, a full grow-and-shrink cycle takes 0.8 s.
		float time = UnityEngine.Random.Range(0.3f, 0.6f);

		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));

		while (true) {
			iTween.ScaleTo(gameObject, iTween.Hash(
				"time", time,
				"scale", Vector3.one * 1.25f,
				"easetype", iTween.EaseType.easeInOutQuad
			));

			yield return new WaitForSeconds(time);

			iTween.ScaleTo(gameObject, iTween.Hash(
				"time", time,
				"scale", Vector3.one * 0.8f,
				"easetype", iTween.EaseType.easeInOutQuad
			));

			yield return new WaitForSeconds(time);
		} 

	}
}
