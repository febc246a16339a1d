/*
 * Controls the sliding top panel, which holds either the character customise rows or the settings
 * screen. ShowSlider selects the series of the target character. It tweens the panel down from y
 * 800 while its height grows to the screen height minus 100, and pushes the bottom panel to y
 * -500. It also switches the camera and game state to Customise, and CloseSlider reverses all of
 * this. LoadContent clears the content, then builds rows with LoadRows or adds the settings
 * prefab. GameVars.scrollToCharacter and unlockCharacter carry the target between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopSliderContainer : MonoBehaviour
{
    public static TopSliderContainer instance;
    public RectTransform bottomPanel;
    public RectTransform contentContainer;
    public GameObject customiseTop;
    public ScrollRect scrollRect;
    private RectTransform myRect;
    /// <summary>
    /// visibleY keeps its default of 0, so the panel tweens between y 800 (hidden) and 0.
    /// </summary>
    private float visibleY;
    private float hiddenY = 800;

    private float sliderHeight;
    private GameObject settingsObject;
    private Vector2 bottomPanelPos;
    private Coroutine loadRowsRoutine;

    void Start()
    {
        // The instance is set in Start, so it is null for any caller that runs before this object
        // starts.
        instance = this;

        myRect = GetComponent<RectTransform>();

        sliderHeight = Screen.height - 100;

        // The bottom panel's resting position is both the tween start when showing and the return
        // point when closing.
        bottomPanelPos = bottomPanel.anchoredPosition;
    }

    IEnumerator FirstCharacterCheck()
    {
        yield return new WaitForEndOfFrame();
        if (!FTUE.HadFirstCharacter())
        {
            GameVars.scrollToCharacter = Series.GetRandomCharacterID();
            GameVars.unlockCharacter = GameVars.scrollToCharacter;
            GameVars.activeSliderPage = TopButton.Customise;
            EventManager.TriggerEvent("ShowSlider");
            // This is set after the event, so it overrides ShowSlider's scrollRect.enabled = true
            // when that handler runs on the event.
            scrollRect.enabled = false;
        }
    }

    void OrientationChanged()
    {
        sliderHeight = Screen.height - 100;
    }

    void ShowSlider()
    {
        // Falls back to the active character, so the slider always opens on some character's
        // series.
        if (GameVars.scrollToCharacter == null || GameVars.scrollToCharacter == "")
        {
            GameVars.scrollToCharacter = GameVars.activeCharacter;
        }

        FullScreenButtonScript.instance.SetEnabled(false);
        scrollRect.enabled = true;
        print("GameVars.scrollToCharacter:" + GameVars.scrollToCharacter);
        if (GameVars.scrollToCharacter != null && GameVars.scrollToCharacter != "")
        {
            GameVars.currentSeries = Series.GetCharacterById(GameVars.scrollToCharacter).series;
            EventManager.TriggerEvent("UpdateSeriesCarousel");
        }

        float time = 0.15f;
        LD.ValueTo(ChangePanelY, iTween.Hash("time", time, "from", hiddenY, "to", visibleY, "onupdate", "ChangePanelY", "easetype", iTween.EaseType.easeOutBounce));
        LD.ValueTo(ChangePanelHeight, iTween.Hash("time", time, "from", 0, "to", sliderHeight, "onupdate", "ChangePanelHeight", "easetype", iTween.EaseType.easeOutBounce));
        LD.ValueTo(ChangeBottomPanelY, iTween.Hash("time", time, "from", bottomPanelPos.y, "to", -500, "onupdate", "ChangeBottomPanelY", "easetype", iTween.EaseType.easeInQuad));
        CameraScript.instance.SetFocus(CameraFocus.Customise);
        GameManager.instance.gameState = GameState.Customise;
        EventManager.TriggerEvent("ChangeSeries");
    }

    public void CloseSlider()
    {
        // Until a first character has been had, the slider stays open. Only the full-screen button
        // is re-enabled.
        if (FTUE.HadFirstCharacter())
        {
            float time = 0.15f;
            LD.ValueTo(ChangePanelY, iTween.Hash("time", time, "to", hiddenY, "from", visibleY, "onupdate", "ChangePanelY", "easetype", iTween.EaseType.easeOutBounce));
            LD.ValueTo(ChangePanelHeight, iTween.Hash("time", time, "from", sliderHeight, "to", 0, "onupdate", "ChangePanelHeight", "easetype", iTween.EaseType.easeInOutQuad));
            LD.ValueTo(ChangeBottomPanelY, iTween.Hash("time", time, "from", -500, "to", bottomPanelPos.y, "onupdate", "ChangeBottomPanelY", "easetype", iTween.EaseType.easeInQuad));
            CameraScript.instance.SetFocus(CameraFocus.Launcher);
            GameManager.instance.gameState = GameState.AwaitingPower;
        }

        FullScreenButtonScript.instance.SetEnabled(true);
    }

    void LoadContent()
    {
        foreach (Transform child in contentContainer)
        {
            // Destroy takes effect at the end of the frame, so old children stay briefly while the
            // new content is added.
            Destroy(child.gameObject);
        }

        customiseTop.SetActive(false);

        if (GameVars.activeSliderPage == TopButton.Customise)
        {
            customiseTop.SetActive(true);
            if (loadRowsRoutine != null)
            {
                StopCoroutine(loadRowsRoutine);
            }

            // Restarting stops a row list that an earlier load was still building.
            loadRowsRoutine = StartCoroutine(LoadRows());
        }
        else if (GameVars.activeSliderPage == TopButton.Settings)
        {
            settingsObject = Instantiate(Resources.Load<GameObject>("Prefabs/Settings"));
            settingsObject.transform.SetParent(contentContainer, false);
        }
    }

    IEnumerator LoadRows()
    {
        CustomiseRowScript unlockRow = null;

        List<RectTransform> rows = new List<RectTransform>();
        List<CharacterCategory> categories = Series.data[GameVars.currentSeries].categoryList;

        for (int i = 0; i < categories.Count; i++)
        {
            GameObject categoryRowObject = Instantiate(Resources.Load<GameObject>("Prefabs/Customise/Customise Row"));
            categoryRowObject.transform.SetParent(contentContainer, false);
            categoryRowObject.GetComponent<CustomiseRowScript>().Init(categories[i]);
            rows.Add(categoryRowObject.GetComponent<RectTransform>());
            // Rows are added one every 0.025 s instead of all in one frame.
            yield return new WaitForSeconds(0.025f);
        }

        yield return new WaitForSeconds(0.025f);

        if (GameVars.scrollToCharacter != null && GameVars.scrollToCharacter != "")
        {
            for (int i = 0; i < categories.Count; i++)
            {
                if (categories[i].Contains(GameVars.scrollToCharacter))
                {
                    // rowY is the row's depth below the content top. For example, a row at y -650
                    // moves the content to y 450, which is 200 short of that depth.
                    float rowY = -rows[i].GetComponent<RectTransform>().anchoredPosition.y;
                    scrollRect.normalizedPosition = new Vector2(0f, rowY - 200f);
                    contentContainer.anchoredPosition = new Vector2(0, rowY - 200);
                    // The unlock is taken only when the scrolled-to character is the one flagged
                    // for unlock. Clearing both globals afterwards makes it happen once.
                    if (GameVars.unlockCharacter == GameVars.scrollToCharacter)
                    {
                        unlockRow = rows[i].GetComponent<CustomiseRowScript>();
                        GameVars.unlockCharacter = null;
                        GameVars.scrollToCharacter = null;
                    }
                }
            }
        }

        if (unlockRow != null)
        {
            yield return new WaitForSeconds(1f);
            InventoryManager.instance.UnlockRow(unlockRow.id);
        }
    }

    public void GoToCharacter(string _id)
    {
        // The target and page are set before raising ShowSlider, because ShowSlider reads
        // scrollToCharacter.
        GameVars.scrollToCharacter = _id;
        GameVars.activeSliderPage = TopButton.Customise;
        EventManager.TriggerEvent("ShowSlider");
    }

    /// <summary>
    /// Each tween callback keeps the other axis and applies only the tweened value.
    /// </summary>
    void ChangePanelHeight(float _h)
    {
        myRect.sizeDelta = new Vector2(myRect.sizeDelta.x, _h);
    }

    void ChangePanelY(float _y)
    {
        myRect.anchoredPosition = new Vector2(myRect.anchoredPosition.x, _y);
    }

    void ChangeBottomPanelY(float _y)
    {
        bottomPanel.anchoredPosition = new Vector2(bottomPanelPos.x, _y);
    }
}
