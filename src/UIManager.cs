/*
 * Drives the game's screen-space UI from one object that persists across scenes and is reached
 * through the static instance. Start builds the upgrade tabs, subscribes to game events and fills
 * two round-robin pools: flying currency icons and pickup stars. Most show and hide methods pass a
 * from/to pair to LD.ValueTo with a small Change... callback that writes one position, scale or
 * alpha. When something must be switched off after its fade, a coroutine with the same length runs
 * alongside. Tutorial prompts, the explode button, the top bar and the blackout layers each keep
 * their own coroutine handle or flag, so a newer call can stop or skip an older one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Singleton: the first copy to run Start becomes instance and any later copy destroys itself.
/// </summary>
public class UIManager : MonoBehaviour {

	/// <summary>
	/// Set once in Start. Other scripts call the public methods through this field.
	/// </summary>
	public static UIManager instance;

	public GameObject settingsScreenPrefab;
	public GameObject handPrefab;
	public GameObject grindablesScreenPrefab;
	public GameObject animatedCurrencyPrefab;
	public GameObject pickupStarPrefab;

	public Canvas myCanvas;
	public Canvas animatedCanvas;
	public Transform backTabsParent;
	public Transform frontTabsParent;
	public RectTransform bottomPanel;
	public RectTransform infoContainer;
	public RectTransform distanceBarContainer;
	public RectTransform buttonsContainer;
	public RectTransform topContainer;
    public RectTransform topPanel;
    public RectTransform topButtons;
    public RectTransform fastTimeButton;
	public RectTransform explodeButton;

	public Image blackout;
	public Image blackoutUnder;
	public Image tutorialBlackoutUnder;
	public Image whiteOut;
	public SVGImage logo;
	public GameObject ffIcon;
	public Text grindableName;
	/// <summary>
	/// Shared by the tap-to-jump and swipe-to-spin flash sequences. It holds whichever one started
	/// last, and both Hide methods stop that one.
	/// </summary>
	private Coroutine flashTextRoutine;
	/// <summary>
	/// Holds the pending disable after a hide, so a later ShowBottomPanel(true) can cancel it
	/// before the panel is switched off.
	/// </summary>
	private Coroutine hideBottomPanelRoutine;
	private float bottomHeightLandscape = 180;
	private float bottomHeightPortrait = 350;
	public Coroutine pulseExplodeButtonRoutine;
	/// <summary>
	/// Upgrade panel y when fully hidden. ChangePanelPos scales this toward 0 as the panel shows.
	/// </summary>
	private float hiddenUpgradePanelY = -400;
	/// <summary>
	/// Gameplay button panel y while the upgrade panel is hidden. It moves to 0 with the same
	/// percent.
	/// </summary>
	private float lowerGamePlayButtonPanelY = -250;

	public Image noTouch;

	public RectTransform gameplayButtonContainer;
	public RectTransform upgradePanelContainer;
	public GameObject customiseButton;
	public GameObject miniGameButton;
	private RectTransform canvasRect;

	public RectTransform customiseButtonTransform;
	public RectTransform miniGameButtonTransform;
	public RectTransform noAdsButton;
	public RectTransform settingsButton;
	private TopButtonScript customiseButtonScript;
	private TopButtonScript miniGameButtonScript;

	public Transform safeArea;
	private GameObject spinTutorial;

	public TutorialHand tutorialHandScript;

	public RectTransform hcIconTransform;
	public RectTransform scIconTransform;
    public RectTransform destructionTransform;

    public KeyStatus keyStatus;
	private Transform keyStatusTransform;

	public TextMeshProUGUI jumpText;
	public TextMeshProUGUI spinText;

	/// <summary>
	/// Explode button x positions. ChangeButtonPos compares against the hidden value to decide
	/// whether the detonator images draw.
	/// </summary>
	private float explodeButtonShowingX = 200;
	private float explodeButtonHiddenX = -200;
	public GameObject explodeText;

	/// <summary>
	/// Set the first time each tutorial prompt is dismissed, so each analytics step is logged once.
	/// </summary>
	private bool userJumped;
	private bool userSwiped;

    void Awake()
    {
		// The more-games button is optional. When assigned, it is visible only while the static
		// flag on Yodo1SdkManager is true.
		if (moreGameButton != null) {
			moreGameButton.SetActive (Yodo1SdkManager.IS_OPPO_CAOXIUXIAN);
		}
    }

	private bool showingTimeButtons;

	public Transform handContainer;

	public Ticker ticker;

	public RectTransform grindableUnlockedPos;
	public RectTransform grindableUnlockedMiddlePos;
	public TextMeshProUGUI newHighScoreText;

	public Image topPanelBack;
	public Image topPanelShadow;
	public SVGImage topPanelLine;

	public Transform hcTransform;
	public Transform scTransform;

	public SVGImage detonatorImage;
	public SVGImage detonatorHandleImage;


	/// <summary>
	/// Filled by MakeTab in Start. ShowTabs reads them by index, so entries 0..3 are Power, Jump,
	/// Multiplier and Offline in that order.
	/// </summary>
	private List<TabScript> frontTabs;
	private List<TabScript> backTabs;


	/// <summary>
	/// Waits 0.1 s after Start, then collapses the no-ads slot through NoAds.
	/// </summary>
	IEnumerator AdCheck() {
		yield return new WaitForSeconds (0.1f);
		NoAds ();
	}



    public GameObject moreGameButton;

	// Start is called before the first frame update
	void Start () {

		// The singleton check runs in Start, not Awake. Until the first Start, instance stays
		// null.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);

			frontTabs = new List<TabScript> ();
			backTabs = new List<TabScript> ();

			// The order of these calls sets the list indices that ShowTabs depends on. Calls with
			// true fill backTabs and calls with false fill frontTabs.
			MakeTab (GrindStat.Power, true);
			MakeTab (GrindStat.Jump, true);
			MakeTab (GrindStat.Multiplier, true);
			MakeTab (GrindStat.Offline, true);

			MakeTab (GrindStat.Power, false);
			MakeTab (GrindStat.Jump, false);
			MakeTab (GrindStat.Multiplier, false);
			MakeTab (GrindStat.Offline, false);

			EventManager.StartListening ("LevelChanged", LevelChanged);

			EventManager.StartListening ("FirstCollision", FirstCollision);

			EventManager.StartListening ("ChangeTab", ChangeTab);
			EventManager.StartListening ("OrientationChanged", OrientationChanged);
			// Fired right after subscribing, so every listener on "ChangeTab", including this
			// object, runs once at startup.
			EventManager.TriggerEvent ("ChangeTab");

			// Applies the current orientation layout now, because the event only fires on later
			// changes.
			OrientationChanged ();

			// The explode button starts off-screen with its detonator images disabled.
			ChangeButtonPos (explodeButtonHiddenX);

			customiseButtonScript = customiseButton.GetComponent<TopButtonScript> ();
			miniGameButtonScript = miniGameButton.GetComponent<TopButtonScript> ();

			// Overwrites the inspector value with the RectTransform of the customise button
			// object, so the script and transform always refer to the same button.
			customiseButtonTransform = customiseButton.GetComponent<RectTransform>();
			miniGameButtonTransform = miniGameButton.GetComponent<RectTransform> ();
			canvasRect = myCanvas.GetComponent<RectTransform> ();


			StartCoroutine (AdCheck ());

			// Unlock targets are cached in world space. ChangeUnlockPosMid and ChangeUnlockPos
			// lerp between world positions.
			grindableUnlockedMidPos = grindableUnlockedMiddlePos.position;
			grindableUnlockedEndPos = grindableUnlockedPos.position;


			keyStatusTransform = keyStatus.transform;

			animatedCoinPool = new List<AnimatedCurrencyUI> ();

			// 30 coins are created once and reused by GetCoin, so the currency animation never
			// instantiates at runtime.
			for (int i = 0; i < 30; i++) {
				GameObject newCoin = Instantiate (animatedCurrencyPrefab);
				newCoin.transform.SetParent (animatedCanvas.transform);
				AnimatedCurrencyUI coinScript = newCoin.GetComponent<AnimatedCurrencyUI> ();
				coinScript.Sleep ();
				animatedCoinPool.Add (coinScript);
			}

			pickupStarPool = new List<PickupStar> ();

			// 20 stars are created the same way. Each is initialised once, then put to sleep until
			// GetPickupStar hands it out.
			for (int i = 0; i < 20; i++) {
				GameObject newCoin = Instantiate (pickupStarPrefab);
				newCoin.transform.SetParent (animatedCanvas.transform);
				PickupStar pickupStarScript = newCoin.GetComponent<PickupStar> ();
				pickupStarScript.Init ();
				pickupStarScript.Sleep ();
				pickupStarPool.Add (pickupStarScript);
			}


		} else {
			// A duplicate returns here so it never runs the FTUE and tab logic below against the
			// surviving instance.
			Destroy (gameObject);
			return;
		}

		// Hides the whole main canvas until the player has their first character.
		if (!FTUE.HadFirstCharacter ()) {
			ShowUI (false);
		}


		ShowTabs ();
	}



	private List<AnimatedCurrencyUI> animatedCoinPool;
	private int animatedCoinNum = 0;
	/// <summary>
	/// Returns pool entries in strict rotation, whether or not the entry is still animating. With
	/// 30 coins, a second burst of 20 soon after a first burst of 20 takes entries 20..29 and then
	/// 0..9. Entries 0..9 were handed to the first burst.
	/// </summary>
	private AnimatedCurrencyUI GetCoin() {
		AnimatedCurrencyUI _coin = animatedCoinPool [animatedCoinNum];
		animatedCoinNum++;
		if (animatedCoinNum == animatedCoinPool.Count) {
			animatedCoinNum = 0;
		}
		return _coin;
	}

	private List<PickupStar> pickupStarPool;
	private int pickupStarNum = 0;
	/// <summary>
	/// Same rotation as GetCoin over the 20-star pool. A call never returns null once Start has
	/// filled the pool.
	/// </summary>
	private PickupStar GetPickupStar() {
		PickupStar _star = pickupStarPool [pickupStarNum];
		pickupStarNum++;
		if (pickupStarNum == pickupStarPool.Count) {
			pickupStarNum = 0;
		}
		return _star;
	}


	/// <summary>
	/// Stores the colour globally and then broadcasts "UpdateUIColor", so listeners read the new
	/// value from GameVars.
	/// </summary>
	public void SetUIColor(Color _color) {
		GameVars.uiColor = _color;

		EventManager.TriggerEvent ("UpdateUIColor");
	}

	/// <summary>
	/// Creates the swipe tutorial only if none exists. It is parented to the safe area with all
	/// four edges set to 0 through the SetLeft/SetRight/SetTop/SetBottom helpers.
	/// </summary>
	public void ShowSpinTutorial() {
		if (spinTutorial == null) {
			spinTutorial = Instantiate (Resources.Load<GameObject> ("Prefabs/SwipeTutorial"));
			spinTutorial.transform.SetParent (safeArea);
			spinTutorial.transform.localScale = Vector2.one;
			spinTutorial.transform.localPosition = Vector2.zero;

			RectTransform spinRect = spinTutorial.GetComponent<RectTransform> ();
			spinRect.SetLeft (0);
			spinRect.SetRight (0);
			spinRect.SetTop (0);
			spinRect.SetBottom (0);

		}
	}

	/// <summary>
	/// Shows a message with a random tilt of ±5, ±10, ±15 or ±20 degrees, never 0, then starts the
	/// blink sequence.
	/// </summary>
	public void FocusText(string _txt) {
		newHighScoreText.enabled = true;

		List<float> _rots = new List<float> ();
		_rots.Add (5);
		_rots.Add (10);
		_rots.Add (15);
		_rots.Add (20);
		_rots.Add (-5);
		_rots.Add (-10);
		_rots.Add (-15);
		_rots.Add (-20);

		newHighScoreText.text = _txt;

		newHighScoreText.transform.localEulerAngles = new Vector3 (0, 0, _rots[Random.Range(0, _rots.Count)]);

		LD.ScalePop (newHighScoreText.gameObject);

		StartCoroutine(NewHighScoreSequence());
	}

	/// <summary>
	/// Toggles visibility 17 times at 0.1 s of real time each, about 1.7 s, so it keeps running
	/// when time scale is 0. It ends hidden either way.
	/// </summary>
	IEnumerator NewHighScoreSequence() {
		int _iterations = 8 * 2 + 1;
		for (int i = 0; i < _iterations; i++) {
			newHighScoreText.enabled = !newHighScoreText.enabled;
			yield return new WaitForSecondsRealtime (0.1f);
		}
		newHighScoreText.enabled = false;
	}

	/// <summary>
	/// Logs tutorial step 4 only on the first call. Destroying a null spinTutorial is allowed, so
	/// calling this twice is harmless.
	/// </summary>
	public void HideSpinTutorial() {
		if (!userSwiped) {
			AnalyticsManager.instance.LogTutorialStepComplete (4, "User Swiped");
		}

		userSwiped = true;
		Destroy (spinTutorial);
		spinTutorial = null;
	}

	private RectTransform grindableUnlockedObject;
	/// <summary>
	/// Clears the reference even when the object was already destroyed, so
	/// ShowUnlockedInGameGrindable can run again.
	/// </summary>
	public void RemoveUnlockedGrindable() {
		if (grindableUnlockedObject != null) {
			Destroy (grindableUnlockedObject.gameObject);
		}
		grindableUnlockedObject = null;
	}

	private Vector2 grindableUnlockedStartPos;
	private Vector2 grindableUnlockedMidPos;
	private Vector2 grindableUnlockedEndPos;

	/// <summary>
	/// Only one unlock popup can exist at a time. Later calls return early until
	/// RemoveUnlockedGrindable clears the field.
	/// </summary>
	public void ShowUnlockedInGameGrindable(Vector2 _pos) {
		if (grindableUnlockedObject != null) {
			return;
		}

		AudioManager.instance.Play ("cheer");

		Vector2 _viewportPosition=Camera.main.WorldToViewportPoint(_pos);
		// Converts the world point to an offset from the canvas centre in canvas units. With a
		// 1080x1920 canvas, viewport (0.5, 0.5) gives (0, 0) and viewport (1, 1) gives (540, 960).
		Vector2 _spawnPos = new Vector2(((_viewportPosition.x*canvasRect.sizeDelta.x)-(canvasRect.sizeDelta.x*0.5f)), ((_viewportPosition.y*canvasRect.sizeDelta.y)-(canvasRect.sizeDelta.y*0.5f)));

		GameObject newObject = Instantiate (Resources.Load<GameObject> ("Prefabs/GrindableUnlocked"));
		newObject.transform.SetParent (canvasRect);
		newObject.transform.localScale = Vector2.zero;

		grindableUnlockedObject = newObject.GetComponent<RectTransform> ();
		grindableUnlockedObject.anchoredPosition = _spawnPos;

		// The start point is read back in world space after the anchored position is set, so all
		// three lerp endpoints use the same space.
		grindableUnlockedStartPos = grindableUnlockedObject.position;
		StartCoroutine (ShowGrindableUnlockSequence (_pos));
	}

	/// <summary>
	/// Plays the unlock popup in stages. After 0.1 s it grows from 0.2 to full scale over 0.35 s
	/// while moving from the spawn point to the middle marker. It holds for 1 s, then moves to the
	/// end marker while shrinking to 0.5. It gets a Wobble component once that last move's time has
	/// passed.
	/// </summary>
	IEnumerator ShowGrindableUnlockSequence(Vector2 _pos) {
		yield return new WaitForSeconds (0.1f);


		float _sequenceTime = 0.35f;

		grindableUnlockedObject.localScale = Vector2.one * 0.2f;
		iTween.ScaleTo(grindableUnlockedObject.gameObject, iTween.Hash("time", _sequenceTime, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack));


		LD.ValueTo (ChangeUnlockPosMid, iTween.Hash (
			"time", _sequenceTime, 
			"from", 0, 
			"to", 1, 
			"onupdate", "ChangeUnlockPosMid",
			"easetype", iTween.EaseType.easeOutBack));

		yield return new WaitForSeconds (1);

		LD.ValueTo (ChangeUnlockPos, iTween.Hash (
			"time", _sequenceTime, 
			"from", 0, 
			"to", 1, 
			"onupdate", "ChangeUnlockPos",
			"easetype", iTween.EaseType.easeOutBack));

		iTween.ScaleTo(grindableUnlockedObject.gameObject, iTween.Hash("time", _sequenceTime, "scale", Vector3.one * 0.5f, "easetype", iTween.EaseType.easeOutBack));

		yield return new WaitForSeconds (_sequenceTime);
		grindableUnlockedObject.gameObject.AddComponent<Wobble> ();
	}

	/// <summary>
	/// Callback for the first move. _t is 0 at the spawn point and 1 at the middle marker.
	/// </summary>
	void ChangeUnlockPosMid(float _t) {
		Vector2 _pos = Vector2.Lerp (grindableUnlockedStartPos, grindableUnlockedMidPos, _t);
		grindableUnlockedObject.position = _pos;
	}
	void ChangeUnlockPos(float _t) {
		Vector2 _pos = Vector2.Lerp (grindableUnlockedMidPos, grindableUnlockedEndPos, _t);
		grindableUnlockedObject.position = _pos;
	}


	/// <summary>
	/// Moves the settings button to the no-ads button's x, keeping its own y, then hides the no-ads
	/// button so no gap is left.
	/// </summary>
	public void NoAds() {

		settingsButton.anchoredPosition = new Vector2 (noAdsButton.anchoredPosition.x, settingsButton.anchoredPosition.y);
		noAdsButton.gameObject.SetActive (false);

	}



	/// <summary>
	/// Logs the counts of SVGImage, Image and Text components under this object, then the names of
	/// every one with raycastTarget set.
	/// </summary>
	private void RayCastCheck() {
		SVGImage[] _svgImages = gameObject.GetComponentsInChildren<SVGImage> ();
		Image[] _images = gameObject.GetComponentsInChildren<Image> ();
		Text[] _textObjects = gameObject.GetComponentsInChildren<Text> ();

		print ("svgImages.Length" + _svgImages.Length);
		print ("images.Length" + _images.Length);
		print ("textObjects.Length" + _textObjects.Length);

		for (int i = 0; i < _svgImages.Length; i++) {
			if (_svgImages [i].raycastTarget) {
				print ("svgImages: " + _svgImages [i].gameObject.name);
			}
		}

		for (int i = 0; i < _images.Length; i++) {
			if (_images [i].raycastTarget) {
				print ("images: " + _images [i].gameObject.name);
			}
		}

		for (int i = 0; i < _textObjects.Length; i++) {
			if (_textObjects [i].raycastTarget) {
				print ("textObjects: " + _textObjects [i].gameObject.name);
			}
		}
	}

	public void ShowTapToJumpText() {
		flashTextRoutine = StartCoroutine (TapToJumpSequence ());
	}

	/// <summary>
	/// Waits 0.5 s, then blinks with 0.2 s visible and 0.1 s hidden. It never ends on its own and
	/// stops only through HideTapToJumpText.
	/// </summary>
	IEnumerator TapToJumpSequence() {
		yield return new WaitForSeconds (0.5f);
		jumpText.enabled = true;
		while (true) {
			yield return new WaitForSeconds (0.1f);
			jumpText.enabled = !jumpText.enabled;
			if (jumpText.enabled) {
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	/// <summary>
	/// Logs tutorial step 3 once. It then stops whatever flashTextRoutine holds and hides the text,
	/// even if the flash never started.
	/// </summary>
	public void HideTapToJumpText() {
		if (!userJumped) {
			AnalyticsManager.instance.LogTutorialStepComplete (3, "User Jumped");
		}

		userJumped = true;
		if (flashTextRoutine != null) {
			StopCoroutine (flashTextRoutine);
		}
		jumpText.enabled = false;
	}

	public void ShowSwipeToSpinText() {
		flashTextRoutine = StartCoroutine (SwipeToSpinSequence ());
	}

	/// <summary>
	/// Like the jump flash but bounded: 21 toggles after a 0.5 s delay. 21 is odd, so the text ends
	/// hidden after roughly 3.6 s.
	/// </summary>
	IEnumerator SwipeToSpinSequence() {
		yield return new WaitForSeconds (0.5f);
		spinText.enabled = true;
		int _iterations = 10 * 2 + 1;
		for (int i = 0; i < _iterations; i++) {
			yield return new WaitForSeconds (0.1f);
			spinText.enabled = !spinText.enabled;
			if (spinText.enabled) {
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	public void HideSwipeToSpinText() {
		if (flashTextRoutine != null) {
			StopCoroutine (flashTextRoutine);
		}
		spinText.enabled = false;
	}


	/// <summary>
	/// _percent 0 puts the upgrade panel at -400 and the button panel at -250. 1 puts both at 0.
	/// 0.5 gives -200 and -125.
	/// </summary>
	private void ChangePanelPos(float _percent) {
		upgradePanelContainer.anchoredPosition = new Vector2 (0, hiddenUpgradePanelY * (1 - _percent));
		gameplayButtonContainer.anchoredPosition = new Vector2 (0, lowerGamePlayButtonPanelY * (1 - _percent));
	}

	private bool showingUpgradePanel;
	/// <summary>
	/// Does nothing when asked for the state already recorded, so repeated calls never restart the
	/// 0.5 s slide.
	/// </summary>
	public void ShowPanel(bool _cond) {
		if (_cond != showingUpgradePanel) {

			showingUpgradePanel = _cond;

			float _from = _cond ? 0 : 1;
			float _to =_cond ? 1 : 0;
			LD.ValueTo (ChangePanelPos, iTween.Hash (
				"time", 0.5f, 
				"from", _from, 
				"to", _to, 
				"onupdate", "ChangePanelPos",
				"easetype", iTween.EaseType.easeOutBack));

		}
	}

	/// <summary>
	/// Turns the main canvas on or off. The animated canvas holding the coins and stars is not
	/// affected.
	/// </summary>
	public void ShowUI(bool cond) {
		myCanvas.enabled = cond;
	}


	public void ChangeBottomPanelPos(float _y) {
		bottomPanel.anchoredPosition = new Vector2 (bottomPanel.anchoredPosition.x, _y);

	}

	/// <summary>
	/// Counts how many of the four upgrades the SC balance can pay for. With 100 SC and costs of
	/// 50, 80, 120 and 200, the count is 2.
	/// </summary>
	void LevelChanged () {
		int _sc = InventoryManager.instance.GetCurrency (GameCurrency.SC);
		int _numAvailable = 0;

		int _powerCost = UpgradeCost.GetCost (GrindStat.Power);
		int _offlineCost = UpgradeCost.GetCost (GrindStat.Offline);
		int _multiplierCost = UpgradeCost.GetCost (GrindStat.Multiplier);
		int _jumpCost = UpgradeCost.GetCost (GrindStat.Jump);
		if (_sc >= _powerCost) {
			_numAvailable += 1;
		}
		if (_sc >= _offlineCost) {
			_numAvailable += 1;
		}
		if (_sc >= _multiplierCost) {
			_numAvailable += 1;
		}
		if (_sc >= _jumpCost) {
			_numAvailable += 1;
		}
	}

	IEnumerator HideOnDelay() {
		yield return new WaitForSeconds (1);
		ShowBottomPanel (false);
	}

	/// <summary>
	/// Turning the panel on fires "UpdateCurrency" so its listeners update their values as it
	/// appears.
	/// </summary>
	public void EnableBottomPanel(bool _cond) {
		bottomPanel.gameObject.SetActive (_cond);
		if (_cond) {
			EventManager.TriggerEvent ("UpdateCurrency");
		}
	}

	/// <summary>
	/// Slides the bottom panel between y -550 and 0 over 0.2 s, skipping the slide when it is
	/// already at the target. Showing cancels any pending disable and activates the panel at once.
	/// Hiding disables it only after the 0.2 s slide.
	/// </summary>
	public void ShowBottomPanel(bool _cond) {
		float _startY = -550;
		float _childTo = _cond ? 0 : _startY;
		float _childFrom = _cond ? _startY : 0;

		if (_childTo != bottomPanel.anchoredPosition.y) {
			LD.ValueTo (ChangeBottomPanelPos, iTween.Hash (
				"time", 0.2f,
				"from", _childFrom,
				"to", _childTo,
				"onupdate", "ChangeBottomPanelPos",
				"easetype", iTween.EaseType.easeOutBack));
		}

		if (_cond) {
			if (hideBottomPanelRoutine != null) {
				StopCoroutine (hideBottomPanelRoutine);
			}
			EnableBottomPanel (true);
		} else {
			hideBottomPanelRoutine = StartCoroutine(HideBottomPanelAfterDelay());
		}
	}

	IEnumerator HideBottomPanelAfterDelay() {
		yield return new WaitForSeconds (0.2f);
		EnableBottomPanel (false);
	}

	public void SetDistanceBarPos(float _y) {
		distanceBarContainer.anchoredPosition = new Vector2 (distanceBarContainer.anchoredPosition.x, _y);
	}

	public void OpenGrindablesScreen() {
		// The empty string means no character to unlock.
		OpenGrindablesScreen ("");
	}

	public void OpenGrindablesScreenNoTransition() {
		Instantiate (grindablesScreenPrefab);
	}
	/// <summary>
	/// Without an unlock ID this only spawns the screen. With one, it starts the transition here
	/// and tells the screen not to run its own before unlocking.
	/// </summary>
	public void OpenGrindablesScreenNoTransition(string _unlockID) {
		GameObject _go = Instantiate (grindablesScreenPrefab);
		if (_unlockID != "") {
			TransitionManager.instance.DoTransitionIn ();
			GrindableScreen _script = _go.GetComponent<GrindableScreen>();
			_script.showTransition = false;
			_script.UnlockCharacter (_unlockID);
		}
	}

	/// <summary>
	/// List form of the method above. An empty list spawns the screen with no transition or unlock.
	/// </summary>
	public void OpenGrindablesScreenNoTransition(List<string> _unlockIDs) {
		GameObject _go = Instantiate (grindablesScreenPrefab);
		if (_unlockIDs.Count > 0) {
			TransitionManager.instance.DoTransitionIn ();
			GrindableScreen _script = _go.GetComponent<GrindableScreen>();
			_script.showTransition = false;
			_script.UnlockCharacters (_unlockIDs);
		}
	}


	/// <summary>
	/// Always lets the screen run its own transition. A non-empty ID is then unlocked on it.
	/// </summary>
	public void OpenGrindablesScreen(string _unlockID) {
		GrindableScreen _script = Instantiate (grindablesScreenPrefab).GetComponent<GrindableScreen>();
		_script.showTransition = true;
		if (_unlockID != "") {
			_script.UnlockCharacter (_unlockID);
		}		
	}



	/// <summary>
	/// Slides the settings and no-ads buttons between y 500 (hidden) and 0 over 0.1 s. It switches
	/// the bar images immediately and grows or shrinks the currency and key group. The currency and
	/// key icons are toggled after 0.1 s, when the slide and scale finish.
	/// </summary>
	public void ShowTopButtons(bool _cond) {
		float _childTo = _cond ? 0 : 500;
		float _childFrom = _cond ? 500 : 0;

		LD.ValueTo (ChangeTopButtonsPos, iTween.Hash (
			"time", 0.1f,
			"from", _childFrom,
			"to", _childTo,
			"onupdate", "ChangeTopButtonsPos",
			"easetype", iTween.EaseType.easeOutBack));

		topPanelBack.enabled = _cond;
		topPanelLine.enabled = _cond;
		topPanelShadow.enabled = _cond;

		float _scaleFrom = _cond ? 0 : 1;
		float _scaleTo = _cond ? 1 : 0;

		LD.ValueTo (ChangeTopBarScale, iTween.Hash (
			"time", 0.1f,
			"from", _scaleFrom,
			"to", _scaleTo,
			"onupdate", "ChangeTopBarScale",
			"easetype", iTween.EaseType.easeOutBack));

		ShowCurrencyAndKeys (_cond, 0.1f);
	}

	public void ShowCurrencyAndKeys(bool _cond, float _delay) {
		StartCoroutine (ShowCurrencyAndKeysAfterDelay(_cond, _delay));
	}

	/// <summary>
	/// Toggles the HC and SC icons and the key status together after the delay.
	/// </summary>
	IEnumerator ShowCurrencyAndKeysAfterDelay(bool _cond, float _delay) {
		yield return new WaitForSeconds (_delay);

		hcTransform.gameObject.SetActive (_cond);
		scTransform.gameObject.SetActive (_cond);
		keyStatusTransform.gameObject.SetActive (_cond);
	}

	private void ChangeDistanceBarPos(float _y) {
		distanceBarContainer.anchoredPosition = new Vector2 (distanceBarContainer.anchoredPosition.x, _y);
	}

	/// <summary>
	/// _t 0 gives the distance bar y 128 and scale 0.65 for HC, SC and keys. _t 1 gives y 108 and
	/// scale 1.0.
	/// </summary>
	private void ChangeTopBarScale(float _t) {
		float _startY = 20;
		float _endY = 108f;
		float _y = _endY + _startY - _startY * _t;
		distanceBarContainer.anchoredPosition = new Vector2 (distanceBarContainer.anchoredPosition.x, _y);

		float _scale = 0.65f + _t * 0.35f;
		hcTransform.localScale = new Vector2 (_scale, _scale);
		scTransform.localScale = new Vector2 (_scale, _scale);
		keyStatusTransform.localScale = new Vector2 (_scale, _scale);
	}

	/// <summary>
	/// Same scale rule as the top bar: 0.65 + 0.35 * _t.
	/// </summary>
	private void ChangeKeysScale(float _t) {
		float _scale = 0.65f + _t * 0.35f;
		keyStatusTransform.localScale = new Vector2 (_scale, _scale);
	}

	/// <summary>
	/// Passes 0..4 to the key-scale callback, which by 0.65 + 0.35 * _t gives 0.65 to 2.05. The
	/// distance bar gets its current y and 300 as endpoints.
	/// </summary>
	public void CompleteKeys() {

		float _startScale = 0f;
		float _endScale = 4;
		LD.ValueTo (ChangeKeysScale, iTween.Hash (
			"time", 0.1f,
			"from", _startScale,
			"to", _endScale,
			"onupdate", "ChangeKeysScale",
			"easetype", iTween.EaseType.easeOutBack));

		LD.ValueTo (ChangeDistanceBarPos, iTween.Hash (
			"time", 0.1f,
			"from", distanceBarContainer.anchoredPosition.y,
			"to", 300,
			"easetype", iTween.EaseType.easeOutBack));
	}


	private void ChangeTopButtonsPos(float _y) {
		settingsButton.anchoredPosition = new Vector2 (settingsButton.anchoredPosition.x, _y);
		noAdsButton.anchoredPosition = new Vector2 (noAdsButton.anchoredPosition.x, _y);
	}

	/// <summary>
	/// Starts from the button's current y, so switching direction partway through never makes it
	/// jump. Shown is 0 and hidden is 400.
	/// </summary>
	public void ShowCustomiseButton(bool _cond) {
		customiseButtonScript.SetEnabled (_cond);
		float _from = customiseButtonTransform.anchoredPosition.y;
		float _to = _cond ? 0 : 400;

		LD.ValueTo (ChangeCustomiseButtonPos, iTween.Hash (
			"time", 0.1f,
			"from", _from,
			"to", _to,
			"onupdate", "ChangeCustomiseButtonPos",
			"easetype", iTween.EaseType.easeOutBack));
	}

	private void ChangeCustomiseButtonPos(float _y) {
		customiseButtonTransform.anchoredPosition = new Vector2 (customiseButtonTransform.anchoredPosition.x, _y);
	}



	/// <summary>
	/// Like ShowCustomiseButton but hidden at 600 and delayed 0.05 s. Showing also starts a pulse
	/// run.
	/// </summary>
	public void ShowMiniGameButton(bool _cond) {
		miniGameButtonScript.SetEnabled (_cond);
		float _from = miniGameButtonTransform.anchoredPosition.y;
		float _to = _cond ? 0 : 600;

		LD.ValueTo (ChangeMiniGameButtonPos, iTween.Hash (
			"delay", 0.05f,
			"time", 0.1f,
			"from", _from,
			"to", _to,
			"onupdate", "ChangeMiniGameButtonPos",
			"easetype", iTween.EaseType.easeOutBack));


		if (_cond) {
			PulseMiniGameButton ();
		}
	}

	private void PulseMiniGameButton() {
		StartCoroutine (PulseButtonSequence ());
	}

	/// <summary>
	/// Ten double pops, 0.15 s apart, every 0.8 s: about 8 s in total.
	/// </summary>
	IEnumerator PulseButtonSequence() {
		for (int i = 0; i < 10; i++) {
			LD.ScalePop (miniGameButtonScript.gameObject);
			yield return new WaitForSeconds (0.15f);
			LD.ScalePop (miniGameButtonScript.gameObject);
			yield return new WaitForSeconds (0.65f);
		}
	}



	private void ChangeMiniGameButtonPos(float _y) {
		miniGameButtonTransform.anchoredPosition = new Vector2 (miniGameButtonTransform.anchoredPosition.x, _y);
	}



	/// <summary>
	/// Spawns a star burst and up to 20 coins at the world point and sends the coins to the HC icon
	/// or the destruction display. The value is credited after 0.65 s. Coin angles use 360 /
	/// _amount, so 5 coins sit 72° apart. With 40, only 20 coins spawn at 9° steps, but all 40 are
	/// credited.
	/// </summary>
	public void AnimateCurrencyToCorner(GameCurrency _currency, int _amount, Vector3 _pos) {
		Vector2 _viewportPosition=Camera.main.WorldToViewportPoint(_pos);
		Vector2 _spawnPos = new Vector2(((_viewportPosition.x*canvasRect.sizeDelta.x)-(canvasRect.sizeDelta.x*0.5f)), ((_viewportPosition.y*canvasRect.sizeDelta.y)-(canvasRect.sizeDelta.y*0.5f)));
		Vector2 _cornerPos;
		if (_currency == GameCurrency.HC) {
			_cornerPos = new Vector2 (hcIconTransform.position.x, hcIconTransform.position.y);
		} else {
			_cornerPos = new Vector2 (destructionTransform.position.x, destructionTransform.position.y);
		}


		PickupStar _pickupStar = GetPickupStar ();
		_pickupStar.transform.localEulerAngles = new Vector3 (0, 0, Random.Range (0f, 360f));
		_pickupStar.transform.localScale = Vector2.one * Random.Range (1f, 2f);
		_pickupStar.SetPos (_spawnPos);
		_pickupStar.Wake ();

		float _initRot = Random.Range (0f, 360f);
		float _angleStep = 360f / _amount;
		int _amountMax = 20;
		for (int i = 0; i < Mathf.Clamp(_amount, 1, _amountMax); i++) {

			AnimatedCurrencyUI _coin = GetCoin();

			float _rot = Random.Range (0f, 360f);

			_coin.transform.localEulerAngles = new Vector3 (0, 0, _rot);
			_coin.transform.localScale = Vector2.one * Random.Range (0.3f, 0.6f);

			AnimatedCurrencyUI _coinScript = _coin.GetComponent<AnimatedCurrencyUI> ();
			_coinScript.myCurrency = _currency;
			_coin.Init ();

			_coin.SetPos (_spawnPos);

			// Each coin first moves out 50 to 150 units in its own direction, shifted 50 units
			// left, before heading to the corner.
			Vector2 _startOffset = LD.GetPower (_initRot + _angleStep * i, Random.Range (50f, 150f)) + new Vector2 (-50, 0);

			Vector2 _startPos = (Vector2)_coin.transform.position + _startOffset;

			// Each coin moves out over 0.15 s, waits a random 0.01 to 0.25 s, then flies to the
			// corner over 0.25 s. That totals 0.41 to 0.65 s, matching the credit delay below.
			float _moveTime1 = 0.15f;
			float _moveTime2 = Random.Range (0.01f, 0.25f);
			float _moveTime3 = 0.25f;

			float _totalTime = _moveTime1 + _moveTime2 + _moveTime3;

			Vector3 _rotationTo = new Vector3 (0, 0, _rot + 180);
			Pixelplacement.Tween.Rotation(_coin.transform, _rotationTo, _totalTime, 0f, null, Pixelplacement.Tween.LoopType.None, null, null, true);

			Pixelplacement.Tween.Position (_coin.transform, _startPos, _moveTime1, 0f, Pixelplacement.Tween.EaseInOut, Pixelplacement.Tween.LoopType.None, null, null, true);
			Pixelplacement.Tween.Position (_coin.transform, _cornerPos, _moveTime3, _moveTime1 + _moveTime2, Pixelplacement.Tween.EaseInOut, Pixelplacement.Tween.LoopType.None, null, null, true);

			// Sleep is given the coin's full flight time.
			_coin.Sleep (_totalTime);
		}
		// Credits the full _amount, not the number of coins shown.
		StartCoroutine (GetCurrencyAfterDelay (0.65f, _currency, _amount));

		if (_currency == GameCurrency.SC) {
			DestructionScript.instance.ShowDestruction (true);
		}
	}

	/// <summary>
	/// SC goes to the destruction score and every other currency goes to the inventory.
	/// </summary>
	IEnumerator GetCurrencyAfterDelay(float _delay, GameCurrency _currency, int _amount) {
		yield return new WaitForSeconds (_delay);

		if (_currency == GameCurrency.SC) {
            DestructionScript.instance.AddToScore(_amount);
        } else {
			InventoryManager.instance.IncrementCurrency (_currency, _amount);
		}

	}



	public void NoTouch(bool _cond) {
		noTouch.enabled = _cond;
	}



	public void OpenSettingsScreen() {
		StartCoroutine (OpenSettingsScreenSequence ());
	}

	/// <summary>
	/// Pauses the music and starts the transition. After 0.25 s it spawns the settings screen, ends
	/// the transition and starts the settings music loop.
	/// </summary>
	IEnumerator OpenSettingsScreenSequence() {
		MusicManager.instance.Pause ();

		TransitionManager.instance.DoTransitionIn ();
		yield return new WaitForSeconds (0.25f);

		Instantiate (settingsScreenPrefab);

        TransitionManager.instance.DoTransitionOut ();
		MusicManager.instance.PlayLoop (MusicTrack.Settings);
	}




	public void ShowWhiteOut(bool _cond) {
		StartCoroutine (ShowWhiteOutSequence (_cond));
	}

	/// <summary>
	/// Showing fades white to 0.85 alpha over 0.1 s. Hiding fades from the current alpha to 0 and
	/// disables the image after the same 0.1 s.
	/// </summary>
	IEnumerator ShowWhiteOutSequence(bool _cond) {


		if (_cond) {
			whiteOut.enabled = true;
			LD.ValueTo (ChangeWhiteOutAlpha, iTween.Hash (
				"time", 0.1f,
				"from", 0,
				"to", 0.85f,
				"onupdate", "ChangeWhiteOutAlpha"
			));
		} else {
			LD.ValueTo (ChangeWhiteOutAlpha, iTween.Hash (
				"time", 0.1f,
				"from", whiteOut.color.a,
				"to", 0,
				"onupdate", "ChangeWhiteOutAlpha"));
			yield return new WaitForSeconds (0.1f);
			whiteOut.enabled = false;
		}

		yield return new WaitForSeconds (0.1f);
	}

	public void ChangeWhiteOutAlpha(float _alpha) {
		Color _col = new Color (1, 1, 1, _alpha);
		whiteOut.color = _col;

	}

	/// <summary>
	/// Broadcasts the explosion, then clears both tutorial prompts, the explode hint and the pulse
	/// loop so none keep running afterwards.
	/// </summary>
	public void ExplodeCharacter() {
		EventManager.TriggerEvent ("ExplodeCharacter");

		HideTapToJumpText ();
		HideSwipeToSpinText ();
		explodeText.SetActive (false);

		if (pulseExplodeButtonRoutine != null) {
			StopCoroutine (pulseExplodeButtonRoutine);
		}
	}




	/// <summary>
	/// The y is fixed at -50. The detonator images are hidden only at exactly the hidden x, so they
	/// reappear on the first callback step away from it.
	/// </summary>
	private void ChangeButtonPos(float _x) {
		explodeButton.anchoredPosition = new Vector2 (_x, -50);

		if (_x == explodeButtonHiddenX) {
			detonatorImage.enabled = false;
			detonatorHandleImage.enabled = false;
		} else if (_x != explodeButtonHiddenX && !detonatorImage.enabled) {
			detonatorImage.enabled = true;
			detonatorHandleImage.enabled = true;
		}
	}

	/// <summary>
	/// Stops any earlier pulse before starting a new one, so only one loop runs at a time.
	/// </summary>
	private void PulseExplodeButton() {
		if (pulseExplodeButtonRoutine != null) {
			StopCoroutine (pulseExplodeButtonRoutine);
		}

		pulseExplodeButtonRoutine = StartCoroutine (PulseExplodeButtonSequence ());
	}

	public void ShowExplodeText() {
		explodeText.SetActive (true);
		LD.ScalePop (explodeText);
	}

	/// <summary>
	/// After 4 s, pops the button and its hint twice, 0.15 s apart, every 1.45 s until stopped.
	/// </summary>
	IEnumerator PulseExplodeButtonSequence() {

		yield return new WaitForSeconds (4);

		while (true) {
			LD.ScalePop (explodeButton.gameObject);
			LD.ScalePop (explodeText);
			yield return new WaitForSeconds (0.15f);
			LD.ScalePop (explodeButton.gameObject);
			LD.ScalePop (explodeText);
			yield return new WaitForSeconds (1.3f);
		}
	}



	/// <summary>
	/// Yields 0.25 s and then eleven 0.1 s steps, 1.35 s in total.
	/// </summary>
	public IEnumerator ShowFFIcon() {

		yield return new WaitForSeconds (0.25f);

		for (int i = 0; i < 11; i++) {
			yield return new WaitForSeconds (0.1f);
		}

	}



	/// <summary>
	/// Handler for "FirstCollision", subscribed in Start.
	/// </summary>
	private void FirstCollision() {
		PulseExplodeButton ();
	}

	public void ShowGameplayButtons(bool _cond) {
		ShowGameplayButtons (_cond, 0);
	}

	/// <summary>
	/// A delay of exactly 0 runs the slide now. Any other delay waits in a coroutine first. The
	/// slide always uses fixed endpoints, -200 to 200 or the reverse.
	/// </summary>
	public void ShowGameplayButtons(bool _cond, float _delay) {
		if (_delay == 0) {
			if (_cond) {
				LD.ValueTo (ChangeButtonPos, iTween.Hash (
					"time", 0.1f,
					"from", explodeButtonHiddenX,
					"to", explodeButtonShowingX,
					"onupdate", "ChangeButtonPos",
					"easetype", iTween.EaseType.easeOutBack));
			} else {
				LD.ValueTo (ChangeButtonPos, iTween.Hash (
					"time", 0.1f,
					"from", explodeButtonShowingX,
					"to", explodeButtonHiddenX,
					"onupdate", "ChangeButtonPos",
					"easetype", iTween.EaseType.easeOutBack));
			}
		} else {
			StartCoroutine (ShowGameplayButtonsAfterDelay (_cond, _delay));
		}
	}

	IEnumerator ShowGameplayButtonsAfterDelay(bool _cond, float _delay) {
		yield return new WaitForSeconds (_delay);

		if (_cond) {
			LD.ValueTo (ChangeButtonPos, iTween.Hash (
				"time", 0.1f,
				"from", explodeButtonHiddenX,
				"to", explodeButtonShowingX,
				"onupdate", "ChangeButtonPos",
				"easetype", iTween.EaseType.easeOutBack));
		} else {
			LD.ValueTo (ChangeButtonPos, iTween.Hash (
				"time", 0.1f,
				"from", explodeButtonShowingX,
				"to", explodeButtonHiddenX,
				"onupdate", "ChangeButtonPos",
				"easetype", iTween.EaseType.easeOutBack));
		}
	}

	/// <summary>
	/// Portrait gives the top panel height 308 with buttons at y -210. Landscape gives 230 with
	/// buttons at y -138.
	/// </summary>
	public void OrientationChanged() {
		if (GameVars.devicePortrait) {
			topPanel.sizeDelta = new Vector2 (topPanel.sizeDelta.x, 308);
			topButtons.anchoredPosition = new Vector2 (0, -210);
		} else {
            topPanel.sizeDelta = new Vector2 (topPanel.sizeDelta.x, 230);
            topButtons.anchoredPosition = new Vector2 (0, -138);

        }
	}

	public void ChangeLogoAlpha(float _alpha) {
		Color _col = new Color (1, 1, 1, _alpha);
		logo.color = _col;
	}

	public void ShowLogo(bool _cond) {
		ShowLogo (_cond, false);
	}

	/// <summary>
	/// Instant mode sets visibility and alpha together. Otherwise the logo fades over 0.5 s and,
	/// when hiding, is disabled once the fade ends.
	/// </summary>
	public void ShowLogo(bool _cond, bool _instant) {
		if (_instant) {
			logo.enabled = _cond;
			ChangeLogoAlpha (_cond ? 1 : 0);
		} else {
			if (_cond) {
				logo.enabled = true;
				LD.ValueTo (ChangeLogoAlpha, iTween.Hash (
					"time",0.5f,
					"from", 0,
					"to", 1,
					"onupdate", "ChangeLogoAlpha"
				));
			} else {
				LD.ValueTo (ChangeLogoAlpha, iTween.Hash (
					"time",0.5f,
					"from", 1,
					"to", 0,
					"onupdate", "ChangeLogoAlpha"
				));
				StartCoroutine (HideLogoWithDelay ());
			}
		}
	}

	IEnumerator HideLogoWithDelay() {
		yield return new WaitForSeconds (0.5f);
		logo.enabled = false;
	}



	/// <summary>
	/// Removes any tutorial hand and the blackout that ShowHand turned on.
	/// </summary>
	public void PurchaseUpgrade() {
		if (tutorialHandScript != null) {
			tutorialHandScript.RemoveTutorialHand ();
		}

		tutorialBlackoutUnder.enabled = false;

	}

	/// <summary>
	/// Tabs 0 (Power) always show. Jump, Multiplier and Offline each depend on their FTUE check,
	/// with front and back copies kept in step.
	/// </summary>
	public void ShowTabs() {
		if (frontTabs.Count > 0) {
			
			backTabs [0].ShowTab (true);

			frontTabs [0].ShowTab (true);


			backTabs [1].ShowTab (FTUE.ShowJumpTab ());
			frontTabs [1].ShowTab (FTUE.ShowJumpTab ());
			backTabs [2].ShowTab (FTUE.ShowEarningsTab ());
			frontTabs [2].ShowTab (FTUE.ShowEarningsTab ());
			backTabs [3].ShowTab (FTUE.ShowOfflineTab ());
			frontTabs [3].ShowTab (FTUE.ShowOfflineTab ());
		}
	}

	/// <summary>
	/// Replaces any existing hand, places the new one at y 330 in the hand container, enables the
	/// tutorial blackout and records in save data that the hand was seen.
	/// </summary>
	public void ShowHand() {
		if (tutorialHandScript != null) {
			tutorialHandScript.RemoveTutorialHand ();
		}

		Transform _hand = Instantiate (handPrefab).transform;
		_hand.SetParent(handContainer);
		_hand.GetComponent<RectTransform> ().anchoredPosition = new Vector2(0, 330);
		tutorialHandScript = _hand.GetComponent<TutorialHand>();

		tutorialBlackoutUnder.enabled = true;

		SaveData.instance.myData.seenHand = true;
	}



	/// <summary>
	/// Passing false to SetParent keeps the prefab's local layout. Init runs after the stat and
	/// side are set.
	/// </summary>
	private void MakeTab(GrindStat _stat, bool _isBack) {
		TabScript _script = Instantiate(Resources.Load<GameObject>("Prefabs/Tab")).GetComponent<TabScript>();

		_script.myStat = _stat;
		_script.isBack = _isBack;

		if (_isBack) {
			_script.transform.SetParent (backTabsParent, false);
			backTabs.Add (_script);
		} else {
			_script.transform.SetParent (frontTabsParent, false);
			frontTabs.Add (_script);
		}

		_script.Init ();
	}


	public void ChangeBlackoutColor(float _alpha) {
		Color _col = Color.black;
		_col.a = _alpha;
		blackout.color = _col;
	}

	public void ShowBlackout(bool _show) {
		ShowBlackout (_show, false);
	}
	/// <summary>
	/// Instant mode uses full opacity. The faded path runs 0 to 0.9 over 0.25 s. Clicks are blocked
	/// or released at once through raycastTarget, and the image is disabled when the fade-out ends.
	/// </summary>
	public void ShowBlackout(bool _show, bool _instant) {
		if (_show) {
			blackout.enabled = true;
		}
		if (_instant) {
			blackout.enabled = _show;
			ChangeBlackoutColor (_show ? 1 : 0);
		} else {
			blackout.raycastTarget = _show;
			float _from = _show ? 0f : 0.9f;
			float _to = !_show ? 0f : 0.9f;
			ChangeBlackoutColor (_from);
			LD.ValueTo (ChangeBlackoutColor, iTween.Hash (
				"time", 0.25f,
				"from", _from,
				"to", _to,
				"onupdate", "ChangeBlackoutColor"));

			if (!_show) {
				StartCoroutine (DisableAfterDelay (blackout, 0.25f));
			}
		}
	}

	/// <summary>
	/// Used after fades out, with _time matching the fade length.
	/// </summary>
	IEnumerator DisableAfterDelay(Image _image, float _time) {
		yield return new WaitForSeconds (_time);
		_image.enabled = false;
	}

	public void ChangeBlackoutUnderColor(float _alpha) {
		Color _col = Color.black;
		_col.a = _alpha;
		blackoutUnder.color = _col;
	}

	public void ShowBlackoutUnder(bool _show) {
		ShowBlackoutUnder (_show, false);
	}
	/// <summary>
	/// Same pattern as ShowBlackout for the lower layer, except the faded path runs to full alpha
	/// 1.
	/// </summary>
	public void ShowBlackoutUnder(bool _show, bool _instant) {
		if (_instant) {
			blackoutUnder.enabled = _show;
			ChangeBlackoutUnderColor (_show ? 1 : 0);
		} else {
			if (_show) {
				blackoutUnder.enabled = true;
			}
			blackoutUnder.raycastTarget = _show;
			float _from = _show ? 0f : 1f;
			float _to = !_show ? 0f : 1f;
			ChangeBlackoutUnderColor (_from);
			LD.ValueTo (ChangeBlackoutUnderColor, iTween.Hash (
				"time", 0.25f,
				"from", _from,
				"to", _to,
				"onupdate", "ChangeBlackoutUnderColor"));

			if (!_show) {
				StartCoroutine (DisableAfterDelay (blackoutUnder, 0.25f));
			}
		}

	}



	private void ChangeTab() {
		
	}


}
