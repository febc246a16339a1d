/*
 * Keeps one SplashManager across scene loads: the first one persists, and any later one destroys
 * its own GameObject in Awake.
 */
using UnityEngine;

public class SplashManager : MonoBehaviour {
	
	public static SplashManager instance;
	public GameObject privateLogin;
	
	private void Awake () {

        Debug.LogWarning("MoMo SplashManager Awake");

        if (instance != null) {
			Destroy(gameObject);
		}
		else {
			instance = this;
			DontDestroyOnLoad(this);
		}
		
	}

}
