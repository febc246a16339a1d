/*
 * Handles the detonator handle in the game UI. A press, or the "PreExplodeCharacter" event,
 * plunges the handle and, after a short delay, asks the UI manager to explode the active
 * character. The canUse latch allows this once until InitPos resets the handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// Behaviour for the TNT button
public class DetonatorScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    float downY = -10;
    float upY = 65;
    float animationTime = .15f;

    /// <summary>
    /// Set in Start, so the instance that started most recently is the one stored.
    /// </summary>
    public static DetonatorScript instance;

    public RectTransform handleTransform;

    /// <summary>
    /// Cleared on the first trigger and set again only by InitPos, so neither a tap nor the event
    /// can fire twice in a row.
    /// </summary>
    bool canUse = true;

    void Start()
    {
        instance = this;
        EventManager.StartListening("PreExplodeCharacter", AutoExplode);
    }

    public void InitPos()
    {
        ChangeHandleY(upY);
        canUse = true;
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (canUse)
        {
            LD.ValueTo(ChangeHandleY, iTween.Hash("time", animationTime,
            "from", upY, "to", downY, "onupdate", "ChangeHandleY", "easetype", iTween.EaseType.easeOutBounce));

            StartCoroutine(ExplodeAfterAnimation());
            canUse = false;
        }
    }

    /// <summary>
    /// Left empty; the detonation happens on press, not on release.
    /// </summary>
    public void OnPointerUp(PointerEventData data)
    {
    }

    void AutoExplode()
    {
        if (canUse)
        {
            LD.ValueTo(ChangeHandleY, iTween.Hash("time", animationTime,
            "from", upY, "to", downY, "onupdate", "ChangeHandleY", "easetype", iTween.EaseType.easeOutBounce));
            StartCoroutine(ExplodeAfterAnimation());
            canUse = false;
        }
    }

    void ChangeHandleY(float y)
    {
        handleTransform.anchoredPosition = new Vector2(0, y);
    }

    // Inform the game that we want to explode and do the standard precise delay
    IEnumerator ExplodeAfterAnimation()
    {
        AudioManager.instance.Play("tnt");
        // Waits three animation lengths, 0.45 s, after the 0.15 s plunge; if the active character
        // is gone by then, only the sound plays.
        yield return new WaitForSeconds(animationTime * 3);
        if (GameVars.activeCharacterObject != null)
        {
            EventManager.TriggerEvent("tnt");
            UIManager.instance.ExplodeCharacter();
        }
        yield return new WaitForSeconds(1f);
    }
}
