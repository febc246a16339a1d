/*
 * Runs a chest-picking bonus round in which a panel slides in over a dimmed screen and three keys
 * are handed out. Each RemoveKey call removes one key icon. Init sets up fixed HC amounts, SC
 * amounts scaled from the coin reward, and a last chest holding either a character or 50 HC. When
 * a character is offered, it is first shown large, dropped into chest 4, and the chests are then
 * shuffled. When the keys run out, the round either offers a rewarded video for three more keys or
 * closes, and closing applies any pending character unlock and restores the main UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ChestMiniGameManager : MonoBehaviour
{

	public static ChestMiniGameManager instance;

	public GameObject grindablePrefab;
	public RectTransform gameTransform;
	public Image blackout;
	public Image flashImage;
	public Text HCText;
	public Text SCText;
	/// <summary>
	/// Init fills the chests by index from the prize list and then sets the last chest's special
	/// prize; OpenSequence uses index 4 as the chest the character drops into and as the point the
	/// shuffle starts from.
	/// </summary>
	public List<ChestScript> chest;
	/// <summary>
	/// Key icons; icon n-1 lights when the key count becomes n.
	/// </summary>
	public List<SVGImage> keys;

	public Transform grindableParent;
	public GameObject continueButton;
	public GameObject noThanksButton;
	public SVGImage gemReward;

	public Text grindableName;
	public Text completeSetText;
	public Text completeSetText2;

	GrindableUI bigGrindable;

	/// <summary>
	/// Kept so OpenSequence and HidePanelSequence can stop the endless complete-set blinking.
	/// </summary>
	Coroutine flashTextRoutine;
	List<Price> currencyPrizeList;

	/// <summary>
	/// Keys spent since Init; at 9, the round closes instead of offering another video.
	/// </summary>
	int usedKeys;

	public GameObject sparkleObject;

	private GameObject grindableObject;

	/// <summary>
	/// True when the prize character's set already had 3 unlocked; in HidePanelSequence it chooses
	/// the set-complete unlock path.
	/// </summary>
	private bool isLastGrindable;

	/// <summary>
	/// Also hides the game root until Init shows it.
	/// </summary>
	void Start ()
	{
		instance = this;
		gameTransform.gameObject.SetActive (false);

	}

	/// <summary>
	/// Tween callback for vertical position: SlideIn bounces from y=2000 to 0 in 0.5 s, and
	/// SlideOut returns to 2000 in 0.2 s.
	/// </summary>
	void ChangeGamePos (float _pos)
	{
		gameTransform.anchoredPosition = new Vector2 (0, _pos);
	}

	void SlideIn ()
	{
		LD.ValueTo (ChangeGamePos, iTween.Hash ("time", .5f, "from", 2000f, "to", 0f, "onupdate", "ChangeGamePos", "easetype", iTween.EaseType.easeOutBounce));
	}

	void SlideOut ()
	{
		LD.ValueTo (ChangeGamePos, iTween.Hash ("time", .2f, "from", 0f, "to", 2000f, "onupdate", "ChangeGamePos", "easetype", iTween.EaseType.easeInQuad));
	}


	/// <summary>
	/// One second after the panel starts showing, resets the saved key count to 0 and hands out
	/// three keys; passing true leaves the chests locked, because Init or OpenSequence unlocks
	/// them.
	/// </summary>
	IEnumerator InitSequence ()
	{
		StartCoroutine (ShowPanelSequence ());
		yield return new WaitForSeconds (1f);
		SaveData.instance.myData.keyCount = 0;
		SaveData.instance.Save ();
		EventManager.TriggerEvent ("UpdateKeyUI");
		StartCoroutine (GiveNewKeysSequence(true));
	}

	public void EnableChests (bool _cond)
	{
		for (int i = 0; i < chest.Count; i++) {
			chest [i].EnableChest (_cond);
		}
	}

	public void AddKey ()
	{
		
		StartCoroutine (AddKeySequence ());
	}

	/// <summary>
	/// Increments the shared count first, so the new count n picks icon n-1 and sound "key"+n; the
	/// third key lights keys[2].
	/// </summary>
	IEnumerator AddKeySequence ()
	{
		GameVars.chestKeys++;
		int keyNum = GameVars.chestKeys;
		keys [keyNum - 1].enabled = true;
		LD.ScalePop(keys [keyNum - 1].gameObject);
		AudioManager.instance.Play ("key" + (keyNum));

		yield return new WaitForSeconds (.05f);

	}

	/// <summary>
	/// Decrements first, so the icon at the new count is the one just spent: with 3 keys, the first
	/// use hides keys[2]. At zero keys, the round closes after 2 s if nine keys have been used or
	/// no video is ready; otherwise the chests lock and the continue and no-thanks buttons appear.
	/// </summary>
	IEnumerator RemoveKeySequence ()
	{
		GameVars.chestKeys--;
		int collectedKeys = GameVars.chestKeys;
		LD.ScalePop (keys [collectedKeys].gameObject);
		yield return new WaitForSeconds (.05f);
		keys [collectedKeys].enabled = false;
		if (GameVars.chestKeys == 0) {

			bool video = Yodo1SdkManager.Instance.VideoIsReady ();
			if (usedKeys == 9 || video == false) {
				yield return new WaitForSeconds (2f);
				StartCoroutine (HidePanelSequence ());
			} else {
				EnableChests (false);
				ShowAdButton (true);
			}
		}
	}

	/// <summary>
	/// Zeroes the count before adding, so the three AddKey calls light icons 0, 1 and 2, staggered
	/// 0.05 s apart.
	/// </summary>
	IEnumerator GiveNewKeysSequence (bool fromInit)
	{
		GameVars.chestKeys = 0;
		ShowAdButton (false);
		for (int i = 0; i < 3; i++) {
			AddKey ();
			yield return new WaitForSeconds (.05f);

		}
		if (!fromInit) {
			EnableChests (true);
		}
	}

	/// <summary>
	/// usedKeys is counted before the removal runs, so RemoveKeySequence sees the updated total
	/// when the count reaches zero.
	/// </summary>
	public void RemoveKey ()
	{
		usedKeys++;
		StartCoroutine (RemoveKeySequence ());
	}

	public void Flash ()
	{
		StartCoroutine (FlashSequence ());
	}

	public void ChangeFlashAlpha (float _alpha)
	{
		var c = Color.white;
		c.a = _alpha;
		flashImage.color = c;
	}

	/// <summary>
	/// Shows a white overlay and fades its alpha from 1 to 0 over 0.2 s, then hides it.
	/// </summary>
	IEnumerator FlashSequence ()
	{
		flashImage.enabled = true;
		LD.ValueTo (ChangeFlashAlpha, iTween.Hash ("time", .2f, "from", 1f, "to", 0f, "onupdate", "ChangeFlashAlpha"));
		yield return new WaitForSeconds (.2f);
		flashImage.enabled = false;
	}

	void ShowAdButton (bool _cond)
	{
		continueButton.SetActive (_cond);
		noThanksButton.SetActive (_cond);
	}

	/// <summary>
	/// Music resumes in the callback whatever the outcome; only a SUCCESSFUL result logs completion
	/// and grants three keys with chests unlocked.
	/// </summary>
	public void GiveMoreKeys ()
	{
		MusicManager.instance.Pause ();
		AdvertManager.instance.ShowRewardedVideo (StartMoreKeysSequence);
	}

	void StartMoreKeysSequence(Yodo1AdvertState state)
	{
		MusicManager.instance.Play ();
		if (state != Yodo1AdvertState.SUCCESSFUL) {
			return;
		}
		AnalyticsManager.instance.LogAdvertComplete ("Chest game keys");
		StartCoroutine (GiveNewKeysSequence (false));
	}

	/// <summary>
	/// Mirrors the saved keyCount: icon i shows when i+1 &lt;= count, so a count of 2 lights icons
	/// 0 and 1. Chests unlock only when keys remain, and the ad buttons show only when none remain.
	/// </summary>
	void UpdateKeyUI ()
	{
		int keys = SaveData.instance.myData.keyCount;
		for (int i = 0; i < this.keys.Count; i++) {
			{
				this.keys [i].enabled = (i + 1 <= keys) ? true : false;
			}
		}
		EnableChests (keys > 0);
		ShowAdButton (keys == 0);
	}

	IEnumerator UseKey ()
	{
		int collectedKeys = SaveData.instance.myData.keyCount;
		LD.ScalePop (keys [collectedKeys + 1].gameObject);
		yield return new WaitForSeconds (.05f);
		keys [collectedKeys + 1].enabled = false;
	}

	IEnumerator UnlockKeySequence (int _keyNum)
	{
		yield return new WaitForSeconds (.25f);

	}

	public void Init ()
	{
		// Prizes in chest order; with a coin reward of 100, the SC chests hold 50, 25, 25 and 50.
		currencyPrizeList = new List<Price> ();
		currencyPrizeList.Add (new Price (GameCurrency.HC, 25));
		currencyPrizeList.Add (new Price (GameCurrency.HC, 5));
		currencyPrizeList.Add (new Price (GameCurrency.HC, 5));
		currencyPrizeList.Add (new Price (GameCurrency.HC, 5));

		int scPrize = GameManager.instance.GetCoinReward ();
		currencyPrizeList.Add (new Price (GameCurrency.SC, Mathf.RoundToInt (scPrize * .5f)));
		currencyPrizeList.Add (new Price (GameCurrency.SC, Mathf.RoundToInt (scPrize * .25f)));
		currencyPrizeList.Add (new Price (GameCurrency.SC, Mathf.RoundToInt (scPrize * .25f)));
		currencyPrizeList.Add (new Price (GameCurrency.SC, Mathf.RoundToInt (scPrize * .5f)));

		gameTransform.gameObject.SetActive (true);
		EnableChests (false);
		continueButton.SetActive (false);
		noThanksButton.SetActive (false);

		bool newSeries = false;
		bool overridenSeries = false;

		string grindableID = "null";
		string grindableSeriesID = "null";
		// Unless exactly one id comes back, both ids stay "null" and the last chest falls back to
		// 50 HC.
		List<string> GrindableIDsForPrizes = GrindablePages.GetGrindableIDsForPrizes(1);

		if (GrindableIDsForPrizes.Count == 1) {
			grindableID = GrindableIDsForPrizes [0];
			grindableSeriesID = Series.GetCharacterById (grindableID).categoryID;
		}

		// newSeries means the set already has at least one member unlocked; it enables the
		// complete-set effects below.
		if (grindableSeriesID != "null") {
			var internalSeries = Series.GetCategory (grindableSeriesID);
			var stat = Series.GetSetStat (internalSeries.id);
			if (stat.unlocked > 0) {
				newSeries = true;
			}
			isLastGrindable = stat.unlocked == 3;

			// Any set member with a secretGameNumber other than -1 that is still locked sets
			// overridenSeries, which suppresses those effects.
			if (internalSeries.hasSecret) {
				for (int i = 0; i < internalSeries.characters.Length; i++) {
					if (internalSeries.characters[i].secretGameNumber != -1 && !InventoryManager.instance.IsGrindableUnlocked(internalSeries.characters [i].id)) {
						overridenSeries = true;
					}
				}
			}
		}

		for (int i = 0; i < currencyPrizeList.Count; i++) {
			chest [i].Init (currencyPrizeList [i].currency, currencyPrizeList [i].amount);
		}

		// Replaced by the offered character's data; the later name check chooses between the
		// reveal sequence and unlocking the chests at once.
		CharacterData bigGrindableData = new CharacterData ();
		if (grindableID == null || grindableID == "null") {
			Destroy (grindableObject);
			gemReward.enabled = true;
			chest [chest.Count - 1].Init (GameCurrency.HC, 50);
		} else {
			gemReward.enabled = false;
			Destroy (grindableObject);
			chest [chest.Count - 1].Init (grindableID);
			// Small wobbling preview of the character under grindableParent, rebuilt on each Init.
			grindableObject = Instantiate (grindablePrefab);
			grindableObject.transform.SetParent (grindableParent);
			grindableObject.transform.localScale = Vector3.one * 0.55f;
			grindableObject.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			grindableObject.AddComponent<Wobble> ();

			bigGrindableData = Series.GetCharacterById (grindableID);
			grindableObject.GetComponent<GrindableUI> ().Init (bigGrindableData, true);
		}
		
		// Runs alongside the reveal below, which takes longer than the 1 s before keys are handed
		// out.
		StartCoroutine (InitSequence ());

		usedKeys = 0;

		if (bigGrindableData.name != null) {
			// Hides the first three key icons until InitSequence hands the keys out.
			for (int i = 0; i < 3; i++) {
				keys [i].enabled = false;
			}
			// Large copy of the character shown at 3x above the chests; OpenSequence shrinks it
			// into chest 4 and destroys it.
			GameObject grindableChestPrefab = Instantiate (grindablePrefab);
			grindableChestPrefab.AddComponent<Wobble> ();
			grindableChestPrefab.transform.SetParent (gameTransform);
			grindableChestPrefab.transform.localPosition = new Vector3 (0, 28, 0);
			bigGrindable = grindableChestPrefab.GetComponent<GrindableUI> ();
			bigGrindable.gameObject.SetActive (true);
			bigGrindable.Init (bigGrindableData, true);

			bigGrindable.transform.localScale = Vector3.one * 3;
			grindableName.enabled = true;
			grindableName.text = LanguageManager.instance.Get(bigGrindableData.name);

			// All chests are hidden and locked while the character is on show.
			for (int i = 0; i < chest.Count; i++) {
				chest [i].Show (false);
				chest [i].EnableChest (false);
			}

			if (newSeries && !overridenSeries) {
				flashTextRoutine = StartCoroutine (FlashCompleteSetText ());

				sparkleObject = Instantiate(Resources.Load<GameObject>("Particles/sparkleParticleSetComplete"));
				sparkleObject.transform.SetParent(gameTransform);
				sparkleObject.transform.localPosition = Vector2.zero;
			}



			StartCoroutine (OpenSequence ());
		} else {
			for (int i = 0; i < chest.Count; i++) {
				chest [i].EnableChest (true);
			}
		}
	}

	/// <summary>
	/// Toggles both texts every 0.2 s with no end; only StopCoroutine on flashTextRoutine stops it.
	/// </summary>
	IEnumerator FlashCompleteSetText ()
	{
		while (true) {
			completeSetText.enabled = !completeSetText.enabled;
			completeSetText2.enabled = !completeSetText2.enabled;
			yield return new WaitForSeconds (.2f);
		}
	}

	/// <summary>
	/// After 2 s, the character shrinks to 0.25 scale into the open chest 4, which then closes. All
	/// chests are stacked on chest 4's spot and moved ten times to in-place shuffles of their
	/// original positions. Each round takes 0.75 of the last, with a floor of 0.1125 s, giving
	/// 0.375, 0.281, 0.211, 0.158, 0.119, then 0.1125 s. Chests unlock only after the last round.
	/// </summary>
	IEnumerator OpenSequence ()
	{
		yield return new WaitForSeconds (2f);
		if (flashTextRoutine != null) {
			StopCoroutine (flashTextRoutine);
		}
		completeSetText.enabled = false;
		completeSetText2.enabled = false;

		grindableName.enabled = false;
		chest [4].Show (true);
		chest [4].Open (true);

		iTween.ScaleTo (bigGrindable.gameObject, iTween.Hash ("scale", Vector3.one * .25f, "time", .5f, "easetype", iTween.EaseType.easeInQuad));

		yield return new WaitForSeconds (.5f);
		LD.ScalePop (bigGrindable.gameObject, .25f);
		yield return new WaitForSeconds (.1f);
		Destroy (bigGrindable.gameObject);
		chest [4].Open (false);
		yield return new WaitForSeconds (.5f);
		List<Vector2> positions = new List<Vector2> ();
		for (int i = 0; i < chest.Count; i++) {
			RectTransform t = chest [i].gameObject.GetComponent<RectTransform> ();
			positions.Add (t.anchoredPosition);
			t.anchoredPosition = chest [4].transform.localPosition;
			chest [i].Show (true);
			chest [i].EnableChest (false);
		}
		yield return new WaitForSeconds (.5f);
		float time = .5f;
		for (int i = 0; i < 10; i++) {
			time *= 0.75f;
			time = Mathf.Clamp (time, .1125f, 1);
			LD.ShuffleList (positions);
			for (int j = 0; j < chest.Count; j++) {		
				iTween.MoveTo (chest [j].gameObject, iTween.Hash ("time", time, "x", positions [j].x, "y", positions [j].y, "easetype", iTween.EaseType.easeInOutQuad, "isLocal", true));
			}
			yield return new WaitForSeconds (time);
		}
		for (int i = 0; i < chest.Count; i++) {
			LD.ScalePop (chest [i].gameObject);
			chest [i].EnableChest (true);
		}
	}

	/// <summary>
	/// Tween callback that sets both currency labels to the same grey level, from 0.2 for dim to 1
	/// for white.
	/// </summary>
	public void ChangeTextColor (float _color)
	{
		HCText.color = new Color (_color, _color, _color, 1);
		SCText.color = new Color (_color, _color, _color, 1);

	}

	public void ChangeBlackoutAlpha (float _alpha)
	{
		Color c = new Color (0.2f, 0.2f, 0.2f, _alpha);
		blackout.color = c;
	}

	/// <summary>
	/// Over 0.1 s, fades the dark overlay to 0.8 alpha and brightens the labels while the panel
	/// slides in.
	/// </summary>
	IEnumerator ShowPanelSequence ()
	{
		blackout.enabled = true;
		LD.ValueTo (ChangeBlackoutAlpha, iTween.Hash ("time", .1f, "from", 0f, "to", .8f, "onupdate", "ChangeBlackoutAlpha"));
		LD.ValueTo (ChangeTextColor, iTween.Hash ("time", .1f, "from", .2f, "to", 1f, "onupdate", "ChangeTextColor"));
		SlideIn ();
		yield return new WaitForSeconds (2);


	}

	public void CloseGame ()
	{
		StartCoroutine (HidePanelSequence ());
	}

	/// <summary>
	/// Reverses the show tweens and slides the panel out. A pending GameVars.unlockCharacter is
	/// reported, then either unlocked and selected behind a screen transition with a CompletedSet
	/// prefab when isLastGrindable, or unlocked through GameManager and cleared.
	/// </summary>
	IEnumerator HidePanelSequence ()
	{
		Destroy (sparkleObject);
		if (flashTextRoutine != null) {
			StopCoroutine (flashTextRoutine);
		}
		LD.ValueTo (ChangeBlackoutAlpha, iTween.Hash ("time", .1f, "from", .8f, "to", 0f, "onupdate", "ChangeBlackoutAlpha"));
		LD.ValueTo (ChangeTextColor, iTween.Hash ("time", .1f, "from", 1f, "to", .2f, "onupdate", "ChangeTextColor"));
		yield return new WaitForSeconds (.1f);
		blackout.enabled = false;
		SlideOut ();

		if (GameVars.unlockCharacter != null && GameVars.unlockCharacter != "") {
			AnalyticsManager.instance.UnlockItem (GameVars.unlockCharacter, "Grindable", UnlockLocation.CHESTGAME, 1);

			GameManager.instance.StopInitRoutine ();

			// Raises gamePrompt to at least 1 without lowering a larger value.
			if (GameVars.gamePrompt <= 0) {
				GameVars.gamePrompt = 1;
			}
			if (isLastGrindable) {
				MusicManager.instance.Pause(); 

				TransitionManager.instance.DoTransitionIn ();

				yield return new WaitForSeconds (1f);

				InventoryManager.instance.UnlockGrindable (GameVars.unlockCharacter);
				InventoryManager.instance.SelectGrindable (GameVars.unlockCharacter);

				GameObject completedSetPrefab = Instantiate(Resources.Load<GameObject>("Prefabs/CompletedSet"));

				yield return new WaitForSeconds (.2f);

				TransitionManager.instance.DoTransitionOut ();
			} else {
				GameManager.instance.UnlockCharacter (GameVars.unlockCharacter);
				GameVars.unlockCharacter = null;
			}
		} 

		// Restores touch and the mini-game button, saves, and clears showingChestGame; the root is
		// deactivated 1 s later, after the 0.2 s slide-out.
		UIManager.instance.NoTouch (false);
		if (GameManager.instance.CanAffordItem (ItemValue.MiniGame)) {
			UIManager.instance.ShowMiniGameButton (true);
		}

		SaveData.instance.Save ();
		GameVars.showingChestGame = false;
		yield return new WaitForSeconds (1f);
		gameTransform.gameObject.SetActive (false);
	}


}
