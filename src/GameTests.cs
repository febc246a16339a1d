/*
 * Holds test and debug switches in a persistent MonoBehaviour that other code reads through the
 * static instance, as GamePrizeObject does with testGrabberPrizes. On Awake it can start one
 * scripted scenario, chosen by runTestScript, which waits and then drives managers such as
 * GameManager, InventoryManager and UIManager. QuickStart and ResetTestVars return the switches to
 * a known baseline.
 */
using UnityEngine;
using System.Collections;

public class GameTests : MonoBehaviour {

	public static GameTests instance;

	/// <summary>
	/// This flag is static, so it survives scene reloads. Once a scripted test has run, Awake on a
	/// later instance does not start it again.
	/// </summary>
	public static bool testHasRan;
	public SaveFile activeSaveFile;

	public bool quickStart;
	public bool quickRun;
	public bool noFTUE;
	public int ftueStep;

	public bool fastAnimations;
	public bool allowDebug;
	public bool testArchs;
	public int fixedDistance = 0;

	public bool everythingUnlocked;
	public bool useFixedShotValue;
	public bool autoPlayGrabber = false;
	public float testShotValue;
	public bool useShotRangeValue;
	public float testShotValueRangeMin;
	public float testShotValueRangeMax = 1.2f;

	public bool autoShot;
	public bool autoPlay;
	public bool autoContinue;
	public bool alwaysHighScore;
	public bool easySecretTargets;

	public int batLevel;
	public int powerLevel;
	public int earningsLevel;
	public int bounceLevel;
	public int jumpLevel = 0;
	public int offlineLevel;
	public int keyLevel;

	public TestScript runTestScript = TestScript.None;

	public bool ignoreOfflineEarnings;
	public bool clearDataOnLoad;

	public int startHC = 0;
	public int startSC;
	public int startKeys = 0;
	public int startHits = 0;
	
	public int highScore = 0;
	public int lastGo = 0;

	public bool testScenery;

	public bool twoSetsAlmostComplete = false;

	public bool setAlmostComplete = false;
	public bool setComplete;
	public bool openSetCompleteScreen;


	public int offlineEarnings = 0;

	public bool printLevelUpgradeCosts;

	public bool testDistances = false;

	public bool testDistanceBar = false;


	public string testChunk = "";
	public int unlockedGrindablesOnStart;
	public string testGrindable = "";
	public string testData = "";
	public string testDataGrindables = "";
	public string unlockAllButOneGrindable = "";
	public int testFirstGrindble = -1;
	public bool testGrabberPrizes = false;
	public bool testInGamePickups;
	public bool isHCRun;
	public bool testDailyGift;

	/// <summary>
	/// Advances testFirstGrindble by one, so the first call after a reset turns -1 into 0.
	/// </summary>
	public void PlusOne()
	{
		testFirstGrindble ++;
	}

	/// <summary>
	/// Each new instance replaces the static reference; there is no duplicate check.
	/// </summary>
	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
		instance = this;
		
