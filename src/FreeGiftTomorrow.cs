/*
 * Runs a timed gift popup. Start hides the button, the decline link, both images and the title,
 * sets the black backdrop alpha to 0, requests a 0 to 0.9 alpha range for ChangeBGAlpha over 0.5 s
 * after a 1 s delay, and starts Sequence. Sequence pauses the music and shows four tilted MegaText
 * banners 0.7 s apart from 1.1 s. It then reveals the title at 3.9 s, the gift at 4.9 s, the
 * button at 5.9 s and the decline link at 7.4 s. NoThanks and RemindMe both end in Close, which
 * resumes music, clears GameVars.showingFreeGiftTomorrow and destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System;

public class FreeGiftTomorrow : MonoBehaviour {
	
	public Image bg;
	public GameObject button;
	public GameObject noThanks;
	public SVGImage giftImage;
	public SVGImage starImage;
	public TextMeshProUGUI tomorrowTitle;
	public Image noThanksImage;

	private GameObject megaTextPrefab;

	// Use this for initialization
	void Start () {

		button.SetActive (false);
		noThanks.SetActive (false);

		giftImage.enabled = false;
		starImage.enabled = false;
		tomorrowTitle.enabled = false;

		megaTextPrefab = Resources.Load <GameObject> ("Prefabs/MegaText");

		ChangeBGAlpha (0f);
		LD.ValueTo (ChangeBGAlpha, iTween.Hash ("delay", 1, "time", 0.5f, "from", 0f, "to", 0.9f, "onupdate", "ChangeBGAlpha"));

		StartCoroutine (Sequence ());
	}

	/// <summary>
	/// The English phrase is the key passed to LanguageManager; each banner gets its own tilt and
	/// starts at (0, -550).
	/// </summary>
	private void MakeText (string _txt, float _rot) {
		GameObject go = Instantiate (megaTextPrefab);
		MegaText t = go.GetComponent <MegaText> ();
		t.transform.SetParent (transform);
		t.text.text = LanguageManager.instance.Get (_txt);
		t.rotation = _rot;
		t.SetPos (new Vector2 (0, -550f));
	}

	private IEnumerator Sequence () {
		
		MusicManager.instance.Pause ();

		AudioManager.instance.Play ("freeGift");

		yield return new WaitForSeconds (1f);

		yield return new WaitForSeconds (0.1f);

		MakeText ("Awesome!!", 20f);

		yield return new WaitForSeconds (0.7f);
		MakeText ("Mega!!", -20f);
		yield return new WaitForSeconds (0.7f);
		MakeText ("Super!!", 20f);
		yield return new WaitForSeconds (0.7f);

		MakeText ("FREE GIFT!!", 0f);

		yield return new WaitForSeconds (0.7f);

		tomorrowTitle.enabled = true;
		AudioManager.instance.RandomisePitch ("pop01");
		AudioManager.instance.Play ("pop01");

		yield return new WaitForSeconds (1f);

		AudioManager.instance.RandomisePitch ("pop01");
		AudioManager.instance.Play ("pop01");

		giftImage.enabled = true;
		starImage.enabled = true;

		LD.ScalePop (giftImage.gameObject);

		yield return new WaitForSeconds (1f);

		AudioManager.instance.RandomisePitch ("pop01");
		AudioManager.instance.Play ("pop01");

		button.SetActive (true);

		LD.ScalePop (button);

		yield return new WaitForSeconds (1.5f);

		noThanks.SetActive (true);
		noThanksImage.enabled = true;
	}

	/// <summary>
	/// Sets giftTime to 24 hours after the current local time, then closes.
	/// </summary>
	public void NoThanks () {
		SaveData.instance.myData.giftTime = System.DateTime.Now.AddHours(24);
		
		Close ();
	}

	/// <summary>
	/// Saves the data but leaves giftTime unchanged.
	/// </summary>
	public void RemindMe () {
		NotificationManager.instance.Notify ();

		SaveData.instance.Save ();

		Close ();
	}

	/// <summary>
	/// Only alpha varies; the backdrop stays black.
	/// </summary>
	private void ChangeBGAlpha (float _alpha) {
		bg.color = new Color (0f, 0f, 0f, _alpha);
	}

	private void Close () {
		MusicManager.instance.Play ();
		GameVars.showingFreeGiftTomorrow = false;
		Destroy (gameObject);
	}
}
