/*
 * A hold-to-change game speed button. Pressing ramps game time from 1 towards 5 when timeDir is 1,
 * or towards 0.1 for any other value, over about two real seconds. Three seconds later it jumps to
 * 8 or 0.01. Releasing stops the ramp and sets the time back to 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimeButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public SVGImage upImage;
    public SVGImage downImage;
    public int timeDir;
    private Coroutine timeRoutine;
    private float myTime = 1f;

    void Start()
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        downImage.enabled = true;
        upImage.enabled = false;

        if (timeRoutine != null)
        {
            StopCoroutine(timeRoutine);
        }

        timeRoutine = StartCoroutine(ChangeTime());
    }

    IEnumerator ChangeTime()
    {
        float timeToAdd = timeDir == 1 ? 4f : -.9f;
        float multiplier = 0f;

        while (multiplier < 1f)
        {
            multiplier += 0.025f;
            // For example, at multiplier 0.5 with timeDir 1, the time is 1 + 4 × 0.5 = 3.
            myTime = 1 + (timeToAdd * multiplier);
            GameManager.instance.SetGameTime(myTime);
            // Real-time waits keep the ramp unaffected by the time scale it is changing.
            yield return new WaitForSecondsRealtime(0.05f);
        }

        yield return new WaitForSecondsRealtime(3f);

        float newTimeScale = timeDir == 1 ? 8f : 0.01f;
        GameManager.instance.SetGameTime(newTimeScale);
        print("GOT TO TARGET TIME!");
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (timeRoutine != null)
        {
            StopCoroutine(timeRoutine);
        }

        downImage.enabled = false;
        upImage.enabled = true;
        myTime = 1f;
        GameManager.instance.SetGameTime(myTime);
    }
}
