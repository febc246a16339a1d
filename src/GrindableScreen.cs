/*
 * Drives the collection screen for grindable characters: it builds a carousel of four type pages
 * and loads the selected type's rows into a scrolling list. It also runs the unlock presentation
 * (spotlight, big name, flash, particles, sounds) and swaps the list for a mini-game prefab.
 * Control arrives through Unity callbacks, through buttons calling the public methods, and through
 * EventManager events registered in Start and removed in OnDestroy. Shared state ties the steps
 * together. rowsLoaded gates every unlock until LoadRows has filled renderedGrindables, and the
 * GameVars fields carry which character to scroll to, which to unlock and whether to open straight
 * into a game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GrindableScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the first frame and after the
    /// screen is destroyed.
    /// </summary>
    public static GrindableScreen instance;

    private Canvas myCanvas;

	public Text HCText;
	public Text SCText;
    public Text pageTitle;
    public TextMeshProUGUI bigName;

	public RectTransform contentContainer;
    public RectTransform gameContainer;
    public RectTransform settingsButton;
    public RectTransform noAdsButton;

    public GameObject secretReveal;
    public GameObject secretRevealBox;
    public Image secretRevealImage;

    public GameObject pageImagePrefab;
    public Transform scrollerContainer;
    /// <summary>
    /// Horizontal distance in local units between neighbouring page images in the carousel; it is
    /// also handed to grindablePageScroller.gap so both use the same spacing.
    /// </summary>
    private int scrollerGap = 365;
    public GameObject secretGrindableGame1Prefab;
    public GameObject secretGrindableGame2Prefab;
    public GameObject secretGrindableGame3Prefab;
    public GameObject game1Prefab;
    public GameObject game2Prefab;
    public ScrollRect scrollRect;

    public Image noTouch;

    /// <summary>
    /// Maps character ID to the CustomiseGrindable on the currently loaded page; LoadRows replaces
    /// it with a new dictionary each time a tab opens, so IDs from other pages are absent.
    /// </summary>
    public Dictionary<string, CustomiseGrindable> renderedGrindables;
	private GrindableType activeTab;
    private Dictionary<GrindableType, string> pageNames;
    private Coroutine loadRowsRoutine;
    /// <summary>
    /// Stays false while LoadRows is running; WaitToUnlock and UnlockSequence poll it each frame
    /// before touching renderedGrindables.
    /// </summary>
    private bool rowsLoaded;
    public SVGImage circle1;
    public SVGImage circle2;
    private Transform circle1Transform;
    private Transform circle2Transform;
    public Image flash;
    public Transform particleContainer;
    public Transform particleCircle;
    public Transform particleCircle2;
    public Transform circleContainer;
    public GameObject particlePrefab;
    public bool showTransition;

    public GameObject prevButton;
    public GameObject nextButton;
    public GrindablePageScroller grindablePageScroller;

    /// <summary>
    /// Index 0 to 3 of the shown page in Common, Uncommon, Heroes, Legendary order; -1 only until
    /// Start picks the page.
    /// </summary>
    private int displayedPageNum = -1;
    /// <summary>
    /// Last currency values written to the labels; the -1 start makes the first UpdateCurrency call
    /// write any non-negative amount.
    /// </summary>
    private int displayedSC = -1;
    private int displayedHC = -1;
    public GameObject miniGameButton;

    public SVGImage spotlight;
    private Transform spotlightTransform;
    private Transform unlockingGrindable;

    private bool inGame1;
    private bool inGame2;

    public bool unlockingMultiples = false;

    private Ease spotlightScale;
    private Vector2Ease spotlightPos;

    private List<string> charactersToUnlock;
    /// <summary>
    /// Counts unlock sounds played, held at a maximum of 4 and appended to the sound name
    /// "shortUnlock".
    /// </summary>
    private int unlockCount = 0;

	/// <summary>
	/// Ordering matters here: the transforms and instance are cached before listeners are
	/// registered, and OpenTab runs before the carousel is built.
	/// </summary>
	public void Start()
	{
        myCanvas = GetComponent<Canvas>();

        // With showTransition the canvas stays hidden until OpenTransition enables it behind the
        // transition cover.
        if (showTransition)
        {
            StartCoroutine(OpenTransition());
        }
        else
        {
            myCanvas.enabled = true;
        }

        spotlightTransform = spotlight.transform;
        instance = this;

        circle1Transform = circle1.transform;
        circle2Transform = circle2.transform;

        EventManager.StartListening("UnlockRandomCommon", UnlockRandomCommon);
        EventManager.StartListening("UnlockRandomUncommon", UnlockRandomUncommon);
        EventManager.StartListening("UnlockSequenceEnded", UnlockSequenceEnded);
        EventManager.StartListening("UpdateGrindableScreen", UpdateGrindableScreen);
        EventManager.StartListening("UpdateCurrency", UpdateCurrency);
        EventManager.StartListening("UnlockAnimationGrindScreen", UnlockAnimation);

        EventManager.StartListening("ShowGame1", ShowGame1);
        EventManager.StartListening("ShowGame2", ShowGame2);

        noTouch.enabled = false;

        pageNames = new Dictionary<GrindableType, string>();
        pageNames.Add(GrindableType.Common, "Common");
        pageNames.Add(GrindableType.Uncommon, "Uncommon");
        pageNames.Add(GrindableType.Heroes, "Heroes");
        pageNames.Add(GrindableType.Legendary, "Legendary");
        spotlightScale = new Ease(1);
        spotlightPos = new Vector2Ease(); 

        // The assignment copies activeCharacter into scrollToCharacter so the LoadRows started by
        // OpenTab scrolls to it, and the character's type picks the opening page.
        GrindableType _targetType = Series.GetCharacterById(GameVars.scrollToCharacter = GameVars.activeCharacter).myType;

        switch (_targetType)
        {
            case GrindableType.Common:
                displayedPageNum = 0;
                break;
            case GrindableType.Uncommon:
                displayedPageNum = 1;
                break;
            case GrindableType.Heroes:
                displayedPageNum = 2;
                break;
            case GrindableType.Legendary:
                displayedPageNum = 3;
                break;
        }

        OpenTab(_targetType);

        UpdateCurrency();
        UpdateGrindableScreen();

        // Picks one character per type for the carousel images, in the same 0 to 3 order used for
        // displayedPageNum.
        List<string> _pageCharacters = new List<string>();
     
        for (int _i = 0; _i < 4; _i++)
        {
            GrindableType _type = GrindableType.Common;

            switch (_i)
            {
                case 0:
                    _type = GrindableType.Common;
                    break;
                case 1:
                    _type = GrindableType.Uncommon;
                    break;
                case 2:
                    _type = GrindableType.Heroes;
                    break;
                case 3:
                    _type = GrindableType.Legendary;
                    break;
            }

            string _chosenCharacter = GrindablePages.GetRandomLockedCharacter(_type);

            // Falls back to any character of the type when no locked one is returned, either as
            // null or as the string "-1".
            if (_chosenCharacter == "-1" || _chosenCharacter == null)
            {
                _chosenCharacter = GrindablePages.GetRandomCharacterFromType(_type);
            }

            _pageCharacters.Add(_chosenCharacter);

        }

        grindablePageScroller.gap = scrollerGap; 
        grindablePageScroller.Init();

        // Lays out three copies of the four pages side by side, twelve images in all. _count runs
        // from -4 to 7, so x positions go from -1460 to 2555 in steps of 365. The fifth image,
        // page 0 of the middle copy, sits at x 0.
        int _count =-4;

        for (int _j = 0; _j < 3; _j++)
        {
            for (int _i = 0; _i < 4; _i++)
            {
                GameObject _pageImageObj = Instantiate(pageImagePrefab);
                _pageImageObj.transform.SetParent(scrollerContainer); 
                _pageImageObj.transform.localPosition = new Vector2(_count * scrollerGap, 0);
                _pageImageObj.transform.localScale = Vector3.one * 0.85f;
                _pageImageObj.GetComponent<GrindablePageImage>().Init(_i, _pageCharacters[_i]);

                _count++;
            }
        }

        // The mini-game button is shown only when the player can afford ItemValue.MiniGame at the
        // time the screen opens.
        bool _showMiniGameButton = (GameManager.instance.CanAffordItem(ItemValue.MiniGame));

        miniGameButton.SetActive(_showMiniGameButton);

        // Moves the settings button into the no-ads button's horizontal slot before hiding the
        // no-ads button.
        settingsButton.anchoredPosition = new Vector2(noAdsButton.anchoredPosition.x, settingsButton.anchoredPosition.y); 
        noAdsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passing true hides the previous and next page buttons while a mini-game is shown; false
    /// restores them.
    /// </summary>
    public void SetUpGame(bool _cond)
    {
        prevButton.SetActive(!_cond);
        nextButton.SetActive(!_cond);   
    }

    void ShowGame1()
    {
        StartCoroutine(ShowGameSequence(1));
    }

    void ShowGame2()
    {
        StartCoroutine(ShowGameSequence(2));
    }

    /// <summary>
    /// A value of 1 opens game1Prefab; any other value opens game2Prefab.
    /// </summary>
    IEnumerator ShowGameSequence(int num)
    {
        // When staightToGame is -1 this is a normal request, so it stops the music and covers the
        // screen first. Otherwise OpenTransition has already covered the screen.
        if (GameVars.staightToGame == -1)
        {
            MusicManager.instance.StopLoop();
            TransitionManager.instance.DoTransitionIn();
            yield return new WaitForSeconds(1f);
        }

        // The flag is reset here so a later ShowGame event goes through the normal transition
        // path.
        GameVars.staightToGame = -1;

        GameObject _gameObj = Instantiate(num == 1 ? game1Prefab : game2Prefab);
        _gameObj.transform.SetParent(gameContainer, false);
        _gameObj.transform.localPosition = Vector2.zero;

        RectTransform _gameObjTransform = _gameObj.GetComponent<RectTransform>();
        _gameObjTransform.SetTop(0);
        _gameObjTransform.SetRight(0);
        _gameObjTransform.SetBottom(0);
        _gameObjTransform.SetLeft(0);

        // Hides the character list and page buttons while the game fills gameContainer;
        // UnlockFromGame shows them again.
        contentContainer.gameObject.SetActive(false);

        SetUpGame(true);

        TransitionManager.instance.DoTransitionOut();

        yield return new WaitForSeconds(0.5f);
        MusicManager.instance.PlayLoop(MusicTrack.MiniGame);
    }

    public void Game1Action()
    {
        EventManager.TriggerEvent("PokeGameGo");
    }

    public void Game2Action()
    {
        EventManager.TriggerEvent("SlideGameGo");
    }


    /// <summary>
    /// Runs only when showTransition is set. The canvas is enabled after the 1 second cover so the
    /// screen never appears uncovered. After that it either jumps into the requested mini-game or
    /// reveals the screen and starts its music.
    /// </summary>
    IEnumerator OpenTransition()
    {
        // With quickUnlock on, the current music is left playing instead of paused.
        if (!GameSettings.instance.quickUnlock)
        {
            MusicManager.instance.Pause();
        }

        TransitionManager.instance.DoTransitionIn();
        yield return new WaitForSeconds(1f);

        myCanvas.enabled = true;

        if (GameVars.staightToGame != -1)
        {
            StartCoroutine(ShowGameSequence(GameVars.staightToGame));
       
        }
        else
        {
            TransitionManager.instance.DoTransitionOut();
            MusicManager.instance.PlayLoop(MusicTrack.GrindableScreen);
        }
    }

    /// <summary>
    /// Picks a uniformly random locked Common character; Random.Range with int bounds excludes the
    /// upper bound, so every index is valid. Nothing happens when none is locked.
    /// </summary>
    void UnlockRandomCommon()
    {
        List<string> _lockedCharacters = GrindablePages.GetLockedCharacters(GrindableType.Common);

        if (_lockedCharacters.Count > 0)
        {
            string _chosenCharacter = _lockedCharacters[UnityEngine.Random.Range(0, _lockedCharacters.Count)];

            UnlockCharacter(_chosenCharacter);
        }
    }

    /// <summary>
    /// Same as UnlockRandomCommon, for the Uncommon type.
    /// </summary>
    void UnlockRandomUncommon()
    {
        List<string> _lockedCharacters = GrindablePages.GetLockedCharacters(GrindableType.Uncommon);

        if (_lockedCharacters.Count > 0)
        {
            string _chosenCharacter = _lockedCharacters[UnityEngine.Random.Range(0, _lockedCharacters.Count)];

            UnlockCharacter(_chosenCharacter);
        }
    }


    void UpdateGrindableScreen()
    {
        SeriesStat _stat = GrindablePages.GetAllSetsStat();
        // The localized title is a format string that receives the unlocked count as argument 0
        // and the total as argument 1.
        string _text = string.Format(LanguageManager.instance.Get("Your Grindable Sets title"), _stat.unlocked, _stat.total);

        pageTitle.text = _text;
    }

    /// <summary>
    /// Re-enables touches blocked by UnlockSequence; it runs only when the UnlockSequenceEnded
    /// event fires.
    /// </summary>
    void UnlockSequenceEnded()
    {
        noTouch.enabled = false;
    }

    /// <summary>
    /// Callback for the scroll values passed to LD.ValueTo in ScrollTo; it writes the same value to
    /// the scroll rect's normalized y and to the content's anchored y.
    /// </summary>
    void UpdateScroll(float yPos)
    {
        scrollRect.normalizedPosition = new Vector2(0, yPos);
        contentContainer.anchoredPosition = new Vector2(0, yPos);
    }

    void ScrollTo(float yPos)
    {
        ScrollTo(yPos, false);
    }

    void ScrollTo(float yPos, bool _instant)
    {
        // Negative targets become 0, so a character near the top of the list scrolls to the top.
        yPos = Mathf.Clamp(yPos, 0, 100000000);

        float _fromY = contentContainer.anchoredPosition.y;
        float _toY = yPos;

        // Passes the content's current y and the clamped target to LD.ValueTo with UpdateScroll as
        // callback, using 0.01 seconds when instant and 0.2 seconds otherwise.
        LD.ValueTo(UpdateScroll, iTween.Hash("time", _instant ? .01f : .2f, "from", _fromY, "to", _toY, "onupdate", "UpdateScroll", "easetype", iTween.EaseType.easeInOutQuad));
    }

    void MakeParticles()
    {

        // Thirty particles, each on its own 12 degree segment of the circle, so the burst covers
        // all 360 degrees.
        int _amt = 30;
        float _segment = 360f / _amt;

        Color _darkColor = ColorSystem.Instance.Get("black");
        Color _yellowColor = ColorSystem.Instance.Get("uiYellow");

        for (int _i = 0; _i < _amt; _i++)
        {

            Vector2 _startPos = Vector2.zero;
            float _startRot = Random.Range(0f, 360f);
            float _segRot = _segment * _i;
            // Each particle starts at a random radius of 100 to 450 along its segment angle and is
            // sent 1500 further out along the same angle. With a start offset of 300 the end
            // radius is 1800. The trip takes a random 3.5 to 10 seconds.
            float _startOffset = Random.Range(100f, 450f);
            float _endOffset = 1500f;
            float _time = Random.Range(3.5f, 10f);

            Vector2 _startPos_ = LD.GetPower(_segRot, _startOffset); 
            Vector2 _endPos_ = LD.GetPower(_segRot, _startOffset + _endOffset);

            Transform _particle = Instantiate(particlePrefab).transform;
            _particle.SetParent(particleContainer);
            _particle.localPosition = _startPos_; 
            Vector3 _euler1 = new Vector3(0, 0, _startRot);
            // The target angle is two full turns past the random start angle.
            Vector3 _euler2 = new Vector3(0, 0, _startRot + 360 * 2);
            _particle.localEulerAngles = _euler1;

            if (LD.FlipACoin())
            {
                Color _col = ColorSystem.Instance.Get("black");
                _col.a = 0.2f;
                _particle.GetComponent<SVGImage>().color = _col;
            }
            else
            {
                _particle.GetComponent<SVGImage>().color = GameVars.blood1;
            }

            iTween.MoveTo(_particle.gameObject, iTween.Hash("time", _time, "x", _endPos_.x, "y", _endPos_.y, "isLocal", true, "easetype", iTween.EaseType.linear));
            iTween.RotateTo(_particle.gameObject, iTween.Hash("time", _time, "rotation", _euler2));

            if (LD.FlipACoin())
            {
                _particle.localScale = Vector2.one * 0.5f;
            }
        }

        particleCircle.gameObject.SetActive(true);
        particleCircle2.gameObject.SetActive(true);
        // The particle circle starts at scale 3, and 3 to 1 over 0.2 seconds is passed to
        // LD.ValueTo with ChangeCircleScale as callback.
        ChangeCircleScale(3f);
        LD.ValueTo(ChangeCircleScale, iTween.Hash("time", 0.2f, "from", 3f, "to", 1, "onupdate", "ChangeCircleScale", "easetype", iTween.EaseType.easeOutQuad));

        // The pulse loop is started once; the null check stops repeated calls from starting a
        // second loop.
        if (pulseCircleRoutine == null) pulseCircleRoutine = StartCoroutine(PulseCircle());

        ChangeCircleContainerScale(1f);
        circleContainer.gameObject.SetActive(true);

        // Restarting HideCircles on each call means the 2.2 second countdown begins again from the
        // latest burst.
        if (hideCirclesRoutine != null)
        {
            StopCoroutine(hideCirclesRoutine);

        }
        hideCirclesRoutine = StartCoroutine(HideCircles());
    }

    void ChangeCircleScale(float _scale)
    {
        particleCircle.localScale = Vector3.one * _scale;
    }

    void ChangeCircleContainerScale(float _scale)
    {
        circleContainer.localScale = Vector3.one * _scale;
    }

    Coroutine hideCirclesRoutine;
    Coroutine pulseCircleRoutine;

    /// <summary>
    /// Waits 2.2 seconds, passes 1 to 0 over 0.5 seconds to LD.ValueTo for the container scale,
    /// then deactivates the container after that half second.
    /// </summary>
    IEnumerator HideCircles()
    {
        yield return new WaitForSeconds(2.2f);

        LD.ValueTo(ChangeCircleContainerScale, iTween.Hash("time", 0.5f, "from", 1f, "to", 0, "onupdate", "ChangeCircleContainerScale", "easetype", iTween.EaseType.easeOutQuad));

        yield return new WaitForSeconds(0.5f);
        circleContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every 0.5 seconds it passes 1.4 to 1 to LD.ValueTo with ChangeCircle2Scale as callback. It
    /// has no exit, so it lasts until the component stops it or is destroyed.
    /// </summary>
    IEnumerator PulseCircle()
    {
        while (true)
        {
            LD.ValueTo(ChangeCircle2Scale, iTween.Hash("time", 0.5f, "from", 1.4f, "to", 1, "onupdate", "ChangeCircle2Scale", "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);
        }
    }

    void ChangeCircle2Scale(float _scale)
    {
        particleCircle2.localScale = Vector3.one * _scale;
    }

    /// <summary>
    /// Keeps a reference to the caller's list, not a copy, and consumes it from the front as
    /// unlocks proceed.
    /// </summary>
    public void UnlockCharacters(List<string> _ids)
    {
        charactersToUnlock = _ids;

        UnlockAMultipleCharacter();
    }

    /// <summary>
    /// Needs at least one ID in charactersToUnlock. It unlocks the first ID and sets
    /// unlockingMultiples when more remain, so with three IDs the first call leaves two and sets
    /// the flag true.
    /// </summary>
    public void UnlockAMultipleCharacter()
    {
        string _charToUnlock = charactersToUnlock[0];
        charactersToUnlock.RemoveAt(0);

        unlockingMultiples = (charactersToUnlock.Count > 0);

        UnlockCharacter(_charToUnlock);
    }


    /// <summary>
    /// Setting scrollToCharacter makes any LoadRows started for this unlock scroll to the character
    /// as well.
    /// </summary>
    public void UnlockCharacter(string _id)
    {
        GameVars.activeCharacter = _id;
        GameVars.scrollToCharacter = GameVars.activeCharacter;
        StartCoroutine(WaitToUnlock(_id));
    }

    IEnumerator WaitToUnlock(string _id)
    {

        // Waits one frame before checking renderedGrindables.
        yield return null;

        //if the page of the unlocking grindable is not loaded then load it
        if (!renderedGrindables.ContainsKey(_id))
        {
            GrindableType _type = GrindablePages.GetTypeByCharacterID(_id);

            OpenTab(_type);
            // Clears the flag here as well, so the loop below waits for the rows of the newly
            // opened tab.
            rowsLoaded = false;
        }

        while (!rowsLoaded)
        {
            yield return null;
        }

        // A secretGameNumber other than -1 adds the reveal overlay, and the 2 second wait lets it
        // play before the list scrolls.
        bool _isSecretGame = Series.GetCharacterById(_id).secretGameNumber != -1;

        if ( _isSecretGame)
        {
            StartCoroutine(ShowSecretReveal());
            yield return new WaitForSeconds(2f);
        }

        // Jumps instantly to the character so its row is in place before the spotlight starts
        // following it.
        ScrollToCharacter(_id, true);

        StartCoroutine(UnlockSequence(_id));
    }

    void ChangeSecretBGAlpha(float _a)
    {
        Color _newCol = Color.white;
        _newCol.a = _a;
        secretRevealImage.color = _newCol;
    }

    /// <summary>
    /// Fades the backdrop to 0.9 alpha, pops the box in with sounds, pops it again and hides it,
    /// then fades the backdrop out. It lasts about 4.6 seconds.
    /// </summary>
    IEnumerator ShowSecretReveal()
    {
        MusicManager.instance.StopLoop();

        secretRevealBox.SetActive(false);
        secretReveal.SetActive(true);
        ChangeSecretBGAlpha(0);

        LD.ValueTo(ChangeSecretBGAlpha, iTween.Hash("time", 0.25f, "from", 0, "to", 0.9f, "onupdate", "ChangeSecretBGAlpha"));

        yield return new WaitForSeconds(0.5f);

        secretRevealBox.SetActive(true);

        AudioManager.instance.Play("pop01");
        AudioManager.instance.Play("cheer"); 

        LD.ScalePop(secretRevealBox);

        yield return new WaitForSeconds(1f);

        LD.ScalePop(secretRevealBox);

        AudioManager.instance.Play("pop02");

        yield return new WaitForSeconds(0.1f);

        secretRevealBox.SetActive(false);

        yield return new WaitForSeconds(1f);

        LD.ValueTo(ChangeSecretBGAlpha, iTween.Hash("time", 0.25f, "from", 0.9f, "to", 0, "onupdate", "ChangeSecretBGAlpha"));

        yield return new WaitForSeconds(1f);

        secretReveal.SetActive(false); 

    }

    /// <summary>
    /// Waits for rows again because it can also be started while a tab is still loading.
    /// </summary>
    IEnumerator UnlockSequence(string _id)
    {
        while (!rowsLoaded)
        {
            yield return null;
        }

        // Blocks touches for the rest of the unlock; only the UnlockSequenceEnded event clears
        // noTouch.
        noTouch.enabled = true;
        spotlight.enabled = true;
        ChangeSpotlightAlpha(0f);
        // Update reads this transform each frame to move the spotlight and circles to the
        // unlocking character.
        unlockingGrindable = renderedGrindables[_id].grindableUI.transform;

        if (!GameSettings.instance.quickUnlock)
        {
            MusicManager.instance.PlayLoop(MusicTrack.GrindableScreenUnlock);
        }

        CharacterData _unlockedCharacter = Series.GetCharacterById(_id);

        SeriesStat _stat = Series.GetSetStat(_unlockedCharacter.categoryID);

        // When the character's set stat shows exactly 3 unlocked, its category ID is recorded in
        // GameVars.setsUnlocked, creating the list if needed.
        if (_stat.unlocked == 3)
        {
            if (GameVars.setsUnlocked == null)
            {
                GameVars.setsUnlocked = new List<string>();
            }

            GameVars.setsUnlocked.Add(_unlockedCharacter.categoryID);
        }

        LD.ValueTo(ChangeSpotlightAlpha, iTween.Hash("time", 0.5, "from", 0, "to", 0.75f, "onupdate", "ChangeSpotlightAlpha"));

        renderedGrindables[_id].UnlockAnimation();

        CharacterData _character = Series.GetCharacterById(_id);

        bigName.text = LanguageManager.instance.Get(_character.name);
        bigName.enabled = true;
        ChangeTextAlpha(1f);

        yield return new WaitForSeconds(.5f);

        // The sound index climbs 1, 2, 3, 4 over the first four unlocks and then stays at 4 for
        // every later one.
        if (unlockCount < 4)
        {
            unlockCount++;
        }

        AudioManager.instance.Play("shortUnlock" + unlockCount);

    }

    void ChangeSpotlightAlpha(float _alpha)
    {
        Color _col = Color.black;
        _col.a = _alpha;
        spotlight.color = _col;
    }

    void UnlockAnimation()
    {
        StartCoroutine(UnlockPopSequence());
    }

    /// <summary>
    /// Entry from a mini-game: it restores the list and page buttons under a full white flash,
    /// fades the flash over 1 second after a 1 second delay, then runs the normal unlock.
    /// </summary>
    public void UnlockFromGame(string _id)
    {
        flash.enabled = true;
        contentContainer.gameObject.SetActive(true);
        SetUpGame(false);

        StartCoroutine(UnlockFromGameSequence(_id));
    }

    IEnumerator UnlockFromGameSequence(string _id)
    {
        yield return new WaitForSeconds(1f);

        LD.ValueTo(ChangeFlashAlpha, iTween.Hash("time", 1, "from", 1, "to", 0, "onupdate", "ChangeFlashAlpha"));

        yield return new WaitForSeconds(1f);

        UnlockCharacter(_id);
    }

    /// <summary>
    /// Triggered by the UnlockAnimationGrindScreen event. circle1 grows to 2 over 0.125 seconds,
    /// returns to 1 over the next 0.125 seconds, then shrinks to 0 over 0.5 seconds. The three
    /// ScaleTo calls use delays 0, 0.125 and 0.25 so they follow one another.
    /// </summary>
    IEnumerator UnlockPopSequence()
    {
        LD.ScalePop(bigName.gameObject);
        bigName.enabled = true;

        MakeParticles();

        circle1.enabled = true;
        circle1Transform.localScale = Vector3.one;

        iTween.ScaleTo(circle1.gameObject, iTween.Hash("time", 0.125f, "scale", Vector3.one * 2f, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.ScaleTo(circle1.gameObject, iTween.Hash("delay", 0.125f, "time", 0.125f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInQuad));
        iTween.ScaleTo(circle1.gameObject, iTween.Hash("delay", 0.25f, "time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutQuad));

        flash.enabled = true;

        yield return new WaitForSeconds(0.15f);

        // The flash fades over 2 seconds while the rest continues. About 1.45 seconds after the
        // pop, circle1 is hidden and the spotlight fades from 0.75 to 0.
        LD.ValueTo(ChangeFlashAlpha, iTween.Hash("time", 2, "from", 1, "to", 0, "onupdate", "ChangeFlashAlpha"));

        yield return new WaitForSeconds(1.2f);

        yield return new WaitForSeconds(0.1f);

        circle1.enabled = false;

        LD.ValueTo(ChangeSpotlightAlpha, iTween.Hash("time", 0.25f, "from", 0.75f, "to", 0, "onupdate", "ChangeSpotlightAlpha"));

        yield return new WaitForSeconds(0.25f);

        LD.ValueTo(ChangeTextAlpha, iTween.Hash("time", 0.25f, "from", 1, "to", 0, "onupdate", "ChangeTextAlpha"));

        yield return new WaitForSeconds(1f);

        bigName.enabled = false;
    }

    public void ChangeTextAlpha(float _alpha)
    {
        // The big name keeps a fixed dark grey; only its alpha changes.
        Color _col = new Color(0.2f, 0.2f, 0.2f, 1);
        _col.a = _alpha;
        bigName.color = _col;
    }

    public void ChangeFlashAlpha(float _alpha)
    {
        Color _col = Color.white;
        _col.a = _alpha;
        flash.color = _col;
    }

	/// <summary>
	/// Stops the loop music, then destroys the screen through the transition callback, so the
	/// removal happens under cover.
	/// </summary>
	public void CloseScreen()
	{
        MusicManager.instance.StopLoop();
		TransitionManager.instance.DoTransition(DestroyScreen, 0.1f);
	}

    void DestroyScreen()
    {
        MusicManager.instance.Play();
        Destroy(gameObject);
    }

	/// <summary>
	/// Removes the same eight listeners that Start registered, so the events no longer call into
	/// this destroyed screen.
	/// </summary>
	void OnDestroy()
	{
        instance = null;
        EventManager.StopListening("UnlockRandomCommon", UnlockRandomCommon);
        EventManager.StopListening("UnlockRandomUncommon", UnlockRandomUncommon);
        EventManager.StopListening("UnlockSequenceEnded", UnlockSequenceEnded);
        EventManager.StopListening("UpdateGrindableScreen", UpdateGrindableScreen);
        EventManager.StopListening("UpdateCurrency", UpdateCurrency);
        EventManager.StopListening("UnlockAnimationGrindScreen", UnlockAnimation);

        EventManager.StopListening("ShowGame1", ShowGame1);
        EventManager.StopListening("ShowGame2", ShowGame2);
	}

    /// <summary>
    /// Any number outside 0 to 3 opens the Common tab.
    /// </summary>
    public void OpenTabByNumber(int _num)
    {
        GrindableType _type;

        switch (_num)
        {
            case 0:
                _type = GrindableType.Common;
                break;
            case 1:
                _type = GrindableType.Uncommon;
                break;
            case 2:
                _type = GrindableType.Heroes;
                break;

            case 3:
                _type = GrindableType.Legendary;
                break;
            default:
                _type = GrindableType.Common;
                break;
        }

        OpenTab(_type);

    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old rows are still children while
    /// LoadRows starts adding new ones.
    /// </summary>
    public void OpenTab(GrindableType _type)
    {
        foreach (Transform child in contentContainer)
        {
            Destroy(child.gameObject);
        }

        activeTab = _type;

        // The pitch is randomised even when quickUnlock suppresses the sound.
        AudioManager.instance.RandomisePitch("openTab");

        if (!GameSettings.instance.quickUnlock)
        {
            AudioManager.instance.Play("openTab");
        }

        // Stops a LoadRows still in progress so that only one coroutine adds rows to the content
        // and rebuilds renderedGrindables.
        if (loadRowsRoutine != null)
        {
            StopCoroutine(loadRowsRoutine);
        }
        loadRowsRoutine = StartCoroutine(LoadRows(_type));

        switch (_type)
        {
            case GrindableType.Common:
                displayedPageNum = 0;
                break;
            case GrindableType.Uncommon:
                displayedPageNum = 1;
                break;
             case GrindableType.Heroes:
                displayedPageNum = 2;
                break;
             case GrindableType.Legendary:
                displayedPageNum = 3;
                break;
        }

        // Keeps the carousel on the same page as the opened tab, using the 0 to 3 index set just
        // above.
        grindablePageScroller.ScrollToPage(displayedPageNum);
    }

    void UpdateCurrency()
    {
        int _hc = InventoryManager.instance.GetCurrency(GameCurrency.HC);
        int _sc = InventoryManager.instance.GetCurrency(GameCurrency.SC);

        // Labels are rewritten only when a value changes from what was last shown.
        if (_hc != displayedHC)
        {
            HCText.text = LanguageManager.instance.FormatNumber(_hc);
            displayedHC = _hc;
        }
        if (_sc != displayedSC)
        {
            SCText.text = LanguageManager.instance.FormatNumber(_sc);
            displayedSC = _sc;
        }
    }

    /// <summary>
    /// Any value outside 0 to 3 opens nothing.
    /// </summary>
    public void OpenPageByNumber()
    {
        switch (displayedPageNum)
        {
            case 0:
                OpenTab(GrindableType.Common);
                break;
            case 1:
                OpenTab(GrindableType.Uncommon);
                break;
            case 2:
                OpenTab(GrindableType.Heroes);
                break;
            case 3:
                OpenTab(GrindableType.Legendary);
                break;
        }
    }

    /// <summary>
    /// Wraps past the last page: from page 3 it goes to 0.
    /// </summary>
    public void NextPage()
    {
   
        displayedPageNum++;
        if (displayedPageNum > 3)
        {
            displayedPageNum = 0;
        }

        OpenPageByNumber();
    }

    /// <summary>
    /// Wraps below the first page: from page 0 it goes to 3.
    /// </summary>
    public void PreviousPage()
    {
        displayedPageNum--;
        if (displayedPageNum < 0)
        {
            displayedPageNum = 3;
        }

        OpenPageByNumber();
    }

    void ScrollToCharacter(string _id, bool _instant)
    {
        // Uses the anchored y of the grindable's grandparent, negated, and scrolls 450 above it. A
        // row at y -1200 gives 1200, so the target is 750.
        float _charY = -renderedGrindables[_id].transform.parent.parent.GetComponent<RectTransform>().anchoredPosition.y;
        ScrollTo(_charY - 450, _instant);
    }

    /// <summary>
    /// Builds one row per category, one per frame. It then scrolls to GameVars.scrollToCharacter,
    /// appends the secret-game entries for the type and triggers any pending row unlock. rowsLoaded
    /// becomes true only after all of that, including the 1 second wait before UnlockRow.
    /// </summary>
    IEnumerator LoadRows(GrindableType _type)
    {
        rowsLoaded = false;
        renderedGrindables = new Dictionary<string, CustomiseGrindable>();
        CustomiseRowScript unlockRow = null;
        List<RectTransform> rows = new List<RectTransform>(); 

        List<CharacterCategory> _categoryList = GrindablePages.GetPageList(_type);

        for (int _i = 0; _i < _categoryList.Count; _i++)
        {
            GameObject _row = Instantiate(Resources.Load<GameObject>("Prefabs/Customise/Customise Row"));
            _row.transform.SetParent(contentContainer, false);
            CustomiseRowScript _rowScript = _row.GetComponent<CustomiseRowScript>();
            _rowScript.Init(_categoryList[_i]);

            List<CustomiseGrindable> _grindablesInRow = _rowScript.GetCharacters();

            for (int _j = 0; _j < _grindablesInRow.Count; _j++)
            {
                // Add throws if two rows contain the same character ID.
                renderedGrindables.Add(_grindablesInRow[_j].myID, _grindablesInRow[_j]);
            }

            rows.Add(_row.GetComponent<RectTransform>());

            yield return new WaitForEndOfFrame();

        }

        // One more frame passes before row positions are read for scrolling.
        yield return new WaitForEndOfFrame();
 
        //Check if the current page needs to be scrolled down to show a specific grindable
        if (GameVars.scrollToCharacter != null && GameVars.scrollToCharacter != "")
        {
            for (int _i = 0; _i < _categoryList.Count; _i++)
            {
                // Every category containing the character triggers a scroll to its row, so with
                // duplicates the last one found wins.
                if (_categoryList[_i].Contains(GameVars.scrollToCharacter))
                {
                    float _charY = -rows[_i].GetComponent<RectTransform>().anchoredPosition.y;
                    ScrollTo(_charY - 450);

                    // The pending unlock is taken only when it names the same character as the
                    // scroll target. Both GameVars fields are then cleared so the unlock is not
                    // repeated by a later load.
                    if (GameVars.unlockCharacter == GameVars.scrollToCharacter)
                    {
                        unlockRow = rows[_i].GetComponent<CustomiseRowScript>();
                        GameVars.unlockCharacter = null;
                        GameVars.scrollToCharacter = null;
                    }
                }
            }
        }

        // Secret-game entries go after all rows, at the end of the list. The Common page shows
        // game 1 while fewer than 4 of its secrets are unlocked, and always shows a game-2 finder
        // with myNum 2.
        if (_type == GrindableType.Common)
        {
                if (GrindablePages.GetSecretUnlockCount(1) < 4)
                {
                    GameObject _secretGrindableObj = Instantiate(secretGrindableGame1Prefab);
                    _secretGrindableObj.transform.SetParent(contentContainer, false);
                }

            GameObject _secretGrindableObj2 = Instantiate(secretGrindableGame2Prefab);
            _secretGrindableObj2.transform.SetParent(contentContainer, false);

            SecretGameFindMe _secretGameFindMe = _secretGrindableObj2.GetComponent<SecretGameFindMe>();
            _secretGameFindMe.myNum = 2;
        }
        else if (_type == GrindableType.Uncommon)
        {
            GameObject _secretGrindableObj2 = Instantiate(secretGrindableGame2Prefab);
            _secretGrindableObj2.transform.SetParent(contentContainer, false);

            SecretGameFindMe _secretGameFindMe = _secretGrindableObj2.GetComponent<SecretGameFindMe>();
            _secretGameFindMe.myNum = 1;
        }
        else if (_type == GrindableType.Heroes)
        {
                    // The Heroes page shows game 3 while fewer than 4 of its secrets are unlocked;
                    // Legendary adds nothing.
                    if (GrindablePages.GetSecretUnlockCount(3) < 4)
                    {
                        GameObject _secretGrindableObj = Instantiate(secretGrindableGame3Prefab);
                        _secretGrindableObj.transform.SetParent(contentContainer, false);
                    }
        }


        if (unlockRow != null)
        {
            yield return new WaitForSeconds(1f);
            InventoryManager.instance.UnlockRow(unlockRow.id); 
        }


        rowsLoaded = true; 

    }


	// Update is called once per frame
	void Update () {

        // Runs only while the spotlight is on and an unlocking character is set. The spotlight
        // eases toward the character's position and toward 4 times its x scale, with a random 1
        // percent jitter. It spins at 1000 degrees per second, and the particle circles are placed
        // on the character.
        if (spotlight.enabled)
        {
            if (unlockingGrindable != null)
            {
                spotlightPos.ActualVector2 = unlockingGrindable.position;
                spotlightPos.GetEased(0.5f);
                spotlightTransform.position = spotlightPos.EasedVector2; 

                spotlightScale.Actual = unlockingGrindable.localScale.x * 4;
                spotlightScale.GetEased(0.1f);
                spotlightTransform.localScale = Vector3.one * spotlightScale.Eased * Random.Range(0.99f, 1.01f);

                Vector3 _euler = spotlightTransform.localEulerAngles;
                _euler.z += 1000 * Time.deltaTime;
                spotlightTransform.localEulerAngles = _euler;

                circleContainer.transform.position = unlockingGrindable.position; 
            }
        }
	}
}