		if (runTestScript != TestScript.None)
		{
			if (!testHasRan) {
				StartCoroutine(DoTestScript());
			}
		}
	}

	/// <summary>
	/// Waits one second, marks the test as run, then starts the one scenario coroutine that matches
	/// runTestScript. An enum value with no branch starts nothing.
	/// </summary>
	IEnumerator DoTestScript()
	{
		yield return new WaitForSeconds(1);
		testHasRan = true;

		if (runTestScript == TestScript.OpenCharacterSelectScreen)
		{
			StartCoroutine(OpenCharacterSelectScreen());			
		}

		else if (runTestScript == TestScript.GoToRandomGrindable)
		{
			StartCoroutine(GoToRandomGrindable());
		}

		else if (runTestScript == TestScript.UnlockGrindable)
		{
			StartCoroutine(UnlockGrindable());
		}
		else if (runTestScript == TestScript.GrabberGame)
		{
			StartCoroutine(OpenGrabber());
		}
		else if (runTestScript == TestScript.UnlockMultipleCharacters)
        {
			StartCoroutine(UnlockMultipleCharacters());
        }
	}

	IEnumerator UnlockMultipleCharacters ()
	{
		yield return new WaitForSeconds(3);
		
		// Requests five grindable ids and unlocks them all in a single GameManager call.
		var rndCharacters = GrindablePages.GetGrindableIDsForPrizes(5);
		
		GameManager.instance.UnlockCharacters(rndCharacters);
	}

	IEnumerator OpenGrabber()
	{
		yield return new WaitForSeconds(1);
		GameManager.instance.MiniGameButton();
		autoPlayGrabber = true;
	}


	IEnumerator UnlockGrindable()
	{
		yield return new WaitForSeconds(1);

		// Branches on the active category's set stat. When its unlocked value is 3, the
		// set-completion path is played by hand; otherwise objectBean is unlocked through
		// GameManager.
		if (Series.GetSetStat(Series.GetCategory(GameVars.activeCharacterData.categoryID).id).unlocked == 3)
		{
			MusicManager.instance.Pause();
			
			// The transition runs in first. A second later, objectBean is unlocked and selected
			// and the CompletedSet prefab is created behind it, followed by the transition out.
			TransitionManager.instance.DoTransitionIn();

		    yield return new WaitForSeconds(1);

		    InventoryManager.instance.UnlockGrindable("objectBean");
		    InventoryManager.instance.SelectGrindable("objectBean");

		    GameObject resourceObj = Resources.Load<GameObject>("Prefabs/CompletedSet");
		    GameObject prize = Instantiate(resourceObj);

		    yield return new WaitForSeconds(0.2f);

		    TransitionManager.instance.DoTransitionOut();
		}
		else
        {
			GameManager.instance.UnlockCharacter("objectBean");
		}
	}

	IEnumerator GoToRandomGrindable()
	{
		yield return new WaitForSeconds(0.1f);

		// The target is the fixed id objectPoo; nothing here is chosen at random.
		TopSliderContainer.instance.GoToCharacter("objectPoo");
	}

	IEnumerator OpenCharacterSelectScreen()
	{	
		yield return new WaitForSeconds(0.1f);
        UIManager.instance.OpenGrindablesScreen();
		yield return new WaitForSeconds(1.5f);
	}


	/// <summary>
	/// ResetTestVars must run first because it clears quickStart, noFTUE and clearDataOnLoad.
	/// Setting them earlier would undo them.
	/// </summary>
	public void QuickStart()
	{
		ResetTestVars();
		quickStart = true;
		noFTUE = true;
		clearDataOnLoad = true;
	}

	/// <summary>
	/// Restores every switch to its declared default, such as testShotValueRangeMax to 1.2 and
	/// testFirstGrindble to -1. ftueStep, testGrindable and activeSaveFile are not reset and keep
	/// their values.
	/// </summary>
	public void ResetTestVars()
	{
		testDailyGift = false;
		testInGamePickups = false;
		quickRun = false;
		twoSetsAlmostComplete = false;
		startHits = 0;
		allowDebug = false;
		autoPlayGrabber = false;
		unlockedGrindablesOnStart = 0;
		testDistanceBar = false;
		jumpLevel = 0;
		highScore = 0;
		lastGo = 0;
		batLevel = 0;
		printLevelUpgradeCosts = false;
		openSetCompleteScreen = false;
		testArchs = false;
		noFTUE = false;
		fastAnimations = false;
		setAlmostComplete = false;
		setComplete = false;
		testChunk = "";

		autoPlay = false;
		alwaysHighScore = false;

		testScenery = false;

		offlineEarnings = 0;
		keyLevel = 0;
		startKeys = 0;

		easySecretTargets = false;

		quickStart = false;

		runTestScript = TestScript.None;
		ignoreOfflineEarnings = false;
		clearDataOnLoad = false;
		
		autoContinue = false;

		everythingUnlocked = false;

		testShotValue = 0;
		autoShot = false;
		earningsLevel = 0;
		powerLevel = 0;
		bounceLevel = 0;
		offlineLevel = 0;

		testShotValueRangeMin = 0;
		testShotValueRangeMax = 1.2f;

		useFixedShotValue = false;
		useShotRangeValue = false;

		startHC = 0;
		startSC = 0;

		fixedDistance = 0;
		testDistances = false;

		testGrabberPrizes = false;

		isHCRun = false;

	    unlockAllButOneGrindable = "";
		testDataGrindables = "";
		testData = "";
		testFirstGrindble = -1;
	}

	void Start()
	{

	}

    IEnumerator SwingAfterDelay()
    {
        yield return new WaitForSeconds(5.5f);
    }
}
