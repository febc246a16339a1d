/*
 * Loops a bobbing hand animation for the upgrade tutorial and destroys itself when the
 * "RemoveTutorialHand" event fires. It logs tutorial step 6 when it appears and step 7 when it is
 * removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TutorialHand : MonoBehaviour
{
    public RectTransform handTransform;

    Coroutine animateCoroutine;

    void Start()
    {
        if(animateCoroutine != null)
        {
            StopCoroutine(animateCoroutine);
        }

        animateCoroutine = StartCoroutine(AnimationSequence());
        EventManager.StartListening("RemoveTutorialHand", RemoveTutorialHand);

        AnalyticsManager.instance.LogTutorialStepComplete(6, "Show upgrade hand");
    }

    public void RemoveTutorialHand()
    {
        AnalyticsManager.instance.LogTutorialStepComplete(7, "Upgraded");

        Destroy(gameObject);
    }

    void ChangeHandPos(float _time)
    {
        // Maps tween progress 0–1 to a drop of 0 to 60 units below the start.
        handTransform.localPosition = new Vector2(0, -60 * _time);
    }

    IEnumerator AnimationSequence()
    {
        while (true)
        {
			float time = 0.5f;

			LD.ValueTo(ChangeHandPos, iTween.Hash("time", time, "from", 0f, "to", 1f, "onupdate", "ChangeHandPos", "easetype", iTween.EaseType.easeInOutQuad));
			// This tween is delayed by the first tween's duration so the two chain, and the loop
			// waits for both (1 s) before repeating.
			LD.ValueTo(ChangeHandPos, iTween.Hash("delay", time, "time", time, "from", 1f, "to", 0f, "onupdate", "ChangeHandPos", "easetype", iTween.EaseType.easeInOutQuad));

			yield return new WaitForSeconds (time * 2f);
        }
    }

    void OnDestroy()
    {
        // Unregisters the handler added in Start.
        EventManager.StopListening("RemoveTutorialHand", RemoveTutorialHand);
    }
}
