/*
 * Runs the earnings panel at the end of a run or after time away. Show and ShowOfflineEarnings set
 * the offline flag on both collect buttons, then ShowEarnings fills the texts, drops the panel in
 * from offScreenY with a bounce and, after three or more collects without the doubler, runs the
 * bonus gems display. Hide slides the panel back up and deactivates it after 0.5 s. ChangePos is
 * the shared position callback for both slides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EndEarningsScript : MonoBehaviour
{
    //Singleton
    public static EndEarningsScript instance;
    public RectTransform myPanel;
    public Text title, subtitle, earningsText, earningsButtonText, doubleButtonText;
    public CollectEarningsScript singleEarnings, doubleEarnings;
    public FindMeTimedReveal findMeTimedReveal;
    public int earningsAmount;
    float offScreenY = 1500;
    public SVGImage bonusGemsImage;
    public TextMeshProUGUI bonusGemsText;

    public GameObject adIcon;

    Transform extraGemsTransform, singleEarningsTransform;

    void Start()
    {
        instance = this;
        myPanel.gameObject.SetActive(false);

        extraGemsTransform = bonusGemsImage.transform;
        singleEarningsTransform = singleEarnings.gameObject.transform;

        // Starts with the ad layout, showing the double button.
        InitButtonUI(true);

    }

    /// <summary>
    /// Shows or hides the ad icon and the double button; without an ad the single button is moved
    /// to a fixed spot and scaled to 1.2. singleEarningsTransform is the button's own Transform, so
    /// the ad branch keeps its current position and scale.
    /// </summary>
    private void InitButtonUI(bool hasAd)
    {
        adIcon.gameObject.SetActive(hasAd);
        doubleEarnings.gameObject.SetActive(hasAd);

        if (hasAd)
        {
            singleEarnings.gameObject.transform.localPosition = singleEarningsTransform.localPosition;
            singleEarnings.gameObject.transform.localScale = singleEarningsTransform.localScale;
        }
        else
        {
            singleEarnings.gameObject.transform.localPosition = new Vector3(9, -54, 0);
            singleEarnings.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
    }


    public void Show(int _earnings)
    {
        singleEarnings.isOffline = false;
        doubleEarnings.isOffline = false;


        ShowEarnings(_earnings, "this run");
        findMeTimedReveal.Init();
    }

    public void ShowOfflineEarnings(int _earnings)
    {
        singleEarnings.isOffline = true;
        doubleEarnings.isOffline = true;

        ShowEarnings(_earnings, "while away");
        GameManager.instance.SaveLastPlayedTime();

    }

    public void ShowEarnings(int _earnings, string _subTitle)
    {
        myPanel.gameObject.SetActive(true);
        // Marks earnings as collectable while the panel is up.
        GameVars.canCollectEarnings = true;

        earningsAmount = _earnings;

        title.text = LanguageManager.instance.Get("You earned");
        subtitle.text = LanguageManager.instance.Get(_subTitle);


        earningsText.text = LanguageManager.instance.FormatNumber(_earnings);
        earningsButtonText.text = LanguageManager.instance.FormatNumber(_earnings);
        // The doubler button offers three times the base amount, e.g. 40 becomes 120.
        doubleButtonText.text = LanguageManager.instance.FormatNumber(_earnings * 3);

        // Slide-in time scales with endSequenceTimeMultiplier.
        LD.ValueTo(ChangePos, iTween.Hash("time", 1 * GameVars.endSequenceTimeMultiplier, "from", offScreenY, "to", 0, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeOutBounce));

        // Test flags collect automatically after 1 s.
        if (GameTests.instance.autoContinue || GameTests.instance.autoPlay || GameTests.instance.testDistances)
        {
            StartCoroutine(AutoCollect());
        }

        // Bonus gems stay hidden unless ShowExtraGems reveals them.
        bonusGemsText.gameObject.SetActive(false);
        bonusGemsImage.gameObject.SetActive(false);

        if (GameVars.noDoublerCollectCount >= 3)
        {
            StartCoroutine(ShowExtraGems());
        }

    }

    /// <summary>
    /// Grants 50 gems at three collects without the doubler plus 25 for each extra one, capped at
    /// 200: 5 collects give 50 + 2 * 25 = 100, and 9 or more give 200. The amount is stored in
    /// GameVars.bonusGems before the 0.75 s wait; then the icon grows to double size, settles back,
    /// and pulses six times.
    /// </summary>
    IEnumerator ShowExtraGems()
    {
        int baseGems = 50;
        int multiGems = 25;
        int maxTo = 200;

        int extraGems = Mathf.Clamp((baseGems + ((GameVars.noDoublerCollectCount - 3) * multiGems)), baseGems, maxTo);

        GameVars.bonusGems = extraGems;

        yield return new WaitForSeconds(0.75f);

        InitButtonUI(true);

        bonusGemsText.gameObject.SetActive(true);
        bonusGemsImage.gameObject.SetActive(true);

        bonusGemsText.text = string.Format(LanguageManager.instance.Get("plus amount"), extraGems);

        extraGemsTransform.localScale = Vector2.one * 1f;
        iTween.ScaleTo(extraGemsTransform.gameObject, iTween.Hash("time", 0.75f, "scale", Vector3.one * 2f, "easetype", iTween.EaseType.easeOutQuad));
        iTween.ScaleTo(extraGemsTransform.gameObject, iTween.Hash("delay", 0.75f, "time", 0.5f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInOutQuad));
        // Waits out both scale tweens (0.75 s delay plus 0.5 s) before the pulses.
        yield return new WaitForSeconds(1.25f);
        for (int repeats = 0; repeats < 6; repeats++)
        {

            LD.ScalePop(extraGemsTransform.gameObject);

            yield return new WaitForSeconds(0.2f);

            LD.ScalePop(extraGemsTransform.gameObject);

            yield return new WaitForSeconds(0.75f);
        }
    }

    IEnumerator AutoCollect()
    {
        yield return new WaitForSeconds(1f);
        GameManager.instance.CollectEarnings(LD.FlipACoin());
    }

    public void Hide()
    {
        // Slides up in 0.2 s; the panel is deactivated at 0.5 s, after the slide has finished.
        LD.ValueTo(ChangePos, iTween.Hash("time", 0.2f, "from", 0, "to", offScreenY, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeInExpo));
        UIManager.instance.NoTouch(true);
        StartCoroutine(DisableAfterHide());
    }

    IEnumerator DisableAfterHide()
    {
        yield return new WaitForSeconds(0.5f);
        myPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only y comes from the tween; x is reset to 0 on every call.
    /// </summary>
    public void ChangePos(float _y)
    {
        Vector3 pos = Vector3.zero;
        pos.y = _y;
        myPanel.anchoredPosition = pos;
    }
}
