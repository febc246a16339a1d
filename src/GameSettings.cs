/*
 * Holds inspector-tuned gameplay and advert settings in one persistent singleton. It copies the
 * advert flag and height into SafeArea's static fields on Start and whenever inspector values
 * change.
 */
using System.Collections.Generic;
using UnityEngine;
using Crystal;

public class GameSettings : MonoBehaviour {


	public static GameSettings instance;


	public int powerBonusPerBat = 5;

	public List<int> powerSequence;
	public int afterPowerSequence = 0;

	public List<int> keySequence;
	public int afterKeySequence = 0;

	public List<int> powerCostSequence;
	public int afterPowerCostSequence = 0;	

	public List<int> jumpCostSequence;
	public int afterJumpCostSequence = 0;	

	public List<int> multiplierCostSequence;
	public int afterMultiplierCostSequence = 0;	

	public List<int> offlineCostSequence;
	public int afterOfflineCostSequence = 0;	

	public float coinMultiplierPerLevel = 0.1f;

	[Header("This is the shot distance multiplied by this num")]	
	public float normalShotHeight = 0.5f;
	public float perfectShotHeight = 0.75f;	

	public bool animationBasedFlight = true;

	public List<int> jumpLevels;
	public List<int> batLevels;

	public int game1Cost = 50;
	public int game2Cost = 250;

	public float advertHeight = 100;

	public float multiJumpPowerDecrease = 0.75f;

	public bool showAdvert;
	public bool directionJumps;
	public bool multiJumps;

	public float maxAngularVelocity = 1500;
	public float angularVelocityPower = 200;

	public List<string> batNames;

	public int diamondRunCount = 10;

	public float earningsMultiplier = 0.3f;

	public bool quickUnlock = true;

	public List<Vector3> audiencePositions;
	public List<float> floorLayerZPositions;

	[Header("Spin")]
	public int powerAddedBySpin = 30;
	[Range(0.0f, 1.0f)]
	public float spinPowerMultiplier = 0.75f;

	void Start ()
	{
		// The first instance claims the static slot and survives scene loads. Any later copy
		// destroys itself and returns before touching SafeArea.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
			return;
		}

		UpdateAdvert();
	}

	public int levelToLockPower = 10;
	public int levelToLockPower2 = 20;






	/// <summary>
	/// Fires the banner on or off event and records the flag. SafeArea's copy changes only when
	/// UpdateAdvert runs, and this method does not call it.
	/// </summary>
	public void ShowBanner(bool _cond)
	{
		EventManager.TriggerEvent(_cond ? "BannerAddOn" : "BannerAddOff");
		showAdvert = _cond;
	}
	
	void UpdateAdvert()
	{
		SafeArea.showAdvert = showAdvert;
		SafeArea.advertHeight = advertHeight;
        SafeArea.forceUpdate = true;
	}

	/// <summary>
	/// Unity calls OnValidate in the editor when an inspector value changes, so edits to showAdvert
	/// or advertHeight reach SafeArea straight away.
	/// </summary>
	void OnValidate()
    {      
		UpdateAdvert();
    }

	public float quickSmashTime = 0.5f;
		 
}
