/*
 * Shows the upgrade panel for the stat in GameVars.activeTab and redraws it on every "ChangeTab"
 * or "LevelChanged" event. ChangeTab first stops any lock-warning tweens and coroutine and hides
 * the warning. It then fills in the level, title, description, button colour and price for that
 * stat. On the Power tab it also checks the jump-gated level caps. When a cap is reached, it
 * blocks the button and runs ShowWarning, which slides a lock notice in and back out.
 */
using System.Collections;
using System.Collections.Generic;
using Pixelplacement;
using Pixelplacement.TweenSystem;
using UnityEngine;
using UnityEngine.UI;

public class TabContainer : MonoBehaviour
{
    public Text title;
    public Text descriptionText;
    public Text levelText;
    public List<Sprite> iconSprites;
    public LDButton upgradeButton;
    public SVGImage levelBG;
    public SVGImage lockSprite;
    public UpgradeButtonScript upgradeButtonScript;
    public GameObject lockWarning;
    public RectTransform lockWarningRect;
    public Sprite powerLevelBG;
    public Sprite multiplierLevelBG;
    public Sprite jumpLevelBG;
    public Sprite offlineLevelBG;
    public LevelIcon levelIcon;
    /// <summary>
    /// These hold the latest warning tweens so that ChangeTab can cancel them part-way through the
    /// animation.
    /// </summary>
    private TweenBase warningTweenPosition;
    private TweenBase warningTweenScale;
    private Coroutine showWarningRoutine;

    void Start()
    {
        EventManager.StartListening("LevelChanged", ChangeTab);
        EventManager.StartListening("ChangeTab", ChangeTab);
        // The rect is cached before ChangeTab runs below, because the Power branch and
        // ChangeWarningPos both write to it.
        lockWarningRect = lockWarning.GetComponent<RectTransform>();
        ChangeTab();
    }

    void ChangeWarningPos(Vector2 _pos)
    {
        lockWarningRect.anchoredPosition = _pos;
    }

    /// <summary>
    /// Slides the warning from y -52 up to 7 while its vertical scale grows from 0 to 1, both over
    /// 0.2 s. It then sets up the reverse with 3 s and 3.1 s delays, so the notice stays up for
    /// about three seconds. The handles are overwritten only at 0.25 s, after the first pair has
    /// finished.
    /// </summary>
    IEnumerator ShowWarning()
    {
        yield return new WaitForSeconds(0.1f);
        warningTweenPosition = Tween.Value(new Vector2(-100, -52), new Vector2(-100, 7), ChangeWarningPos, 0.2f, 0f, Tween.EaseOut);
        warningTweenScale = Tween.LocalScale(lockWarning.transform, new Vector2(1f, 1f), 0.2f, 0f, Tween.EaseOut);
        yield return new WaitForSeconds(0.25f);
        warningTweenPosition = Tween.Value(new Vector2(-100, 7), new Vector2(-100, -52), ChangeWarningPos, 0.2f, 3f, Tween.EaseIn);
        warningTweenScale = Tween.LocalScale(lockWarning.transform, new Vector2(1f, 0f), 0.2f, 3.1f, Tween.EaseIn);
    }

    public void ChangeTab()
    {
        // Cancelling first stops a warning left over from an earlier Power tab from still moving
        // or collapsing after the switch.
        if (warningTweenScale != null)
        {
            warningTweenScale.Cancel();
        }
        if (warningTweenPosition != null)
        {
            warningTweenPosition.Cancel();
        }

        string statString = GameVars.activeTab.ToString();
        int grindStatLevel = InventoryManager.instance.GetGrindStat(GameVars.activeTab);
        // The raw level is the default text. The Multiplier branch replaces it.
        levelText.text = grindStatLevel.ToString();
        title.text = LanguageManager.instance.Get(statString);
        // The lock state is cleared on every tab change and is only turned back on by the Power
        // branch.
        lockWarning.SetActive(false);
        lockSprite.enabled = false;
        if (showWarningRoutine != null)
        {
            StopCoroutine(showWarningRoutine);
        }

        switch (GameVars.activeTab)
        {
            case GrindStat.Power:
                levelBG.sprite = powerLevelBG;
                string colorStr0 = ColorSystem.Instance.GetHex("pink");
                descriptionText.text = LanguageManager.instance.Get("Upgrade bat power");
                upgradeButton.myColor = ButtonColor.Pink;
                upgradeButton.Init();
                upgradeButtonScript.myStat = GrindStat.Power;
                upgradeButtonScript.SetPrice();
                int powerLevel = InventoryManager.instance.GetGrindStat(GrindStat.Power);
                int jumpLevel = InventoryManager.instance.GetGrindStat(GrindStat.Jump);
                // Power is capped by jump level. At jump 1 the cap is levelToLockPower, and at
                // jump 2 it is levelToLockPower2. At any other jump level this check never locks.
                if ((powerLevel >= GameSettings.instance.levelToLockPower && jumpLevel == 1) ||
                    (powerLevel >= GameSettings.instance.levelToLockPower2 && jumpLevel == 2))
                {
                    lockWarning.SetActive(true);
                    showWarningRoutine = StartCoroutine(ShowWarning());
                    // StartCoroutine runs only up to its first 0.1 s wait. So this start pose,
                    // with scale y 0 (invisible), is in place before the first tween moves it.
                    lockWarningRect.anchoredPosition = new Vector2(-100, -52);
                    lockWarning.transform.localScale = new Vector2(1f, 0f);
                    lockSprite.enabled = true;
                    upgradeButton.SetPressable(false);
                    upgradeButtonScript.Animate(false);
                    levelIcon.Animate(false);
                    print("SHOW!>");
                }
                break;
            case GrindStat.Multiplier:
                levelBG.sprite = multiplierLevelBG;
                string colorStr1 = ColorSystem.Instance.GetHex("yellow");
                descriptionText.text = LanguageManager.instance.Get("Earn coins quicker");
                upgradeButton.myColor = ButtonColor.Yellow;
                upgradeButton.Init();
                upgradeButtonScript.myStat = GrindStat.Multiplier;
                upgradeButtonScript.SetPrice();
                // Shows the coin multiplier, 1 + (level - 1) × coinMultiplierPerLevel, instead of
                // the level. Level 1 always reads 1.0, and level 5 at 0.25 per level reads 2.0.
                levelText.text =
                    (1f + (grindStatLevel - 1f) * GameSettings.instance.coinMultiplierPerLevel).ToString("#0.0");
                break;
            case GrindStat.Jump:
                levelBG.sprite = jumpLevelBG;
                string colorStr2 = ColorSystem.Instance.GetHex("orange");
                descriptionText.text = LanguageManager.instance.Get("Get extra jumps");
                upgradeButton.myColor = ButtonColor.Orange;
                upgradeButton.Init();
                upgradeButtonScript.myStat = GrindStat.Jump;
                upgradeButtonScript.SetPrice();
                break;
            case GrindStat.Offline:
                levelBG.sprite = offlineLevelBG;
                string colorStr3 = ColorSystem.Instance.GetHex("blue");
                descriptionText.text = LanguageManager.instance.Get("Offline earnings are worth more");
                upgradeButton.myColor = ButtonColor.Blue;
                upgradeButton.Init();
                upgradeButtonScript.myStat = GrindStat.Offline;
                upgradeButtonScript.SetPrice();
                break;
        }
    }

    /// <summary>
    /// The same handler was added for both events, so it is removed from both.
    /// </summary>
    void OnDestroy()
    {
        EventManager.StopListening("LevelChanged", ChangeTab);
        EventManager.StopListening("ChangeTab", ChangeTab);
    }
}
