/*
 * Splash screen that fades the logo in over the first second, holds it, fades it out between two
 * and three seconds, and loads the LD_SPLASH scene at four seconds. The alpha is set to 0 first so
 * the logo never shows at full opacity before the fade starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GalreNixSplash : MonoBehaviour {

	public Image logo;
	// Use this for initialization
	void Start ()
	{
		ChangeAlpha(0f);
		LD.ValueTo(ChangeAlpha,iTween.Hash("time",1,"from",0,"to",1,"onupdate","ChangeAlpha"));
		LD.ValueTo(ChangeAlpha,iTween.Hash("delay",2,"time",1,"from",1,"to",0,"onupdate","ChangeAlpha"));
		StartCoroutine(ChangeScene());
	}
	IEnumerator ChangeScene ()
	{
		yield return new WaitForSeconds(4);
		SceneManager.LoadScene("LD_SPLASH", LoadSceneMode.Single);
	}
	void ChangeAlpha(float _alpha)
	{
		logo.color = new Color(1, 1, 1, _alpha);
	}
	// Update is called once per frame
	void Update () {
		
	}
}
