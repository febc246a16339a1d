/*
 * Drives one stat tab. Each tab exists as a back (inactive) or front (active) variant, chosen by
 * isBack. Init must be called explicitly: it picks the background, icon and localised label, wires
 * the click and subscribes to the shared events. Clicking a back tab writes GameVars.activeTab and
 * raises "ChangeTab". Every tab's ChangeTab then shows the front variant of the active stat and
 * the back variant of the others. A tab shows an arrow when its stat is the affordable upgrade,
 * and an availability icon when SC covers its next cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabScript : MonoBehaviour
{
    public GameObject container;
    public Sprite powerSprite;
    public Sprite speedSprite;
    public Sprite bounceSprite;
    public Sprite offlineSprite;
    public Sprite powerActiveSprite;
    public Sprite speedActiveSprite;
    public Sprite bounceActiveSprite;
    public Sprite offlineActiveSprite;

    public SVGImage backBG;
    public SVGImage frontBG;

    public SVGImage icon;
    public SVGImage availableIcon;
    public AnimatedArrow arrow;
    public Text myLabel;
    public bool isBack;
    public GrindStat myStat;

    private Button myButton;

    public void Init()
    {
        // Each Init call adds another click listener and another set of event subscriptions, so
        // Init runs once per tab.
        myButton = GetComponent<Button>();

        backBG.enabled = isBack;
        frontBG.enabled = !isBack;

        switch (myStat)
        {
            case GrindStat.Power:
                icon.sprite = isBack ? powerSprite : powerActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Power");
                break;
            case GrindStat.Multiplier:
                icon.sprite = isBack ? speedSprite : speedActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Multiplier");
                break;
            case GrindStat.Jump:
                icon.sprite = isBack ? bounceSprite : bounceActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Jump");
                break;
            case GrindStat.Offline:
                icon.sprite = isBack ? offlineSprite : offlineActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Offline");
                break;
        }

        // Only back tabs switch. A click on the front tab, which is already active, does nothing.
        myButton.onClick.AddListener(() =>
            {
                if (isBack)
                {
                    GameVars.activeTab = myStat;
                    EventManager.TriggerEvent("ChangeTab");
                }
            }
        );

        if (!isBack)
        {
            icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-67, 5);
            myLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(26, 5);
            frontBG.gameObject.AddComponent<UIColourChanger>();
        }

        EventManager.StartListening("UpdateCurrency", UpdateCurrency);
        EventManager.StartListening("ShowAffordableTab", ShowAffordableTab);
        EventManager.StartListening("ChangeTab", ChangeTab);
        EventManager.StartListening("SetPrices", UpdateCurrency);
        EventManager.StartListening("LanguageChanged", LanguageChanged);

        // Runs once here so the arrow and availability icon are right before any event arrives.
        ShowAffordableTab();
        UpdateCurrency();
    }

    private void LanguageChanged()
    {
        switch (myStat)
        {
            case GrindStat.Power:
                icon.sprite = isBack ? powerSprite : powerActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Power");
                break;
            case GrindStat.Multiplier:
                icon.sprite = isBack ? speedSprite : speedActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Multiplier");
                break;
            case GrindStat.Jump:
                icon.sprite = isBack ? bounceSprite : bounceActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Jump");
                break;
            case GrindStat.Offline:
                icon.sprite = isBack ? offlineSprite : offlineActiveSprite;
                myLabel.text = LanguageManager.instance.Get("Offline");
                break;
        }
    }

    public void ShowAffordableTab()
    {
        // The arrow appears only on the one tab whose stat is the affordable upgrade, and only
        // while an upgrade can be afforded.
        bool cond = GameVars.canAffordUpgrade && GameVars.affordableUpgrade == myStat;
        arrow.Show(cond);
        arrow.Animate(cond);
    }

    public void ChangeTab()
    {
        if (isBack)
        {
            // The back and front variants use opposite tests. With Jump active, the Jump front and
            // the other three back tabs show, and the Jump back hides.
            container.SetActive(myStat != GameVars.activeTab);
        }
        else
        {
            container.SetActive(myStat == GameVars.activeTab);
        }

        ShowAffordableTab();
    }

    public void ShowTab(bool _cond)
    {
        icon.enabled = _cond;
        myLabel.enabled = _cond;
        backBG.enabled = _cond;
        frontBG.enabled = _cond;
    }

    void UpdateCurrency()
    {
        // This is skipped while the tab is inactive, since Unity cannot start a coroutine on an
        // inactive object.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateAfterFrame());
        }
    }

    IEnumerator UpdateAfterFrame()
    {
        // Waiting until the end of the frame reads the level and SC after the frame's other
        // updates have run.
        yield return new WaitForEndOfFrame();
        int grindLevel = InventoryManager.instance.GetGrindStat(myStat);
        int cost = UpgradeCost.GetCost(myStat, grindLevel);
        int sc = InventoryManager.instance.GetCurrency(GameCurrency.SC);

        if (GameVars.canHaveFreeUpgrade && GameVars.freeUpgrade == myStat)
        {
            // A pending free upgrade for this stat counts as costing 0, so the icon shows even
            // with 0 SC. Otherwise, for example, 120 SC against a cost of 150 hides it.
            cost = 0;
        }

        availableIcon.enabled = (sc >= cost);
    }

    void OnDestroy()
    {
        EventManager.StopListening("ShowAffordableTab", ShowAffordableTab);
        EventManager.StopListening("ChangeTab", ChangeTab);
        EventManager.StopListening("UpdateCurrency", UpdateCurrency);
        EventManager.StopListening("SetPrices", UpdateCurrency);
        EventManager.StopListening("LanguageChanged", LanguageChanged);
    }
}
