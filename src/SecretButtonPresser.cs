/*
 * Runs four hidden challenges on one on-screen button and shows the game-1 secret count. The
 * pointer handlers feed shared counters and timer coroutines. Every release counts toward a
 * total-press target, and releases spaced well apart build a long-click streak. A held press races
 * a hold timer, and each drag start counts as a rub. Reaching a target calls
 * GameManager.UnlockSecret(1, n), and the "UpdateSecretGrindableCount" event refreshes the counter
 * text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class SecretButtonPresser : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler 
{
    public SVGImage downImage, upImage;
    public Transform text;
    public Text counterText;

    /// <summary>
    /// True until the first release. After that, only LongClickChecker sets it back, five seconds
    /// after a release.
    /// </summary>
    private bool validLongClick = true;
    private int clicks = 0;
    private int longClicks = 0;
    private int rubCount = 0;

    /// <summary>
    /// These are the normal targets. Start swaps in much smaller ones when the test flag
    /// easySecretTargets is set.
    /// </summary>
    private int longClickCountTarget = 10, clickCountTarget = 100, rubCountTarget = 10, holdTimeTarget = 60;

    private Coroutine longClickCoroutine, longPressCoroutine, dragCoroutine, validDragCoroutine;
    private bool unlocked4;
    private bool validDrag;

    private void Start()
    {
    	downImage.enabled = false;
        EventManager.StartListening("UpdateSecretGrindableCount", UpdateSecretGrindableCount);
        UpdateSecretGrindableCount();

        if (GameTests.instance.easySecretTargets == true)
        {
        	longClickCountTarget = 3;
		    clickCountTarget = 2;
		    rubCountTarget = 2;
		    holdTimeTarget = 3;
        }
    }

    private void UpdateSecretGrindableCount()
    {
    	int _count = GrindablePages.GetSecretUnlockCount(1);
    	counterText.text = _count + " / 4";
    }

    private void ButtonDown(bool _cond)
    {
    	downImage.enabled = _cond;
    	upImage.enabled = !_cond;

    	// The text moves down to -7 while pressed and back up to 15 on release, so it seems to
    	// sink with the button.
    	if (_cond == true)
    		text.localPosition = new Vector3(0, -7, 0);
    	else
    		text.localPosition = new Vector3(0, 15, 0);
    }

    public void OnPointerDown(PointerEventData data)
    {
    	ButtonDown(true);
    	// The int Random.Range excludes its maximum, so this plays switchDown01 or switchDown02.
    	AudioManager.instance.Play("switchDown0"+ Random.Range(1, 3));

    	// Stopping the pending re-arm means a press within five seconds of the last release leaves
    	// validLongClick false, so this press's release breaks the streak.
    	if (longClickCoroutine != null)
    		StopCoroutine(longClickCoroutine);

    	longPressCoroutine = StartCoroutine(LongPressChecker());

    	validDrag = false;
    }

    public void OnPointerUp(PointerEventData data)
    {
    	// Example: ten releases, each one five seconds or more after the one before, unlock secret
    	// 1_2. A single quick press resets the streak to zero.
    	if (validLongClick == true)
    		longClicks++;
    	else
    		longClicks = 0;

    	validLongClick = false;

    	if (longClicks == longClickCountTarget)
    	{
			GameManager.instance.UnlockSecret(1,2);
			print("Unlock Secret 1_2");
    	}

    	clicks++;

    	// The equality check fires each unlock once, at the moment the count reaches the target
    	// exactly.
    	if (clicks == clickCountTarget)
    	{
			GameManager.instance.UnlockSecret(1,1);
			print("Unlock Secret 1_1");
    	}

    	ButtonDown(false);
    	AudioManager.instance.Play("switchUp0"+ Random.Range(1, 3));

    	longClickCoroutine = StartCoroutine(LongClickChecker());

    	// Releasing before holdTimeTarget seconds (60 normally) cancels the hold unlock.
    	if (longPressCoroutine != null)
    		StopCoroutine(longPressCoroutine);

    	if (dragCoroutine != null)
    		StopCoroutine(dragCoroutine);
    }

    private IEnumerator LongClickChecker()
    {
    	yield return new WaitForSeconds(5);

        validLongClick = true;
        AudioManager.instance.Play("pop01");
    }

    private IEnumerator LongPressChecker()
    {
        yield return new WaitForSeconds(holdTimeTarget);

        print("Unlock Secret 1_3");
		GameManager.instance.UnlockSecret(1,3);
    }

    private IEnumerator DragChecker()
    {
        yield return new WaitForSeconds(20);

        if (validDrag == true && unlocked4 == false)
        {
        	print("Unlock Secret 1_4");
        	unlocked4 = true;
        }
    }

    private IEnumerator ValidDragChecker()
    {
        yield return new WaitForSeconds(0.5f);

        validDrag = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    	rubCount ++;

		// Plays windowClean01 to windowClean03.
		AudioManager.instance.Play("windowClean0"+ Random.Range(1, 4));

    	if (rubCount == rubCountTarget)
    		GameManager.instance.UnlockSecret(1,4);

        dragCoroutine = StartCoroutine(DragChecker());

    	validDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
    	// Each drag movement restarts the half-second timer, so validDrag stays true only while
    	// movement keeps arriving.
    	if (validDragCoroutine != null)
    		StopCoroutine(validDragCoroutine);	

    	validDragCoroutine = StartCoroutine(ValidDragChecker());
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    private void OnDestroy()
    {
        EventManager.StopListening("UpdateSecretGrindableCount", UpdateSecretGrindableCount);
    }
}
