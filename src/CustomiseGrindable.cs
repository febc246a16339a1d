/*
 * Drives one character slot in a customise row. Init fills the slot from CharacterData as locked
 * or unlocked and subscribes to the "SelectedGrindable" broadcast. Pointer events select
 * characters that are already unlocked, while GetCharacter and GetFirstCharacter unlock one and
 * start the unlock coroutine. That coroutine lifts the grindableUI child to screen centre, commits
 * the unlock to the inventory and save data, fires the refresh events, then flies it back. It ends
 * according to whether the grindable screen is unlocking several characters, the grabber game is
 * unlocking one, or neither. Jump and the rotation tweens use the transform and base Y cached in
 * Init, so Init must run before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The rows in the customise screens, can be locked until unlocked, or unlocked through an ad
public class CustomiseGrindable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public GameObject adWatchPrefab;
	public GameObject shineyPrefab;
	public Transform adWatchParent;
	public Sprite HCSprite;
	public Sprite SCSprite;
	public GrindableUI grindableUI;
	public Text displayName;
	public SVGImage bgImage;
	public SVGImage currencyIcon;
	public SVGImage circleImage;
	public Text currencyText;
	public SVGImage selectedImage;
	public Transform buttonContainer;
	public Text buttonText;
	public LDButton myButton;

	/// <summary>
	/// Copied from the character data in Init; GetCharacter charges the currency and price passed
	/// to it, not these.
	/// </summary>
	public GameCurrency myCurrency;
	public CustomiseRowScript myRow;
	public string myID;
	public int myPrice;

	/// <summary>
	/// While true, OnPointerUp ignores the tap; it is set only through SetRowLocked.
	/// </summary>
	public bool rowLocked;
	Transform grindableTransform;
	Transform myParent;

	CharacterData myData;

	/// <summary>
	/// Resting local Y of the grindable, cached in Init so that Jump offsets from a fixed base
	/// instead of from wherever the last tween left it.
	/// </summary>
	float grindableY;
	/// <summary>
	/// Created once and reused, so calling Init again, as the unlock steps do, does not add a
	/// second shine.
	/// </summary>
	GameObject shiney;

	// Set up the necessary references, and determine whether it's locked, and pick the appropriate appearance
	public void Init(CharacterData _data, bool unlocked)
	{
		grindableTransform = grindableUI.transform;
		grindableY = grindableTransform.localPosition.y;
		myData = _data;

		myID = myData.id;

		myCurrency = myData.priceCurrency;
		myPrice = myData.price;

		if (unlocked)
		{
			// Unlocked slots hide the price, the currency icon and the selection marker; the
			// marker comes back only through the SelectedGrindable handler.
			currencyText.enabled = false;
			selectedImage.enabled = false;
			currencyIcon.enabled = false;
			displayName.enabled = true;
			// The buy button starts hidden in both branches; SetRowLocked decides later whether to
			// show it.
			myButton.gameObject.SetActive(false);
			displayName.text = LanguageManager.instance.Get(_data.name);
		}
		else
		{
			myButton.gameObject.SetActive(false);

			displayName.enabled = true;
			// Locked characters show the localized "?" in place of their name.
			displayName.text = LanguageManager.instance.Get("?");
		}

		grindableUI.Init(_data, unlocked);

		grindableUI.doWobble = true;

		// Every slot listens, so one broadcast lets each slot recheck whether it is the selected
		// one; OnDestroy removes the listener.
		EventManager.StartListening("SelectedGrindable", SelectedGrindable);

		// Secret characters get a shine backdrop and a grey label: "(secret)" at 25% alpha while
		// locked, fully opaque once unlocked.
		if (myData.secretGameNumber != -1)
		{
			if (shiney == null) shiney = Instantiate(shineyPrefab);
			shiney.transform.SetParent(transform);
			// As the first sibling it draws behind the slot's other UI children.
			shiney.transform.SetAsFirstSibling();
			RectTransform tmpRT = shiney.GetComponent<RectTransform>();
			tmpRT.anchoredPosition = new Vector2(0, -15); ;

			// Sized from the screen width, e.g. a 1080 px wide screen gives 243 by 486.
			var side = Screen.width * .225f;
			tmpRT.sizeDelta = new Vector2(side, side * 2);

			if (!unlocked)
			{
				displayName.text = LanguageManager.instance.Get("(secret)");
				displayName.color = new Color(.2f, .2f, .2f, .25f);
			}
			else
			{
				displayName.color = new Color(.2f, .2f, .2f, 1f);
			}
		}
	}

	public void SetCompleted(bool _cond)
	{
		// In a completed set the name and marker turn uiDark and the circle black; otherwise the
		// two colours swap.
		Color c = _cond ? ColorSystem.Instance.Get("uiDark") : ColorSystem.Instance.Get("black");
		displayName.color = c;
		selectedImage.color = c;
		circleImage.color = !_cond ? ColorSystem.Instance.Get("uiDark") : ColorSystem.Instance.Get("black");
	}

	public void PulseButton()
	{
		// Nothing here stops this loop; it runs until the object is disabled or destroyed.
		StartCoroutine(PulseButtonSequence());
	}

	IEnumerator AutoSelect()
	{
		yield return new WaitForSeconds(1f);
		myButton.ShowDown();
		yield return new WaitForSeconds(.2f);
		myButton.ShowUp();
		GetCharacter(GameCurrency.HC, 0);
	}

	void ChangeY(float _y)
	{
		// x is forced to 0 and y is offset from grindableY, so an offset of 0 puts the grindable
		// back at rest.
		grindableTransform.localPosition = new Vector2(0, grindableY + _y);
	}

	public void Jump()
	{
		float t = .12f;
		float dist = 60;

		// A hop of 60 units: up over 0.12 s easing out, then the second tween, delayed by the same
		// 0.12 s, brings it back down easing in, 0.24 s in total.
		LD.ValueTo(ChangeY, iTween.Hash("time", t, "from", 0f, "to", dist, "onupdate", "ChangeY",
				   "easetype", iTween.EaseType.easeOutQuad));

		LD.ValueTo(ChangeY, iTween.Hash("delay", t, "time", t, "to", 0f, "from", dist, "onupdate", "ChangeY",
			  "easetype", iTween.EaseType.easeInQuad));

	}

	IEnumerator PulseButtonSequence()
	{
		while (true)
		{
			// Two pops 0.15 s apart, then a 0.65 s pause, giving a 0.8 s cycle.
			LD.ScalePop(myButton.gameObject);
			yield return new WaitForSeconds(.15f);
			LD.ScalePop(myButton.gameObject);
			yield return new WaitForSeconds(.65f);
		}
	}

	public void HideButton()
	{
		myButton.gameObject.SetActive(false);
	}

	void SelectedGrindable()
	{
		// Compares the inventory's selected id with this slot's id; only the matching slot shows
		// its marker and speaks.
		bool wasSelected = InventoryManager.instance.GetSelectedGrindable() == myData.id;
		selectedImage.enabled = InventoryManager.instance.GetSelectedGrindable() == myData.id;
		if (wasSelected) grindableUI.Speak();
	}

	#region Unlock Animation
	public void UnlockAnimation()
	{
		StartCoroutine(UnlockSequence());
	}

	public void ScalePopButton()
	{
		LD.ScalePop(myButton.gameObject);
	}

	void ChangeRotation(float _rot)
	{
		grindableTransform.localEulerAngles = new Vector3(0, 0, _rot);
	}

	/// <summary>
	/// Rocks the grindable through 0, 15, -15, 15 and 0 degrees in 0.125 s steps, about half a
	/// second; the trailing wait only delays the coroutine's end.
	/// </summary>
	IEnumerator Wobble()
	{
		float time = 0.125f;
		LD.ValueTo(ChangeRotation, iTween.Hash("time", time, "from", 0, "to", 15f, "onupdate", "ChangeRotation",
		  "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(time);
		LD.ValueTo(ChangeRotation, iTween.Hash("time", time, "from", 15f, "to", -15f, "onupdate", "ChangeRotation",
		  "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(time);
		LD.ValueTo(ChangeRotation, iTween.Hash("time", time, "from", -15, "to", 15f, "onupdate", "ChangeRotation",
		  "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(time);
		LD.ValueTo(ChangeRotation, iTween.Hash("time", time, "from", 15, "to", 0, "onupdate", "ChangeRotation",
		  "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds(1f);
	}



	IEnumerator UnlockSequence()
	{
		// Fast test animations cut every multiplied wait to a tenth, and quick unlock scales it by
		// a further 0.75 and skips the build-up below, e.g. 1 × 0.75 = 0.75, or 0.1 × 0.75 =
		// 0.075.
		float timeMultiplier = GameTests.instance.fastAnimations ? .1f : 1f;

		GameVars.justUnlockedCharacter = myData.id;

		GameVars.blood1 = myData.blood1;

		if (GameSettings.instance.quickUnlock)
		{
			timeMultiplier *= .75f;
		}
		else
		{
			// At full speed the build-up lasts 1 + 1 + 0.5 + 0.1 = 2.6 s of cleaning sounds and
			// wobbles with the music paused.
			MusicManager.instance.Pause();
			AudioManager.instance.Play("windowClean01");
			StartCoroutine(Wobble());
			yield return new WaitForSeconds(1f * timeMultiplier);

			AudioManager.instance.Play("windowClean02");
			StartCoroutine(Wobble());
			yield return new WaitForSeconds(1f * timeMultiplier);
			AudioManager.instance.Play("windowClean03");
			StartCoroutine(Wobble());
			yield return new WaitForSeconds(.5f * timeMultiplier);
			AudioManager.instance.Play("balloonCreak");
			yield return new WaitForSeconds(.1f * timeMultiplier);
		}

		ChangeScale(3f);

		LD.ValueTo(ChangeRotation, iTween.Hash("time", 2f * timeMultiplier, "from", 0, "to", 20, "onupdate", "ChangeRotation",
		  "easetype", iTween.EaseType.easeInOutQuad));

		Vector2 currentPos = grindableUI.transform.localPosition;
		Vector2 newPos = new Vector2(Screen.width * .5f, Screen.height * .5f);
		var startParent = grindableUI.transform.parent;
		myParent = grindableUI.transform.parent;
		// Reparents to the ninth ancestor, a depth fixed by the prefab hierarchy, so changing how
		// rows are nested changes where this lands; the original parent is kept in myParent for
		// the return.
		grindableUI.transform.SetParent(grindableUI.transform.parent.parent.parent.parent.parent.parent.parent.parent.parent);//The 9th parent
		ChangePos(newPos);
		yield return new WaitForSeconds(.5f * timeMultiplier);

		LD.ScalePop(grindableUI.gameObject, 3f);

		grindableUI.alwaysSmile = true;
		// Re-running Init redraws the slot as unlocked; the shine is reused, not duplicated.
		Init(myData, true);
		grindableUI.doWobble = false;
		grindableUI.SetSmile();

		TransitionManager.instance.DoTransitionOut();

		// The unlock is committed mid-animation: the inventory unlock and selection are saved
		// before the refresh events, so listeners such as the row counters read the new state.
		EventManager.TriggerEvent("UnlockAnimationGrindScreen");
		InventoryManager.instance.UnlockGrindable(myData.id);
		InventoryManager.instance.SelectCharacter(myData.id);
		SaveData.instance.Save();
		EventManager.TriggerEvent("UpdateGrindableScreen");
		EventManager.TriggerEvent("ChangeSeries");

		displayName.enabled = true;
		// The "?" stays until the fly-back finishes and the real name replaces it further down.
		displayName.text = LanguageManager.instance.Get("?");
		AudioManager.instance.Play("pop01");
		yield return new WaitForSeconds(.1f * timeMultiplier);

		grindableUI.Speak();
		yield return new WaitForSeconds(.5f * timeMultiplier);

		Vector2 tmp = grindableUI.transform.position;
		// The fly-back target is the original parent's world position, because the grindable is
		// still parented under the distant ancestor.
		currentPos = startParent.position;
		grindableUI.transform.position = tmp;
		Vector2 tmp2 = grindableUI.transform.localPosition;

		// The move, the rotation from 20 back to 0 and the shrink from the current scale to 0.8
		// all run for the same second, so they finish together.
		iTween.MoveTo(grindableUI.gameObject, iTween.Hash("time", 1f * timeMultiplier, "position", (Vector3)currentPos, "easetype", iTween.EaseType.easeInOutQuad));
		LD.ValueTo(ChangeRotation, iTween.Hash("time", 1f * timeMultiplier, "from", 20, "to", 0, "onupdate", "ChangeRotation", "easetype", iTween.EaseType.easeInOutQuad));

		LD.ValueTo(ChangeScale, iTween.Hash("time", 1f * timeMultiplier, "from", grindableUI.transform.localScale.x, "to", .8f, "onupdate", "ChangeScale", "easetype", iTween.EaseType.easeInOutQuad));



		yield return new WaitForSeconds(1f * timeMultiplier);

		LD.ScalePop(grindableUI.gameObject, .8f);

		displayName.text = LanguageManager.instance.Get(myData.name);

		// The waits in these endings are not scaled by timeMultiplier.
		if (GrindableScreen.instance != null && GrindableScreen.instance.unlockingMultiples)
		{
			// Only this branch puts the grindable back under its row; the others end by destroying
			// the grindable screen or reloading the scene.
			yield return new WaitForSeconds(.25f);
			grindableUI.transform.SetParent(myParent);
			GrindableScreen.instance.UnlockAMultipleCharacter();
		}
		else if (GrabberGame.instance != null && GrabberGame.instance.unlockingCharacter)
		{
			yield return new WaitForSeconds(1.5f);

			TransitionManager.instance.DoTransitionIn();

			yield return new WaitForSeconds(.5f);

			GrabberGame.instance.unlockingCharacter = false;
			GrabberGame.instance.myCanvas.enabled = true;

			TransitionManager.instance.DoTransitionOut();

			Destroy(GrindableScreen.instance.gameObject);
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			MusicManager.instance.StopLoop();
			GameManager.instance.ReloadScene(true);
		}
	}

	void ChangeScale(float _scale)
	{
		grindableUI.transform.localScale = Vector2.one * _scale;
	}

	void ChangePos(Vector2 _pos)
	{
		grindableUI.transform.position = _pos;
	}
	#endregion

	public void SetRowLocked(bool _cond)
	{
		SetRowLocked(_cond, false);
	}

	public void SetRowLocked(bool _cond, bool _isUnlocked)
	{
		// A locked row hides both the grindable and the button; an open row shows the buy button
		// only for characters not yet unlocked.
		rowLocked = _cond;

		if (_isUnlocked)
		{
			myButton.gameObject.SetActive(false);
		}
		else
		{
			myButton.gameObject.SetActive(!_cond);
		}
		grindableUI.gameObject.SetActive(!_cond);
	}

	#region Click
	public void OnPointerUp(PointerEventData data)
	{
		// Locked rows ignore taps; for locked characters the button is still released visually
		// below.
		if (rowLocked) return;
		if (InventoryManager.instance.IsGrindableUnlocked(myData.id))
		{
			// Integer Random.Range excludes the upper bound, so this picks "switchUp01" or
			// "switchUp02".
			AudioManager.instance.Play("switchUp0" + UnityEngine.Random.Range(1, 3));
			InventoryManager.instance.SelectGrindable(myData.id);
			EventManager.TriggerEvent("SelectedGrindable");
		}
		myButton.ShowUp();
	}

	public void OnPointerDown(PointerEventData data)
	{
		// Unlike OnPointerUp there is no rowLocked check here; only unlocked characters show the
		// pressed state.
		if (InventoryManager.instance.IsGrindableUnlocked(myData.id))
		{
			myButton.ShowDown();
			AudioManager.instance.Play("switchDown0" + UnityEngine.Random.Range(1, 3));
		}
	}
	#endregion

	public void GetCharacter(GameCurrency currency, int price)
	{
		// The unlock is recorded before the animation starts, and UnlockSequence records it again
		// midway along with the selection and save.
		InventoryManager.instance.UnlockGrindable(myData.id);
		// Hides the buy buttons of every slot in the row, not just this one.
		myRow.HideButtons();
		Init(myData, true);
		UnlockAnimation();
		SaveData.instance.myData.selectedGrindable = myData.id;
		// The price is subtracted as a negative increment, so a price of 0 leaves the balance
		// unchanged.
		InventoryManager.instance.IncrementCurrency(currency, -price);
		AudioManager.instance.Play("cash");
	}

	public void GetFirstCharacter()
	{
		// Same as GetCharacter, without the charge or the cash sound.
		InventoryManager.instance.UnlockGrindable(myData.id);
		myRow.HideButtons();
		Init(myData, true);
		UnlockAnimation();
		SaveData.instance.myData.selectedGrindable = myData.id;
	}

	IEnumerator SelectAfterFrame()
	{
		yield return new WaitForEndOfFrame();
		EventManager.TriggerEvent("SelectedGrindable");
	}
	void OnDestroy()
	{
		// Pairs with the subscription made in Init.
		EventManager.StopListening("SelectedGrindable", SelectedGrindable);
	}
}
