/*
 * Slides the no-ads panel in and out and keeps itself in a static instance. Show enables the panel
 * and bounces it from y 1500 down to 0 behind a blackout. Hide tweens it back up in 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoAds : MonoBehaviour
{
    float offScreenY = 1500;
    public static NoAds instance;
    public RectTransform myPanel;

    void Start()
    {
        instance = this;
        myPanel.gameObject.SetActive(false);
    }

    public void Show()
    {
        UIManager.instance.ShowBlackout(true);
        myPanel.gameObject.SetActive(true);
        LD.ValueTo(ChangePos, iTween.Hash("time", 1F * GameVars.endSequenceTimeMultiplier, "from", offScreenY, "to", 0, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeOutBounce));

    }

    public void Hide()
    {
        UIManager.instance.ShowBlackout(false);
        LD.ValueTo(ChangePos, iTween.Hash("time", 0.2F, "from", 0, "to", offScreenY, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeInExpo));
        // The panel is deactivated 0.5 seconds later, after the 0.2-second slide out has finished.
        StartCoroutine(DisableAfterHide());
    }

    IEnumerator DisableAfterHide()
    {
        yield return new WaitForSeconds(0.5F);
        myPanel.gameObject.SetActive(false);
    }

    public void ChangePos(float _y)
    {
        // Only y is animated; x stays 0.
        Vector3 newPos = Vector3.zero;
        newPos.y = _y;
        myPanel.anchoredPosition = newPos;
    }

    public void ShowMoreGame()
    {
        Yodo1U3dUtils.ShowMoreGame();
        Debug.Log("Kiki Yodo1U3dUtils.ShowMoreGame");
    }
}
