/*
 * Keeps shared game state in static fields that any script can read or write, so the values
 * outlive scene loads until the app restarts. Only oldUser is stored beyond that, through
 * PlayerPrefs. Several fields pass state between screens; for example, GameModal sets gamePrompt
 * to 2 when it opens and to 5 when it is dismissed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Crystal;

public static class GameVars
{
	public static GrindStat activeTab = GrindStat.Power;
	public static GrindStat affordableUpgrade = GrindStat.Power;
	public static bool canAffordUpgrade;

	public static float aimingAngle;
	public static float aimingAnglePercent;
	public static float aimingAngleDifference;
	public static float aimingPower;
	public static float preAimingPower;
	public static float distance;

	/// <summary>
	/// Reads false when the key has never been written. The setter writes 1 or 0 and never deletes
	/// the key. Unity writes PlayerPrefs to disk on quit or on PlayerPrefs.Save, which this
	/// property does not call.
	/// </summary>
	public static bool oldUser
	{
		get
		{
			string key = "2g2_oldUser";
			return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 1;
		}
		set
		{
			string key = "2g2_oldUser";
			if (value)
			{
				PlayerPrefs.SetInt(key, 1);
			}
			else
			{
				PlayerPrefs.SetInt(key, 0);
			}
		}
	}

	public static bool newBatUnlocked = false;

	/// <summary>
	/// Has no initializer, so it is null until assigned. GameModal.Init,
	/// GamePrizeObject.MakeGrindable and GameTests.UnlockGrindable read its categoryID, so it must
	/// be set before they run.
	/// </summary>
	public static CharacterData activeCharacterData;
	public static bool characterInFlightAnimation;
	public static bool gameActive = true;
	public static int runEarnings;
	public static int runsThisSession = 0;

	public static string activeCharacter = "objectBanana";

	public static ShotType activeShot;
	public static int currentSeries = 0;
	public static bool canCollectDestructionBonus = true;
	public static bool devicePortrait;

	public static TopButton activeSliderPage;
	public static TeeScript currentTee;
	public static GameObject activeCharacterObject;

	public static string scrollToCharacter;
	public static string unlockCharacter;
	public static string justUnlockedCharacter;

	public static float timeScale = 1;

	public static int interstitialCounter = 0;

	public static bool interstialShowing = false;
	public static bool videoAdShowing = false;
	public static bool videoAdJustShowed = false;
	public static bool doubledEarningsLastGo = false;

	public static Color blood1;

	public static bool isChip = false;

	public static int chestKeys;
	public static bool gotKeyInRun = false;

	public static bool canCollectEarnings = true;

	public static Transform objectParent;

	public static float cameraZoomPercent;

	public static GameObject setStandsObject;

	public static Vector2 screenTouchPoint;

	public static int noHighScoreCount = 0;
	public static int previousHighScore = 0;

	public static bool freePowerUpgrade = false;

	public static bool startedMusic;
	public static bool autoFF;
	public static int staightToGame = -1;
	public static int gamePrompt;
	public static int justWonAGame = -1;
	public static bool advertGame;

	public static float endSequenceTimeMultiplier = 1;

	/// <summary>
	/// setsUnlocked and lastGoTrail have no initializer, so they stay null until a list is assigned
	/// to them.
	/// </summary>
	public static List<string> setsUnlocked;

	public static int jumpCount = 1;
	public static float jumpPower = 1;

	public static bool hcRun = false;

    public static string wonGrindableInRun = "";

    public static bool perfectSmashing = false;

	public static bool stillGoingUp = true;
	public static float spinPower = 1;
	public static float spinSmashPower = 0;
	public static GrindStat freeUpgrade;
	public static bool canHaveFreeUpgrade;
	public static float health = 1;
	public static float playerZoom;
	public static float playerZoomTimeScale;

	public static bool megaScuff;

	public static UnityEngine.Color uiColor = new UnityEngine.Color(1, 1, 1, 1);

	public static bool showingFreeGiftTomorrow = false;
	public static bool showingChestGame;

	public static float cameraZoomRotation = -25;

	public static List<UnityEngine.Vector3> lastGoTrail;

	public static int goesSinceUnlockGrindable = 0;
	public static int bonusGems = 0;

	public static int noDoublerCollectCount = 0;

	public static int shotsWithCurrentBat = 0;

	public static float voicePitch = 1;
	public static float characterScale = 1;

    public static int showZoomFocusCount = 0;

    public static bool inCampaignModal = false;

	/// <summary>
	/// One statement declares five flags, and each starts false.
	/// </summary>
	public static bool bigGrindable = false,
	smallGrindable = false,
	pixel = false,
	intoSpace = false,
	backwards = false;
	
	public static int hcAtStartOfRun = 0;

	public static bool rewardedVideoAvailable = true;
}
