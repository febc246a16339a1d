/*
 * Runs the game's session loop as a persistent singleton. Init registers event listeners, sets
 * prices and free-upgrade flags, and starts either the first-character sequence or
 * InitGameplaySequence. InitGameplaySequence waits for the scene, then passes through a series of
 * blocking gates (ads, completed sets, won grindables, chest game, offline earnings, gifts,
 * modals) before setting gameState to AwaitingPower. A "Swing" event launches the character,
 * "ExplodeCharacter" runs EndRunSequence once per run, and CollectEarnings pays out and reloads
 * the scene, which starts InitGameplaySequence again. State is shared mostly through static
 * GameVars and SaveData, while FixedUpdate eases the global time scale toward the value
 * SetGameTime stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Init rather than Awake, so it stays null for any caller that runs before Init.
	/// </summary>
	public static GameManager instance;
	public GameState gameState;
	public Transform aimingDot;
	public List<int> jumpLevels;
	public List<int> batLevels;
	/// <summary>
	/// InitGameplaySequence polls this once a second while a completed-set screen is up; nothing in
	/// this class sets it back to false, so the screen itself must clear it for the sequence to
	/// continue.
	/// </summary>
	public bool showingCompletedSets = false;
	/// <summary>
	/// Init gives this exactly four keys; stats outside them, such as Bounce, are read as false and
	/// can't be set.
	/// </summary>
	public Dictionary<GrindStat, bool> canHaveFreeUpgrades;
	/// <summary>
	/// Set only when a valid id is found at the end of InitGameplaySequence; otherwise it keeps the
	/// previous run's value.
	/// </summary>
	public string inGameGrindableID;

	/// <summary>
	/// The last state Update has seen; a mismatch with gameState fires GameStateChanged once.
	/// </summary>
	private GameState currentState;

	private Coroutine endRoutine;

	/// <summary>
	/// Actual holds the target multiplier from SetGameTime, and FixedUpdate moves Eased toward it.
	/// </summary>
	private Ease timeEased;

	/// <summary>
	/// Makes ExplodeCharacter start the end sequence once per run; InitGameplaySequence resets it.
	/// </summary>
	private bool hasExploded = false;

	private int sessionPlays = 0;

	/// <summary>
	/// The first CheckForOfflineEarnings call in the manager's lifetime computes a reward; later
	/// calls only save the timestamp.
	/// </summary>
	private bool doneOfflineCheck = false;
	/// <summary>
	/// True while the offline earnings panel is shown; CollectedOfflineEarnings clears it and
	/// unblocks InitGameplaySequence.
	/// </summary>
	private bool showingOfflineEarnings = false;

	private Dictionary<ItemValue, Price> priceList;

	/// <summary>
	/// Compared against the squared acceleration magnitude, so no square root is needed: 3.6
	/// squared is 12.96.
	/// </summary>
	private const float ShakeDetectionThreshold = 3.6f;
	/// <summary>
	/// Measured against unscaled time, so slow motion doesn't shorten or stretch the gap between
	/// shake events.
	/// </summary>
	private const float MinShakeInterval = 2.2f;
	private float sqrShakeDetectionThreshold;
	private float timeSinceLastShake;

	/// <summary>
	/// Both score markers are destroyed and rebuilt on every InitGameplaySequence so only one of
	/// each exists.
	/// </summary>
	private GameObject highScoreLine;
	private GameObject lastScoreLine;

	/// <summary>
	/// Must run before anything uses priceList, canHaveFreeUpgrades or timeEased. DontDestroyOnLoad
	/// keeps this object and its listeners alive across ReloadScene.
	/// </summary>
	public void Init () {
		timeEased = new Ease(1f);

		instance = this;
		DontDestroyOnLoad(gameObject);

		// A player with no character yet gets the chooser, and the gameplay sequence doesn't start
		// on that path.
		if(!FTUE.HadFirstCharacter()){
			StartCoroutine(InitFreeCharacterSequence());
		} else {
			initGameplayRoutine = StartCoroutine(InitGameplaySequence());
		}

		EventManager.StartListening("Swing",Swing);
		EventManager.StartListening("SkipEnd",SkipEnd);
		EventManager.StartListening("ExplodeCharacter",ExplodeCharacter);
		EventManager.StartListening("NewGrindableSelection",NewGrindableSelection);
		EventManager.StartListening("LevelChanged", LevelChanged);

		gameState = GameState.Idle;
		currentState = gameState;

		//Prices set here
		priceList = new Dictionary<ItemValue, Price>();
		priceList.Add(ItemValue.CommonGrindable, new Price(GameCurrency.HC, 50));
		priceList.Add(ItemValue.UncommonGrindable, new Price(GameCurrency.HC, 250));
		priceList.Add(ItemValue.AdWatchOnGrindableScreen, new Price(GameCurrency.HC, 25));
		priceList.Add(ItemValue.MiniGame, new Price(GameCurrency.HC, 50));

		sqrShakeDetectionThreshold = Mathf.Pow(ShakeDetectionThreshold, 2);

		jumpLevels = GameSettings.instance.jumpLevels;
		batLevels = GameSettings.instance.batLevels;

		new MyIAPManager();

		canHaveFreeUpgrades = new Dictionary<GrindStat, bool>();
		canHaveFreeUpgrades.Add(GrindStat.Power, false);
		canHaveFreeUpgrades.Add(GrindStat.Jump, false);
		canHaveFreeUpgrades.Add(GrindStat.Multiplier, false);
		canHaveFreeUpgrades.Add(GrindStat.Offline, false);
	}

	/// <summary>
	/// Returns false for any stat that has no entry instead of throwing.
	/// </summary>
	public bool CanHaveFreeUpgrade(GrindStat _stat){
		if(canHaveFreeUpgrades.ContainsKey(_stat)){
			return canHaveFreeUpgrades[_stat];
		}
		return false;
	}

	/// <summary>
	/// Ignores stats without an entry; no new key is ever added.
	/// </summary>
	public void SetFreeUpgrade(GrindStat _stat, bool _cond){
		if(canHaveFreeUpgrades.ContainsKey(_stat)){
			canHaveFreeUpgrades[_stat] = _cond;
		}
	}

	private void LevelChanged(){

	}

	public void Rate(){

	}

	public bool AdsAreEnabled(){
		return SaveData.instance.myData.noAds == false;
	}

	/// <summary>
	/// Acts only the first time: the flag is saved before the banner is hidden and the thank-you
	/// modal shown, so repeat calls do nothing.
	/// </summary>
	public void DisableAds(){

		if(SaveData.instance.myData.noAds == false){
			if(SettingsScreen.instance != null){
				SettingsScreen.instance.CloseSettingsScreen();
			}

			SaveData.instance.myData.noAds = true;
			SaveData.instance.Save();

			AdvertManager.instance.HideBanner();
			UIManager.instance.NoAds();


			GameObject chosen = Instantiate(Resources.Load<GameObject>("Prefabs/ThankYouModal"));
		}
	}

	/// <summary>
	/// Returns null for any item not priced in Init.
	/// </summary>
	public Price GetPrice(ItemValue _item){
		if(priceList.ContainsKey(_item)){
			return priceList[_item];
		}
		return null;
	}

	/// <summary>
	/// Only items priced in Init can be passed here, because the price's fields are read directly.
	/// </summary>
	public bool CanAffordItem(ItemValue _item){
		Price thePrice = GetPrice(_item);
		return InventoryManager.instance.CanAfford(thePrice.currency,thePrice.amount);
	}

	/// <summary>
	/// Clips are reloaded only when the flag actually changes, so repeating the same value doesn't
	/// skip the current track.
	/// </summary>
	public void SetToChipTune(bool _cond){
		if(_cond != GameVars.isChip){
			GameVars.isChip = _cond;
			MusicManager.instance.GetClips();
			MusicManager.instance.NextClip();
		}
	}

	/// <summary>
	/// Swaps the character: the old object is destroyed, and a new empty object gets a
	/// CharacterCreator set to the selected grindable and the current tee position.
	/// </summary>
	private void NewGrindableSelection(){
		Destroy(GameVars.activeCharacterObject);
		GameObject newCharacter = new GameObject();
		GameVars.activeCharacter = InventoryManager.instance.GetSelectedGrindable();
		CharacterCreator cc = newCharacter.AddComponent<CharacterCreator>();
		cc.id = GameVars.activeCharacter;
		cc.teePos = GameVars.currentTee.myObjectPos;
		GameVars.activeCharacterObject = newCharacter;
	}

	/// <summary>
	/// Seconds since the Unix epoch in UTC, truncated to int.
	/// </summary>
	private int GetUnixTime(){
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	}

	public void SaveLastPlayedTime(){
		int theTime = GetUnixTime();
		SaveData.instance.myData.lastPlayTime = theTime;
		SaveData.instance.Save();
	}

	public void TouchScreenInGameplay(Vector3 _pos){
		GameVars.screenTouchPoint = _pos;
		EventManager.TriggerEvent("GameplayTouchScreen");
	}	

	public void CollectedOfflineEarnings(){
		showingOfflineEarnings = false;
	}

	/// <summary>
	/// The reward is round(0.025 × Offline level × seconds away). For example, level 4 and 3600 s
	/// gives 360, which is shown. Level 1 and 3600 s gives 90, which is below the display cutoff
	/// and is dropped.
	/// </summary>
	private void CheckForOfflineEarnings(){

		if(GameTests.instance.ignoreOfflineEarnings){
			return;
		}

		if(GameTests.instance.autoPlay){
			return;
		}

		if(!doneOfflineCheck){
			doneOfflineCheck = true;

			// A saved value of -1 marks a player who has never played, so there is nothing to pay;
			// only the time is stored.
			if(SaveData.instance.myData.lastPlayTime == -1){
				//First run
				SaveLastPlayedTime();
				return;
			}

			int currentTime = GetUnixTime();

			int differenceInSeconds = currentTime - SaveData.instance.myData.lastPlayTime;

			int offlineReward = Mathf.RoundToInt(0.025f * InventoryManager.instance.GetGrindStat(GrindStat.Offline) * differenceInSeconds);

			// A positive test value replaces the computed reward.
			if(GameTests.instance.offlineEarnings > 0){
				offlineReward = GameTests.instance.offlineEarnings;
			}

			// Rewards of 100 or less aren't shown or paid. A shown panel blocks
			// InitGameplaySequence until CollectedOfflineEarnings runs.
			if(offlineReward > 100){
				print("OFFLINE AWARD: " + offlineReward.ToString());
				UIManager.instance.NoTouch(false);
				UIManager.instance.ShowBlackout(true);
				EndEarningsScript.instance.ShowOfflineEarnings(offlineReward);
				showingOfflineEarnings = true;
			}
		} else {
			SaveLastPlayedTime();
		}
	}

	/// <summary>
	/// Buys upgrades until a full pass over the four stats finds none affordable. Each purchase
	/// breaks out of the pass, so the list is reshuffled and prices are re-read before the next
	/// buy.
	/// </summary>
	private void AutoUpgrade(){
		bool breakOut = true;

		List<GrindStat> stats = new List<GrindStat>();
		stats.Add(GrindStat.Bounce);
		stats.Add(GrindStat.Multiplier);
		stats.Add(GrindStat.Offline);
		stats.Add(GrindStat.Power);

		while(breakOut){
			breakOut = false;
			int scAmount = InventoryManager.instance.GetCurrency(GameCurrency.SC);
			LD.ShuffleList(stats);

			for (int i = 0; i < stats.Count; i++)
			{

				GrindStat state = stats[i];

				int stateLevel = InventoryManager.instance.GetGrindStat(state);
				int price = UpgradeCost.GetCost(state,stateLevel);

				if(price <= scAmount){
					InventoryManager.instance.IncrementCurrency(GameCurrency.SC,-price);
					InventoryManager.instance.IncrementGrindStat(state, 1);
					AudioManager.instance.Play("cash");
					breakOut = true;
					scAmount = InventoryManager.instance.GetCurrency(GameCurrency.SC);
					break;
				}
			}
		}
	}

	/// <summary>
	/// When the grindable screen is already open the unlock goes to it; otherwise the UI is opened
	/// without a transition. Random.Range(1,4) picks pop01 to pop03 because the integer upper bound
	/// is exclusive.
	/// </summary>
	public void UnlockCharacters(List<string> ids){

		if(GrindableScreen.instance != null){
			GrindableScreen.instance.UnlockCharacters(ids);
		} else {
			UIManager.instance.ShowUI(true);
			AudioManager.instance.Play("pop0" + Random.Range(1,4).ToString());
			UIManager.instance.OpenGrindablesScreenNoTransition(ids);
		}
	}


	/// <summary>
	/// Single-id form of UnlockCharacters, with the same open-or-delegate logic.
	/// </summary>
	public void UnlockCharacter(string id){
		if(GrindableScreen.instance != null){
			GrindableScreen.instance.UnlockCharacter(id);
		} else {
			UIManager.instance.ShowUI(true);
			AudioManager.instance.Play("pop0" + Random.Range(1,4).ToString());
			UIManager.instance.OpenGrindablesScreenNoTransition(id);
		}

	}

	public void InitObjects(){
		DistanceBarScript.instance.Init();
	}

	private IEnumerator InitFreeCharacterSequence(){
		yield return new WaitForSeconds(0.1f);
		CameraScript.instance.SetFocus(CameraFocus.Customise);
		MusicManager.instance.PlayLoop(MusicTrack.FirstGrindable);
		yield return new WaitForSeconds(1f);
		Instantiate(Resources.Load<GameObject>("Prefabs/Choose First Character"));
	}

	/// <summary>
	/// Kept so StopInitRoutine can cancel a pending gameplay setup.
	/// </summary>
	private Coroutine initGameplayRoutine;


	/// <summary>
	/// Waits while the interstitial flag is set; nothing in this class clears it after ShowAdvert.
	/// </summary>
	private IEnumerator AdvertProgressChecker(){
		while(GameVars.interstialShowing){
			yield return null;
		}
	}

	private IEnumerator InitGameplaySequence(){


		// Setup needs the rebuilt scene, so it waits for SceneBuilder and then one more frame.
		while(SceneBuilder.completed == false){
			yield return new WaitForEndOfFrame();
		}


		yield return new WaitForEndOfFrame();

		UIManager.instance.newHighScoreText.enabled = false;

		bool showJumpUpgradeHighlight = false;

		int scAmount = InventoryManager.instance.GetCurrency(GameCurrency.SC);

		#region Free Upgrades



		// After the tutorial, a free upgrade is offered only when Power, Offline and Multiplier
		// are all unaffordable. For example, with 40 SC and costs of 50, 60 and 70, all three
		// qualify and one is picked at random; if any one is affordable, no free upgrade is
		// offered.
		if(FTUE.IsStep(FTUE_STEP.EndOfFTUE)){

			GameVars.canHaveFreeUpgrade = true;

			//Depends on what is maxxed out. Powerup, Multiplier, Bounciness, Offline
			List<GrindStat> freeUpgrades = new List<GrindStat>();

			int powerCost = UpgradeCost.GetCost(GrindStat.Power);
			int offlineEarnCost = UpgradeCost.GetCost(GrindStat.Offline);
			int multiplierCost = UpgradeCost.GetCost(GrindStat.Multiplier);
			int jumpCost = UpgradeCost.GetCost(GrindStat.Jump);

			if(scAmount >= jumpCost){
				showJumpUpgradeHighlight = true;
			}

			if(scAmount < powerCost){
				freeUpgrades.Add(GrindStat.Power);
			}

			if(scAmount < offlineEarnCost){
				freeUpgrades.Add(GrindStat.Offline);
			}

			if(scAmount < multiplierCost){
				freeUpgrades.Add(GrindStat.Multiplier);
			}

			LD.ShuffleList(freeUpgrades);

			// The Jump tab opens when Jump is affordable; otherwise the Power tab opens.
			if(showJumpUpgradeHighlight){
				GameVars.activeTab = GrindStat.Jump;
			} else{
				GameVars.activeTab = GrindStat.Power;
			}
			EventManager.TriggerEvent("ChangeTab");

			if(freeUpgrades.Count == 3){
				GameVars.freeUpgrade = freeUpgrades[Random.Range(0,freeUpgrades.Count)];
			} else {
				GameVars.canHaveFreeUpgrade = false;
			}
			// Overrides the rule above: once Power reaches 10 while Jump is still at level 1, Jump
			// is always the free upgrade.
			if(InventoryManager.instance.GetGrindStat(GrindStat.Power) >= 10 && InventoryManager.instance.GetGrindStat(GrindStat.Jump) == 1){
				GameVars.freeUpgrade = GrindStat.Jump;
				GameVars.canHaveFreeUpgrade = true;
				GameVars.activeTab = GrindStat.Jump;
				EventManager.TriggerEvent("ChangeTab");
			}



			EventManager.TriggerEvent("SetPrices");

		}

		#endregion

		if(FTUE.ShowAds()){
				AdvertManager.instance.ShowBanner();
			}

		Debug.LogWarning("MoMo FTUE 00000000007");
		// Waits in one-second steps while a video ad plays.
		while(GameVars.videoAdShowing){
			yield return new WaitForSeconds(1f);
		}
		Debug.LogWarning("MoMo FTUE 00000000006");

		if(FTUE.IsStep(FTUE_STEP.FirstRun)){
			UIManager.instance.ShowBottomPanel(false);
		} else {
			UIManager.instance.ShowBottomPanel(true);
		}

		UIManager.instance.RemoveUnlockedGrindable();

		CameraScript.instance.SetFocus(CameraFocus.Launcher);

		if(FTUE.ShowTicker()){
			UIManager.instance.ticker.Init();
		}

		Debug.LogWarning("MoMo FTUE 00000000009");
		GameVars.runsThisSession++;
		if(FTUE.IsStep(FTUE_STEP.EndOfFTUE)){
			// The counter rises once per post-tutorial run and the ad shows when it exceeds 2.
			// Starting from 0, the ad shows on the fourth run and then every third run. A blocked
			// run still increments the counter, so the next eligible run shows the ad.
			if(GameVars.interstitialCounter > 2 && !GameVars.doubledEarningsLastGo && AdsAreEnabled()){
				Debug.LogWarning("MoMo FTUE 00000000008");
				GameVars.interstitialCounter = 0;
				GameVars.interstialShowing = true;
				AdvertManager.instance.ShowAdvert();
				yield return StartCoroutine(AdvertProgressChecker());
			}
			GameVars.interstitialCounter++;
		}

		GameVars.doubledEarningsLastGo = false;

		if(GameTests.instance.printLevelUpgradeCosts){
			for (int i = 0; i < 100; i++)
			{
				print("Level " + i + ": " + UpgradeCost.GetCost(GrindStat.Power,i).ToString("n0") + " SC");
			}
		}
		Debug.LogWarning("MoMo FTUE 00000000005");



		UIManager.instance.NoTouch(true);



		GameVars.gotKeyInRun = false;

		yield return new WaitForEndOfFrame();


		DetonatorScript.instance.InitPos();


		GameVars.endSequenceTimeMultiplier = 1f;

		//SetDistance Meter State

		UIManager.instance.ShowTopButtons(true);
		UIManager.instance.ShowCustomiseButton(false);

		UIManager.instance.ShowMiniGameButton(false);


		Debug.LogWarning("MoMo FTUE 00000000004");


		// Shows one completed-set screen per entry, always taking the front of the list, with
		// music paused. The list is nulled at the end so it isn't replayed.
		if(GameVars.setsUnlocked != null && GameVars.setsUnlocked.Count > 0){
			yield return new WaitForSeconds(0.6f);
			MusicManager.instance.Pause();
			while(GameVars.setsUnlocked.Count > 0){
				GameObject completedSetObject = Instantiate(Resources.Load<GameObject>("Prefabs/CompletedSet"));
				CompletedSets completedSetCanvas = completedSetObject.GetComponent<CompletedSets>();
				completedSetCanvas.setToShow = GameVars.setsUnlocked[0];
				showingCompletedSets = true;
				while(showingCompletedSets){
					yield return new WaitForSeconds(1f);
				}

				GameVars.setsUnlocked.RemoveAt(0);
			}

			MusicManager.instance.Play();
			GameVars.setsUnlocked = null;
		}

		Debug.LogWarning("MoMo FTUE 00000000003");


		// When the active character's category reports 3 unlocked, the won grindable is unlocked
		// and selected directly and a set-complete screen is shown; otherwise the normal unlock
		// screen is used. Analytics are logged either way, and the id is cleared afterwards so it
		// isn't granted twice.
		if(GameVars.wonGrindableInRun != ""){
			if(Series.GetSetStat(Series.GetCategory(GameVars.activeCharacterData.categoryID).id).unlocked == 3){
				MusicManager.instance.Pause();
				InventoryManager.instance.UnlockGrindable(GameVars.wonGrindableInRun);
				InventoryManager.instance.SelectGrindable(GameVars.wonGrindableInRun);
				Instantiate(Resources.Load<GameObject>("Prefabs/CompletedSet"));
				showingCompletedSets = true;
				while(showingCompletedSets){
					yield return new WaitForSeconds(1f);
				}
				MusicManager.instance.Play();
			} else {
				UnlockCharacter(GameVars.wonGrindableInRun);
			}
			AnalyticsManager.instance.UnlockItem(GameVars.wonGrindableInRun,"Grindable",UnlockLocation.INRUN, 1);
		}

		GameVars.wonGrindableInRun = "";



		Debug.LogWarning("MoMo FTUE 00000000002");
		// The chest game opens when exactly 3 keys are saved and blocks until its flag clears.
		// showKeyGame is then reset, so the later !showKeyGame checks pass whenever they are
		// reached.
		bool showKeyGame = SaveData.instance.myData.keyCount == 3;
		if(showKeyGame){
			ChestMiniGameManager.instance.Init();
			GameVars.showingChestGame = true;
			while(GameVars.showingChestGame){
				yield return null;
			}
			showKeyGame = false;
		}


		Debug.LogWarning("MoMo FTUE 00000000001");

		InitObjects();

		EndScoreScript.instance.HideEndScore();
		DistanceScoreEnd.instance.HideKeyEnd();

		GameVars.canCollectDestructionBonus = true;

		DestructionScript.instance.Init();



		// Distance resets before the run becomes active, so earnings and score start from zero.
		GameVars.distance = 0;
		GameVars.gameActive = true;



		yield return new WaitForSeconds(0.5f);

		if(GameTests.instance.autoPlay){
			AutoUpgrade();
		}

		// Checked after a 0.5 s pause; if the earnings panel opens, setup blocks until it is
		// collected.
		CheckForOfflineEarnings();

		while(showingOfflineEarnings){
			yield return new WaitForSeconds(1f);
		}

		//Get Current Score for upgrade cost
			int powerLevel = InventoryManager.instance.GetGrindStat(GrindStat.Power);
			if(FTUE.IsStep(FTUE_STEP.Upgrade)){
				//Upgrade Cost for power
				int powerCost = UpgradeCost.GetCost(GrindStat.Power, powerLevel);
				// Compares against scAmount, which was read before any offline reward was paid.
				if(scAmount >= powerCost){
					UIManager.instance.ShowHand();
				}
			}

		UIManager.instance.ShowBlackoutUnder(false);
		UIManager.instance.ShowLogo(false);


		// Update sees this change on its next frame and fires GameStateChanged.
		gameState = GameState.AwaitingPower;
		hasExploded = false;

		sessionPlays++;

		// Marks a diamond run when the saved run count equals the configured count, or always in
		// test mode.
		GameVars.hcRun = SaveData.instance.myData.hcRunCount == GameSettings.instance.diamondRunCount;

		if(GameTests.instance.isHCRun){
			GameVars.hcRun = true;
		}

		if(!GameVars.startedMusic){
			GameVars.startedMusic = true;
			MusicManager.instance.SetActiveLoop(0);
		}

		int sc = InventoryManager.instance.GetCurrency(GameCurrency.SC);

		int upgradeCost = UpgradeCost.GetCost(GrindStat.Power,powerLevel);

		bool canAfford = sc >= upgradeCost;
		// A free power upgrade is offered after two or more runs without a high score, while fewer
		// than 6 ad upgrades have been used and Power is unaffordable. Both branches fire
		// LevelChanged so listeners refresh.
		if(GameVars.noHighScoreCount >= 2 && SaveData.instance.myData.freeUpgradeAds < 6 && !canAfford){
			GameVars.freePowerUpgrade = true;
			GameVars.noHighScoreCount = 0;
			EventManager.TriggerEvent("LevelChanged");
		} else {
			GameVars.freePowerUpgrade = false;
			EventManager.TriggerEvent("LevelChanged");
		}

		//CALL FREE GIFT FIRST TIME ONLY
		if(!showKeyGame && FTUE.IsStep(FTUE_STEP.EndOfFTUE) && !SaveData.instance.myData.seenFreeGiftOptIn && SaveData.instance.myData.hits >= 10){
			Instantiate(Resources.Load<GameObject>("Prefabs/Free Gift Tomorrow"));
			GameVars.showingFreeGiftTomorrow = true;
			while(GameVars.showingFreeGiftTomorrow){
				yield return null;
			}
			SaveData.instance.myData.seenFreeGiftOptIn = true;
		}


		//CALL DAILY GIFT IN A SUBSEQUENT TEST
		if((GameTests.instance.testDailyGift && !GameTests.testHasRan) || (SaveData.instance.myData.seenFreeGiftOptIn && System.DateTime.Now > SaveData.instance.myData.giftTime && !SaveData.instance.myData.hadDailyGift)){
			GameTests.testHasRan = true;
			List<Gift> gifts = new List<Gift>();
			gifts.Add(new Gift(GameCurrency.HC,75));
			int amountSC = GetCoinReward() * 2;
			gifts.Add(new Gift(GameCurrency.SC, amountSC));

			//Random grindable
			List<string> grindableID = GrindablePages.GetGrindableIDsForPrizes(1);
			string resID =  (grindableID.Count == 1) ?  grindableID[0] : null;

			if(resID != null){
				gifts.Add(new Gift(resID,true));
			}


			MultiGift giftsToGive = new MultiGift(gifts);
			GiftManager.instance.AddGift(giftsToGive);
			SaveData.instance.myData.hadDailyGift = true;
		}

		if(!showKeyGame)
		{
		// Keeps handing out queued gifts, checking once a second until GiftManager reports none
		// left.
		while(GiftManager.instance.IsGivingGifts()){
			GiftManager.instance.GiveGifts();
			while(GiftManager.instance.IsGivingGifts()){
				yield return new WaitForSeconds(1f);
			}
		}
		}



		// The spend prompt needs enough HC for a common grindable, at least the second run this
		// session, and gamePrompt at or below 0. gamePrompt counts down each run and is reset to 0
		// when HC is short.
		bool canShowVideoWatch = InventoryManager.instance.GetCurrency(GameCurrency.HC) >= GetPrice(ItemValue.CommonGrindable).amount;

		if(canShowVideoWatch && GameVars.runsThisSession >= 2 && GameVars.gamePrompt <= 0){
			//Show engine text to spend all your HC!
			GameObject gm = Instantiate(Resources.Load<GameObject>("Prefabs/GameModal"));
			gm.GetComponent<GameModal>().Init(1);
		}
		GameVars.gamePrompt--;
		if(!canShowVideoWatch){
			GameVars.gamePrompt = 0;
		}



		UIManager.instance.ShowTabs();



		int oldBatNumber = SaveData.instance.myData.batNumber;
		int currentScore = SaveData.instance.myData.highScore;

		int newBatNumber = 0;

		// Every threshold at or below the high score sets the bat number to its index plus one.
		// With levels [100, 500, 2000] and score 600 the result is 2; a score of 3000 gives 3,
		// which the clamp reduces to 2.
		for (int i = 0; i < batLevels.Count; i++)
		{
			if(currentScore >= batLevels[i]){
				newBatNumber = i + 1;
			}
		}

		newBatNumber = Mathf.Clamp(newBatNumber,0,GameSettings.instance.batLevels.Count - 1);

		// The saved batNumber isn't updated here, so this compares against the last value stored
		// elsewhere.
		if(newBatNumber > oldBatNumber){
			GameVars.newBatUnlocked = true;
		}

		if(!showKeyGame)
		{
			if(GameVars.newBatUnlocked){
				Instantiate(Resources.Load<GameObject>("Prefabs/NewBatModal"));

				GameVars.newBatUnlocked = false;
				GameVars.gamePrompt = 0;
			}
			UIManager.instance.NoTouch(false);
		}




		yield return new WaitForSeconds(0.15f);

		// The customise and mini-game buttons appear only when the character isn't mid-animation.
		if(!GameVars.characterInFlightAnimation){
			UIManager.instance.ShowCustomiseButton(true);
			if(CanAffordItem(ItemValue.MiniGame)){
				UIManager.instance.ShowMiniGameButton(true);
			}
			AudioManager.instance.Play("pop01");
		}

		if(GameTests.instance.openSetCompleteScreen){
			yield return new WaitForSeconds(2f);
			MusicManager.instance.Pause();
			Instantiate(Resources.Load<GameObject>("Prefabs/CompletedSet"));
		}



		Destroy(highScoreLine);
		// The high-score line appears only after a positive score, and the last-go line only when
		// the last score differs from the high score.
		if(currentScore > 0){
			highScoreLine = Instantiate(Resources.Load<GameObject>("Prefabs/HighScoreCanvas"));

		}

		Destroy(lastScoreLine);
		int lastScore = SaveData.instance.myData.lastScore;
		if(lastScore > 0 && lastScore != currentScore){
			lastScoreLine = Instantiate(Resources.Load<GameObject>("Prefabs/LastGoCanvas"));

		}

		// A prize id takes precedence over a random locked legendary; empty, null or "null"
		// results leave inGameGrindableID unchanged.
		string chosenGrindable = GrindablePages.GetRandomLockedCharacter(GrindableType.Legendary);

		List<string> resIDs = GrindablePages.GetGrindableIDsForPrizes(1);
		if(resIDs.Count == 1){
			chosenGrindable = resIDs[0];
		}

		if(chosenGrindable != null && chosenGrindable != "" && chosenGrindable != "null"){
			inGameGrindableID = chosenGrindable;
		}

		GameVars.hcAtStartOfRun = InventoryManager.instance.GetCurrency(GameCurrency.HC);

		print($"GameVars.hcAtStartOfRun {GameVars.hcAtStartOfRun}");
	}

	/// <summary>
	/// Returns the current Power upgrade cost scaled by a random 0.8 to 1.2 and rounded; a cost of
	/// 500 gives 400 to 600.
	/// </summary>
	public int GetCoinReward(){
		int powerLevel = InventoryManager.instance.GetGrindStat(GrindStat.Power);
		return Mathf.RoundToInt(UpgradeCost.GetCost(GrindStat.Power,powerLevel) * Random.Range(0.8f,1.2f));
	}

	/// <summary>
	/// Checks affordability only; no currency is deducted in this method.
	/// </summary>
	public void MiniGameButton(){
		if(CanAffordItem(ItemValue.MiniGame)){
			AudioManager.instance.Play("cash");
			StartCoroutine(OpenGrabber());
		} else {
			AudioManager.instance.Play("noScoreIncrease");
		}
	}

	/// <summary>
	/// The game is spawned 0.2 s into the transition, while the screen is covered, and the
	/// transition opens 2 s later.
	/// </summary>
	private IEnumerator OpenGrabber(){
		TransitionManager.instance.DoTransitionIn();
		yield return new WaitForSeconds(0.2f);
		Instantiate(Resources.Load<GameObject>("Prefabs/GrabberGame"));
		yield return new WaitForSeconds(2f);
		TransitionManager.instance.DoTransitionOut();
	}


	/// <summary>
	/// Only locked secrets are unlocked, so repeat finds don't re-log analytics or fire the count
	/// event.
	/// </summary>
	public void UnlockSecret(int _secretGameNum, int _secretNum){
		if(!GrindablePages.IsSecretGrindableUnlocked(_secretGameNum,_secretNum)){
			string id = GrindablePages.GetSecretGrindableID(_secretGameNum,_secretNum);
			UnlockCharacter(id);
			AnalyticsManager.instance.UnlockItem(id,"Grindable",UnlockLocation.SECRET);
			EventManager.TriggerEvent("UpdateSecretGrindableCount");
		}
	}

	/// <summary>
	/// Prize types other than Grindable, HC and SC are ignored.
	/// </summary>
	public void GivePrize(GamePrize _prize){
		if(_prize.myType == PrizeType.Grindable){
			UnlockCharacter(_prize.grindableID);
		} else if(_prize.myType == PrizeType.HC || _prize.myType == PrizeType.SC){
			GiftManager.instance.AddGift(new Gift(_prize.currency, _prize.currencyAmount));
			GiftManager.instance.GiveGifts();
		}


	}

	public void Swing(){
		StartCoroutine(SwingSequence());
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the 0.5 s swing plus a 0.1 s margin stretches under slow
	/// motion.
	/// </summary>
	private IEnumerator SwingSequence(){
		EventManager.TriggerEvent("SwingAnimation");
		float swingTime = 0.5f;

		yield return new WaitForSeconds(swingTime + 0.1f);
		EventManager.TriggerEvent("Launch");
		CameraScript.instance.SetFocus(CameraFocus.Gameplay);
		UIManager.instance.ShowCustomiseButton(false);
		UIManager.instance.ShowMiniGameButton(false);
		UIManager.instance.ShowTopButtons(false);
	}

	/// <summary>
	/// Resets the time target to 1 without the instant flag, so FixedUpdate eases back to normal
	/// speed.
	/// </summary>
	public void EndOfRun(){
		instance.SetGameTime(1f);
		gameState = GameState.EndScreen;
		GameVars.gameActive = false;
		AnalyticsManager.instance.UploadEvents();
	}


	private IEnumerator AutoEndRun(){
		yield return new WaitForSeconds(1f);
		EventManager.TriggerEvent("ExplodeCharacter");
	}


	public void CollectEarnings(bool _isDouble){
		CollectEarnings(_isDouble,false);
	}


	/// <summary>
	/// _isDouble triples the base earnings, so 200 becomes 600, and it also pays bonus gems.
	/// Offline collection skips the scene reload.
	/// </summary>
	public void CollectEarnings(bool _isDouble, bool _isOffline){


		int amount = EndEarningsScript.instance.earningsAmount;

		if(_isDouble){
			amount *= 3;
		} else {

			GameVars.noDoublerCollectCount++;
		}


		InventoryManager.instance.IncrementCurrency(GameCurrency.SC, amount);
		if(_isDouble && GameVars.bonusGems > 0){
			GameVars.noDoublerCollectCount = 0;
			InventoryManager.instance.IncrementCurrency(GameCurrency.HC, GameVars.bonusGems);
		}

		GameVars.bonusGems = 0;
		GameVars.runEarnings = 0;
		EndEarningsScript.instance.Hide();
		UIManager.instance.ShowBlackout(false);

		if(!_isOffline){
			instance.ReloadScene();
		}
	}


	///.Bat smash animation
	private void ExplodeCharacter(){
		// Repeated explode events in one run are ignored until InitGameplaySequence resets
		// hasExploded.
		if(!hasExploded){
			UIManager.instance.ShowCurrencyAndKeys(true,0.1f);

			hasExploded = true;
			endRoutine = StartCoroutine(EndRunSequence());
		}
	}

	/// <summary>
	/// Shortens the end-sequence waits to 10%, except in key runs so the key reveal keeps its
	/// timing.
	/// </summary>
	private void SkipEnd(){
		if(!GameVars.gotKeyInRun){
			GameVars.endSequenceTimeMultiplier = 0.1f;
		}
	}

	/// <summary>
	/// Multiplier = clamp(0.2523 × (1 − 0.01 × Power), 0.05, 0.3). At Power 1 it is about 0.2498,
	/// so distance 1000 earns 250. At Power 85 it would be 0.0378, which is raised to 0.05. The
	/// result is also stored in runEarnings.
	/// </summary>
	public int GetEarnings(){
		 float limitedEarnings = 0;

		#region EarningsCap
		limitedEarnings = 0.2523f;
		#endregion

		int powerLevel = InventoryManager.instance.GetGrindStat(GrindStat.Power);
		float upgradeMultiplier = Mathf.Clamp(limitedEarnings * (1f - powerLevel * 0.01f),0.05f,0.3f);

		GameVars.runEarnings = Mathf.Abs(Mathf.RoundToInt(GameVars.distance * upgradeMultiplier));

		return GameVars.runEarnings;
	}

	public void TestDistance(){
		StartCoroutine(TestDistanceContinue());
	}

	/// <summary>
	/// Test helper: clears currencies and keys, adds a Power level, and runs the end sequence at 1%
	/// of normal timing.
	/// </summary>
	private IEnumerator TestDistanceContinue(){

		yield return new WaitForSeconds(0.2f);
		SaveData.instance.myData.sc = 0;
		SaveData.instance.myData.hc = 0;
		SaveData.instance.myData.keyCount = 0;
		InventoryManager.instance.IncrementGrindStat(GrindStat.Power,1);
		GameVars.endSequenceTimeMultiplier = 0.01f;
		StartCoroutine(EndRunSequence());

	}

	/// <summary>
	/// Earnings must be computed before the panel shows, since the panel reads runEarnings.
	/// </summary>
	public void AfterEndDelay(){

		GetEarnings();

		UIManager.instance.ShowBlackout(true);
		EndEarningsScript.instance.Show(DestructionScript.instance.GetScore());

	}

	/// <summary>
	/// Every wait scales with endSequenceTimeMultiplier, so SkipEnd shortens them. High scores and
	/// last scores are written to SaveData here but saved only when the scene reloads.
	/// </summary>
	private IEnumerator EndRunSequence(){

		if(FTUE.IsStep(FTUE_STEP.FirstRun)){
			FTUE.IncrementStep();
		}

		JumpsPanel.instance.Hide();
		DistanceBarScript.instance.BigScale(false);

		yield return new WaitForSeconds(1f *GameVars.endSequenceTimeMultiplier);

		GetEarnings();



		// The score is the distance rounded to an int; only a strictly greater value replaces the
		// high score.
		int theScore = Mathf.RoundToInt(GameVars.distance);

		bool isHighScore = false;

		if(theScore > SaveData.instance.myData.highScore){
			SaveData.instance.myData.highScore = theScore;

			isHighScore = true;

		}

		SaveData.instance.myData.lastScore = theScore;



		GameVars.canCollectDestructionBonus = false;

		EndScoreScript.instance.ShowEndScore(theScore,isHighScore);

		DestructionScript.instance.HideTitle();

		if(isHighScore){
			yield return new WaitForSeconds(1f * GameVars.endSequenceTimeMultiplier);
		}

		EndScoreScript.instance.AddBonus();

		// In a key run, the key reveal waits 1.5 s, plus 1 s more after a high score.
		if(GameVars.gotKeyInRun){
			if(isHighScore){
				yield return new WaitForSeconds(1f * GameVars.endSequenceTimeMultiplier);
			}
			yield return new WaitForSeconds(1.5f * GameVars.endSequenceTimeMultiplier);
			DistanceScoreEnd.instance.ShowEndKey();
		}

	}

	public void ChangeTime(float _timeMultiplier){
	}

	public void SetGameTime(float _timeMultiplier){
		SetGameTime(_timeMultiplier,false);
	}

	/// <summary>
	/// The upper clamp grows with Power: level 2 allows up to 10×. _instant skips easing by setting
	/// Eased directly.
	/// </summary>
	public void SetGameTime(float _timeMultiplier, bool _instant){
		timeEased.Actual = Mathf.Clamp(_timeMultiplier,0.01f,5f * InventoryManager.instance.GetGrindStat(GrindStat.Power));
		if(_instant){
			timeEased.Eased = timeEased.Actual;
		}
	}


	public void ReloadScene(){
		StartCoroutine(ReloadSceneSequence(false, false));
	}

	public void ReloadSceneWithoutTransitionIn(bool _restartMusic){
		StartCoroutine(ReloadSceneSequence(_restartMusic,true));
	}

	public void ReloadScene(bool _restartMusic){
		StartCoroutine(ReloadSceneSequence(_restartMusic,false));
	}

	public void ReloadScene(bool _restartMusic, bool noTransitionIn){
		StartCoroutine(ReloadSceneSequence(_restartMusic,noTransitionIn));
	}

	/// <summary>
	/// Saves first, waits 0.5 s for the transition, then blocks touch and reloads the active scene.
	/// This object survives the reload and restarts gameplay setup 0.25 s later.
	/// </summary>
	public IEnumerator ReloadSceneSequence(bool _restartMusic, bool noTransitionIn){

		if(!noTransitionIn){
			TransitionManager.instance.DoTransitionIn();
		}
		UIManager.instance.ShowGameplayButtons(false);
		UIManager.instance.ShowCustomiseButton(false);

		SaveData.instance.Save();

		gameState = GameState.Reloading;
		yield return new WaitForSeconds(0.25f);
		yield return new WaitForSeconds(0.25f);
		UIManager.instance.NoTouch(true);
		UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		yield return new WaitForSeconds(0.25f);
		initGameplayRoutine = StartCoroutine(InitGameplaySequence());
		gameState = GameState.Idle;


		yield return new WaitForSeconds(0.5f);
		TransitionManager.instance.DoTransitionOut();

		if(_restartMusic){
		MusicManager.instance.Play();
		}

	}

	public void StopInitRoutine(){
		if(initGameplayRoutine != null){
			StopCoroutine(initGameplayRoutine);
		}

	}

	/// <summary>
	/// Fires GameStateChanged on a state change, turns the first new touch or mouse press into a
	/// world point, and detects shakes.
	/// </summary>
	void Update ()
	{



		if(currentState != gameState){
			EventManager.TriggerEvent("GameStateChanged");
			currentState = gameState;
		}


		bool isTouch= false;

		Vector2 pos = Vector2.zero;


		if(Input.touchCount>0){
			Touch touch= Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began){
				isTouch = true;
				pos = touch.position;

			}
		}
		if(Input.GetMouseButtonDown(0)){
			//Workaround mouse input
			isTouch = true;
			pos = Input.mousePosition;
		}


		if(isTouch){
			// The camera's negated z is used as depth, so the point is projected at the camera's
			// distance from z = 0.
			Vector3 clickPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x,pos.y,-Camera.main.transform.position.z));
			instance.TouchScreenInGameplay(clickPos);
		}

		if(Input.acceleration.sqrMagnitude >= sqrShakeDetectionThreshold
            && Time.unscaledTime >= (timeSinceLastShake + MinShakeInterval))
        {
            EventManager.TriggerEvent("ShakeDevice");
            timeSinceLastShake = Time.unscaledTime;
        }
	}

	void FixedUpdate(){
		timeEased.GetEased(0.9f);
		GameVars.timeScale = timeEased.Eased;

		float zoomMod = GameVars.playerZoomTimeScale * 0.9f;
		// Zoom lowers time scale on top of easing: eased 1 with a zoom value of 0.5 gives 0.55.
		// The fixed step scales with it, so physics keeps 50 steps per real second; voice ignores
		// zoom.
		Time.timeScale = timeEased.Eased * (1 - zoomMod);
		MusicManager.instance.SetMusicSpeed(timeEased.Eased * (1 - zoomMod));
		VoiceManager.instance.SetVoiceSpeed(timeEased.Eased);
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}


}
