/*
 * Holds a static instance that plays a random haptic impact through NiceVibrations, after
 * preparing iOS haptics on iPhone builds.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;

public class Vibe : MonoBehaviour {
	public static Vibe instance;

	bool isInit;

	void Start () {
		// instance is assigned only here, in Start, so it is not set by this class before Start
		// runs.
		instance = this;
InitVibaration();
	}

	public void InitVibaration () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			MMVibrationManager.iOSInitializeHaptics();
		}
	}

  public void Vibrate () {
    Haptic();
  }


  public void Haptic () {

    // The integer Range excludes its upper bound, so it returns 1, 2 or 3. That gives a medium
    // impact two times in three and a heavy one one time in three.
    switch(UnityEngine.Random.Range(1, 4))

        {
          case 1: //Medium
            MMVibrationManager.Haptic(HapticTypes.MediumImpact, false); 
                    break;
          case 2: //Medium
            MMVibrationManager.Haptic(HapticTypes.MediumImpact, false);; 
                    break;
          case 3: //Heavy
            MMVibrationManager.Haptic(HapticTypes.HeavyImpact, false); 
                    break;
          default: //Defaults to Medium
            MMVibrationManager.Haptic(HapticTypes.MediumImpact, false); 
                    break;
        }

  } 

}
