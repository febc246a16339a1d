/*
 * Shows the won item's sprite and moves it 5 units up over one second while it blinks. It then
 * makes an LD.ScalePop call and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;

public class WinGrindable : MonoBehaviour {

	public string myID;

	SpriteRenderer sr;

	void Start () {
		sr = GetComponent<SpriteRenderer>();
		sr.sprite = SpriteManager.instance.GetSprite(myID);

		Vector2 targetPosition = transform.position;
		Vector2 upPosition = (Vector2) transform.position + new Vector2(0f, 5f);
		
		iTween.MoveTo(gameObject, iTween.Hash(
			"time", 1,
			"x", upPosition.x,
			"y", upPosition.y,
			"easetype", iTween.EaseType.linear
		));

		StartCoroutine(AnimationSequence());
	}

	IEnumerator AnimationSequence () {
		
		// Twenty toggles 0.05 s apart span the one-second move, and the even count leaves the
		// renderer as it started.
		for (int i = 0; i < 20; i++) {
			yield return new WaitForSeconds(0.05f);
			sr.enabled = !sr.enabled;
		}

		// After the blinking, 0.25 s pass before the LD.ScalePop call and 0.1 s more before the
		// object is destroyed.
		yield return new WaitForSeconds(0.25f);

		LD.ScalePop(gameObject, 2f);

		yield return new WaitForSeconds(0.1f);

		Destroy(gameObject);
	}
}
