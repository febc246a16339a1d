/*
 * Runs a claw-machine minigame in which the player pays, sweeps a claw, drops it onto
 * physics-driven prizes and collects what it carries back. Start registers input events and, after
 * half a second, StartSequence raises the 2D physics settings and calls Init, which builds the
 * prize list and spawns the prizes. GrabberDown and GrabberUp change grabberPhase and speed,
 * Update moves the grabber according to that phase, and GrabPrize hands a touched prize to the
 * claw. On return, Drop and WinSequence pay out and call ResetGrabber. ShowModal, CloseSequence
 * and CloseGrabber end the session and restore the physics settings.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;



public class GrabberGame : MonoBehaviour {

    /// <summary>
    /// Holds the live instance from Start until OnDestroy, and is null outside that span.
    /// </summary>
    public static GrabberGame instance;



    public Transform canvasTransform;

    public GameObject prizePrefab;

    public Transform prizeParent;

    public Transform grabber;

    public Transform trapDoor;

    /// <summary>
    /// OpenHand keeps this image and handOpened in opposite enabled states.
    /// </summary>
    public SVGImage handClosed;

    public SVGImage handOpened;

    public Rigidbody2D handRB;



    /// <summary>
    /// Start overwrites this with handRB's transform, so any inspector value is replaced.
    /// </summary>
    public Transform handTransform;



    public Transform gemTransform;

    public Transform coinTransform;

    public Transform slotTransform;

    public RectTransform glintTransform;

    public Transform winPos;

    public GameObject instructionsObject;

    public GameObject currencyObject;

    public Image noWinImage;

    public Image grabberTouch;

    public Text noWinText;

    public Text noWinContinueText;

    public Canvas myCanvas;

    public bool unlockingCharacter;



    /// <summary>
    /// Static, so it keeps counting across grabber instances. Init cycles it 0, 1, 2, 3 and then
    /// back to 0.
    /// </summary>
    public static int timesOpened = 0;



    GameObject gemImage, coinImage;

    /// <summary>
    /// Scales the sweep, climb and return speeds in Update. GrabberDown sets 2.75 during the drop
    /// or return phases, and GrabberUp resets it to 1.
    /// </summary>
    float speedMultiplier = 1;

    string lastInSetId = "-1";



    /// <summary>
    /// True while the grabber waits at its start position. Only then does GrabberDown try to charge
    /// the player, and ResetGrabber sets it back.
    /// </summary>
    bool inInitPos = true;



    // grabber moving bits

    float minX = -260;

    /// <summary>
    /// Sweep limits in local units. Moving clamps only at maxX, MovingBack clamps to both ends, and
    /// GrabberDown drops only while x is strictly greater than minX.
    /// </summary>
    float maxX = 400;



    /// <summary>
    /// Bodies of all spawned prizes, appended by MakePrizes in spawn order. ShakeDevice pushes each
    /// one.
    /// </summary>
    List<Rigidbody2D> prizeRBList;

    private bool playedTrack2 = false;

    /// <summary>
    /// Drives Update's movement and GrabberDown's response.
    /// </summary>
    GrabberPhase grabberPhase = GrabberPhase.Init;

    List<PrizeType> prizeTypeList;

    List<GamePrize> prizeList;

    /// <summary>
    /// A 5 by 5 grid built by Init. MakePrizes indexes it by prize index, so the prize list must
    /// not exceed 25 entries.
    /// </summary>
    List<Vector2> spawnPositions;

    /// <summary>
    /// Set on press in GrabberDown and cleared on release in GrabberUp.
    /// </summary>
    bool pressOn = false;



    /// <summary>
    /// Captured in Start. The return phases clamp toward it and compare with it exactly to detect
    /// arrival.
    /// </summary>
    Vector2 grabberInitPos;

    /// <summary>
    /// Working copy of the grabber's local position. Update edits it and writes it back to the
    /// transform.
    /// </summary>
    Vector2 grabberPos;

    /// <summary>
    /// Makes GrabPrize accept only the first prize touched; ResetGrabber clears it.
    /// </summary>
    bool hasObject = false;

    /// <summary>
    /// The prize being held or just released. Drop and WinSequence read it, so GrabPrize or
    /// TestPrize must set it before Drop runs.
    /// </summary>
    Rigidbody2D prizeRB;



    /// <summary>
    /// Lets ShowModal open the currency modal once. A later short-of-funds check closes the game
    /// instead.
    /// </summary>
    bool shownModal = false;

    /// <summary>
    /// Kept so CloseNoWin can stop the blinking started in WinSequence's dud branch.
    /// </summary>
    Coroutine noWinRoutine;



    /// <summary>
    /// Grindable IDs won this session. CloseSequence unlocks them if there are any and otherwise
    /// reloads the scene.
    /// </summary>
    List<string> wonGrindables;

    // Use this for initialization

    void Start() {

        instance = this;



        // Read before any movement so the start position is the one placed in the scene.
        grabberPos = grabber.localPosition;

        grabberInitPos = grabberPos;



        // Init runs inside this delayed sequence, so prize spawning begins half a second after
        // Start.
        StartCoroutine(StartSequence());



        // OnDestroy removes exactly these four handlers.
        EventManager.StartListening("GrabberDown", GrabberDown);

        EventManager.StartListening("GrabberUp", GrabberUp);

        EventManager.StartListening("GrabberGotPrize", GrabberGotPrize);



        EventManager.StartListening("EndOfUILoop", EndOfUILoop);



        gemImage = Resources.Load<GameObject>("Prefabs/gemImage");

        coinImage = Resources.Load<GameObject>("Prefabs/coinImage");



        prizeRBList = new List<Rigidbody2D>();



        grindableUIprefab = Resources.Load<GameObject>("Prefabs/Customise/Grindable UI");



        GameVars.gamePrompt = 1;



        handTransform = handRB.transform;



        wonGrindables = new List<string>();



        if (GameTests.instance.autoPlayGrabber) {

            StartCoroutine(AutoPlay());

        }



        if (GameTests.instance.testGrabberPrizes) {

            grabberTouch.enabled = false;

        }



        SetSFXPitch(1);





        // Counts every opening. The tutorial-end and first-open analytics are logged only when the
        // count is exactly 1.
        SaveData.instance.myData.grabberCount++;



        if (SaveData.instance.myData.grabberCount == 1) {

            AnalyticsManager.instance.LogTutorialStepComplete(TutorialStep.END_OF_TUTORIAL, "Opened grabber (End of tutorial)");

            AnalyticsManager.instance.LogOpenGrabber();

        }

    }



    /// <summary>
    /// Moves the body to local (-1000, -1000) and releases it at once, skipping the sweep. Drop
    /// reparents it at that world position, and WinSequence then pays out its prize.
    /// </summary>
    public void TestPrize(Rigidbody2D _rb) {

        prizeRB = _rb;

        prizeRB.transform.localPosition = new Vector2(-1000, -1000);



        Drop();

    }



    IEnumerator AutoPlay() {

        yield return new WaitForSeconds(1f);

    }



    IEnumerator StartSequence() {

        yield return new WaitForSeconds(0.5f);



        // Gravity -200 and iteration counts 80 and 30 are set only for the minigame; CloseGrabber
        // restores -20, 8 and 3.
        Physics2D.gravity = new Vector2(0f, -200);

        Physics2D.velocityIterations = 80;

        Physics2D.positionIterations = 30;



        Init();



        // Hidden while the grabber is open; CloseGrabber re-enables it.
        GameVars.objectParent.gameObject.SetActive(false);



        StartCoroutine(GlintSequence());

    }



    /// <summary>
    /// Loops until this object is destroyed. Every 1 to 6 seconds it sweeps the glint from y 1000
    /// to -1000 in 0.3 s through GlintPos.
    /// </summary>
    IEnumerator GlintSequence() {

        while (true) {

            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 6f));



            LD.ValueTo(GlintPos, iTween.Hash("time", 0.3f, "from", 1000, "to", -1000f, "onupdate", "GlintPos", "easetype", iTween.EaseType.linear));

        }

    }



    /// <summary>
    /// Gives every prize body a force from a random angle of 0–360 and a strength of 20000–30000,
    /// passed through LD.GetPower.
    /// </summary>
    void ShakeDevice() {

        for (int j = 0; j < prizeRBList.Count; j++) {

            Vector2 power = LD.GetPower(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(20000f, 30000f));



            prizeRBList[j].AddForce(power);

        }

    }



    void GlintPos(float _y) {

        glintTransform.anchoredPosition = new Vector2(0, _y);

    }



    /// <summary>
    /// Shows at most 20 flying icons, then credits one unit per icon every 0.05 s and adds any
    /// remainder in one call. For 40 gems this gives 20 icons, 20 single credits and then 20 at
    /// once; 7 coins give 7 icons and 7 credits. A zero or negative amount credits nothing.
    /// </summary>
    IEnumerator WinCurrencySequence(GameCurrency _currency, int _amount) {

        yield return new WaitForSeconds(0.05f);



        int renderAmount = Mathf.Clamp(_amount, 0, 20);



        Vector2 currencyInitPos = winPos.position;

        // HC icons fly to the gem counter; any other currency flies to the coin counter.
        Vector2 currencyEndPos = (_currency == GameCurrency.HC) ? gemTransform.position : coinTransform.position;



        AudioManager.instance.Play("hcPickup");



        for (int i = 0; i < renderAmount; i++) {

            GameObject currencyImage = Instantiate((_currency == GameCurrency.HC) ? gemImage : coinImage);

            currencyImage.transform.SetParent(canvasTransform);



            Vector2 power = LD.GetPower(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(20, 50));



            currencyImage.transform.position = currencyInitPos;



            float explodeTime = 0.1f;

            float moveDelay = UnityEngine.Random.Range(0.1f, 0.3f);

            float moveTime = 0.5f;



            iTween.MoveTo(currencyImage, iTween.Hash("time", explodeTime, "x", currencyInitPos.x + power.x, "y", currencyInitPos.y + power.y, "easetype", iTween.EaseType.easeInOutQuad));

            iTween.MoveTo(currencyImage, iTween.Hash("delay", moveDelay, "time", moveTime, "x", currencyEndPos.x, "y", currencyEndPos.y, "easetype", iTween.EaseType.easeInQuad));



            float scaleUp = UnityEngine.Random.Range(2f, 2.5f);



            iTween.ScaleTo(currencyImage, iTween.Hash("delay", moveDelay, "time", moveTime * 0.5f, "scale", Vector3.one * scaleUp, "easetype", iTween.EaseType.easeOutQuad));

            iTween.ScaleTo(currencyImage, iTween.Hash("delay", moveDelay + moveTime * 0.5f, "time", moveTime * 0.5f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInQuad));



            // Each icon is destroyed as its last move ends: 0.1 + 0.1–0.3 + 0.5, so 0.7 to 0.9 s
            // after spawning.
            Destroy(currencyImage, explodeTime + moveDelay + moveTime);



            // Spawns one icon per frame.
            yield return new WaitForEndOfFrame();

        }



        // Crediting starts only after the last icon has been spawned.
        for (int i = 0; i < renderAmount; i++) {

            InventoryManager.instance.IncrementCurrency(_currency, 1);



            yield return new WaitForSeconds(0.05f);

        }



        if (renderAmount < _amount) {

            InventoryManager.instance.IncrementCurrency(_currency, _amount - renderAmount);

        }

    }



    /// <summary>
    /// Charges the minigame price immediately, then flies 20 gem icons from the gem counter to the
    /// slot, one per frame. Only after the last icon does it call Paid. Until then the phase stays
    /// Paying, which has no movement in Update.
    /// </summary>
    IEnumerator PaySequence() {

        var cost = GameManager.instance.GetPrice(ItemValue.MiniGame);



        // pay the cost and play the sfx

        InventoryManager.instance.IncrementCurrency(cost.currency, -cost.amount);

        AudioManager.instance.Play("hcPickup");



        AnalyticsManager.instance.LogGrabberTransaction(cost.amount);



        Vector2 gemInitPos = gemTransform.position;

        Vector2 gemEndPos = slotTransform.position;



        for (int i = 0; i < 20; i++) {

            GameObject gem = Instantiate(gemImage);

            gem.transform.SetParent(canvasTransform);



            var power = LD.GetPower(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(20, 50));



            gem.transform.position = gemInitPos;



            float explodeTime = 0.05f;

            float moveDelay = UnityEngine.Random.Range(0.05f, 0.1f);

            float moveTime = 0.25f;



            iTween.MoveTo(gem, iTween.Hash("time", explodeTime, "x", gemInitPos.x + power.x, "y", gemInitPos.y + power.y, "easetype", iTween.EaseType.easeInOutQuad));

            iTween.MoveTo(gem, iTween.Hash("delay", moveDelay, "time", moveTime, "x", gemEndPos.x, "y", gemEndPos.y, "easetype", iTween.EaseType.easeInQuad));



            float scaleUp = UnityEngine.Random.Range(2f, 2.5f);



            iTween.ScaleTo(gem, iTween.Hash("delay", moveDelay, "time", moveTime * 0.5f, "scale", Vector3.one * scaleUp, "easetype", iTween.EaseType.easeOutQuad));

            iTween.ScaleTo(gem, iTween.Hash("delay", moveDelay + moveTime * 0.5f, "time", moveTime * 0.5f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInQuad));



            // Lifetime is 0.05 + 0.05–0.1 + 0.25, i.e. 0.35 to 0.4 s, matching the end of the
            // move.
            Destroy(gem, explodeTime + moveDelay + moveTime);



            yield return new WaitForEndOfFrame();

        }



        Paid();

    }



    /// <summary>
    /// Takes the prize only while the hand is empty. It makes the body kinematic and massless and
    /// reparents it under the hand. It turns off the circle and polygon colliders, then tweens the
    /// prize upright to the hand's local point (18, -140) in 0.1 s. Further calls are ignored until
    /// ResetGrabber clears hasObject.
    /// </summary>
    public void GrabPrize(Rigidbody2D _prizeRB) {

        if (!hasObject) {

            prizeRB = _prizeRB;



            hasObject = true;

            prizeRB.mass = 0f;

            prizeRB.bodyType = RigidbodyType2D.Kinematic;



            Vector2 initPos = prizeRB.transform.position;

            prizeRB.transform.SetParent(handRB.transform);

            // As the first child of the hand, the prize renders before the hand's other children.
            prizeRB.transform.SetAsFirstSibling();

            prizeRB.transform.position = initPos;

            CircleCollider2D cc = prizeRB.gameObject.GetComponent<CircleCollider2D>();

            PolygonCollider2D pc = prizeRB.gameObject.GetComponent<PolygonCollider2D>();



            if (cc != null) {

                cc.enabled = false;

            }



            if (pc != null) {

                pc.enabled = false;

            }



            iTween.MoveTo(prizeRB.gameObject, iTween.Hash("time", 0.1f, "x", 18f, "y", -140f, "isLocal", true, "easetype", iTween.EaseType.easeInOutQuad));

            iTween.RotateTo(prizeRB.gameObject, iTween.Hash("time", 0.1f, "rotation", new Vector3(0f, 0f, 0f), "isLocal", true, "easetype", iTween.EaseType.easeInOutQuad));



            var prize = prizeRB.gameObject.GetComponent<GamePrizeObject>().prize;



            if (prize.myType == PrizeType.Dud) {

                AudioManager.instance.Play("grabberFailed");

            } else if (prize.myType == PrizeType.Grindable) {

                AudioManager.instance.Play("cheer");

            }



            // Starts the climb straight away, through the same handler that the GrabberGotPrize
            // event uses.
            GrabberGotPrize();

        }

    }



    /// <summary>
    /// Closes the hand, switches to ReturningUp and swaps the down machine loop for the up loop. It
    /// does not check hasObject.
    /// </summary>
    void GrabberGotPrize() {

        grabberPhase = GrabberPhase.ReturningUp;

        OpenHand(false);

        print("TIME SCALE!>?");



        AudioManager.instance.Stop("grabberDownMachine");

        AudioManager.instance.Play("grabberUpMachine", 1, true);

    }



    void OpenHand(bool _cond) {

        handClosed.enabled = !_cond;

        handOpened.enabled = _cond;



        AudioManager.instance.Play((_cond) ? "grabberClawOpen" : "grabberClawClose");

    }



    /// <summary>
    /// At the start position, a press either pays and begins Paying, or, if the player can't afford
    /// it, plays a refusal and pulses the currency and instructions. Otherwise a press during the
    /// sweep starts the drop.
    /// </summary>
    void GrabberDown() {

        pressOn = true;



        if (inInitPos) {

            if (GameManager.instance.CanAffordItem(ItemValue.MiniGame)) {

                StartCoroutine(PaySequence());



                // PaySequence runs only until its first yield, so InitSequence sets Paying before
                // Paid later switches to Moving.
                InitSequence();



                AudioManager.instance.Play("switchDown01");

            } else {

                AudioManager.instance.Play("noScoreIncrease");

                StartCoroutine(PulseCantAfford());

            }

        } else {

            // At exactly minX the press does nothing.
            if (grabberPos.x > minX) {

                if (grabberPhase == GrabberPhase.MovingBack || grabberPhase == GrabberPhase.Moving) {

                    AudioManager.instance.Stop("grabberRightMachine");

                    grabberPhase = GrabberPhase.Dropping;



                    AudioManager.instance.Play("switchDown01");

                    AudioManager.instance.Play("grabberDownMachine", 1, true);

                    OpenHand(true);

                }

            }

        }



        // Checked after the branches above, so the press that starts a drop also speeds it.
        // Dropping's descent in Update ignores speedMultiplier, so in that phase only the pitch
        // rises.
        if (grabberPhase == GrabberPhase.Dropping || grabberPhase == GrabberPhase.Returning || grabberPhase == GrabberPhase.ReturningUp) {

            speedMultiplier = 2.75f;



            SetSFXPitch(1.5f);

        }

    }



    void GrabberUp() {

        pressOn = false;



        speedMultiplier = 1;

        SetSFXPitch(1);

    }



    /// <summary>
    /// Sets the pitch of all four machine loops together, so their sound stays in step with
    /// speedMultiplier.
    /// </summary>
    void SetSFXPitch(float _pitch) {

        AudioManager.instance.SetPitch("grabberRightMachine", _pitch);

        AudioManager.instance.SetPitch("grabberLeftMachine", _pitch);

        AudioManager.instance.SetPitch("grabberDownMachine", _pitch);

        AudioManager.instance.SetPitch("grabberUpMachine", _pitch);

    }



    /// <summary>
    /// Two scale pops 0.15 s apart on the currency and instructions.
    /// </summary>
    IEnumerator PulseCantAfford() {

        LD.ScalePop(currencyObject);

        LD.ScalePop(instructionsObject);

        yield return new WaitForSeconds(0.15f);

        LD.ScalePop(currencyObject);

        LD.ScalePop(instructionsObject);

    }



    /// <summary>
    /// Releases prizeRB: mass 1, gravity scale 10, a dynamic body and a spin of 75 to 100. It
    /// returns the prize under prizeParent at its current world position. It re-enables the circle
    /// and polygon colliders, disables any box collider, then starts WinSequence.
    /// </summary>
    void Drop() {

        AudioManager.instance.Stop("grabberLeftMachine");

        AudioManager.instance.Stop("grabberUpMachine");

        OpenHand(true);



        // The Drop phase has no Update block, so the grabber stays put until ResetGrabber sets
        // Init.
        grabberPhase = GrabberPhase.Drop;



        prizeRB.mass = 1f;

        prizeRB.gravityScale = 10;

        prizeRB.bodyType = RigidbodyType2D.Dynamic;

        prizeRB.angularVelocity = UnityEngine.Random.Range(75f, 100f);



        Vector2 initPos = prizeRB.transform.position;



        prizeRB.transform.SetParent(prizeParent);

        prizeRB.transform.SetAsFirstSibling();

        prizeRB.transform.position = initPos;



        CircleCollider2D cc = prizeRB.gameObject.GetComponent<CircleCollider2D>();

        PolygonCollider2D pc = prizeRB.gameObject.GetComponent<PolygonCollider2D>();



        if (cc != null) {

            cc.enabled = true;

        }



        if (pc != null) {

            pc.enabled = true;

        }



        var bc = prizeRB.GetComponent<BoxCollider2D>();



        if (bc != null) {

            bc.enabled = false;

        }



        StartCoroutine(WinSequence());

    }



    /// <summary>
    /// Swings the trap door from -140 back to 0 over 0.5 s and closes the hand. It returns to Init
    /// with inInitPos set and hasObject cleared, so the next press can pay again.
    /// </summary>
    void ResetGrabber() {

        AudioManager.instance.Play("grabberDoorOpen");



        LD.ValueTo(ChangeTrapDoorRotation, iTween.Hash("time", 0.5f, "from", -140f, "to", 0f, "onupdate", "ChangeTrapDoorRotation", "easetype", iTween.EaseType.easeInOutQuad));



        OpenHand(false);



        inInitPos = true;



        grabberPhase = GrabberPhase.Init;



        hasObject = false;

    }



    /// <summary>
    /// Waits 0.5 s, plays the fill sound unless the prize is a dud, and waits 1 s more. It then
    /// branches by prize type, and each branch calls ResetGrabber.
    /// </summary>
    IEnumerator WinSequence() {

        yield return new WaitForSeconds(0.5f);



        GamePrize prize = prizeRB.gameObject.GetComponent<GamePrizeObject>().prize;



        if (prize.myType != PrizeType.Dud) {

            AudioManager.instance.Play("fillBar");

        }



        yield return new WaitForSeconds(1f);



        if (prize.myType == PrizeType.Grindable) {

            AnalyticsManager.instance.LogPrizeWon(PrizeTypeForLog.GRINDABLE, 1);



            // Only recorded here; the actual unlock happens in CloseSequence.
            wonGrindables.Add(prize.grindableID);



            var grindableUiObject = Instantiate(grindableUIprefab);

            grindableUiObject.transform.SetParent(wonGrindablesParent);

            grindableUiObject.transform.localScale = Vector2.one * 0.25f;



            grindableUiObject.AddComponent<Wobble>();



            var grindableUi = grindableUiObject.GetComponent<GrindableUI>();



            grindableUi.alwaysSmile = true;

            grindableUi.Init(Series.GetCharacterById(prize.grindableID), true);



            LD.ScalePop(grindableUiObject, 0.75f);



            AudioManager.instance.Play("pop01");



            // The count is taken after the add, so the first win of the session reports 1.
            AnalyticsManager.instance.UnlockItem(prize.grindableID, "Grindable", UnlockLocation.GRABBER, wonGrindables.Count);



            ResetGrabber();



            // ResetGrabber has already set Init, which ShowModal requires.
            StartCoroutine(ShowModal());

        } else if (prize.myType == PrizeType.HC || prize.myType == PrizeType.SC) {

            if (prize.myType == PrizeType.HC) {

                AnalyticsManager.instance.LogPrizeWon(PrizeTypeForLog.HC, prize.currencyAmount);

            } else {

                AnalyticsManager.instance.LogPrizeWon(PrizeTypeForLog.SC, prize.currencyAmount);

            }



            Coroutine winCurrencyRoutine = StartCoroutine(WinCurrencySequence(prize.currency, prize.currencyAmount));



            // The reset runs while the payout animates, so the machine is back in Init before the
            // check below.
            ResetGrabber();



            // Waits for the whole payout, so ShowModal sees the new balance.
            yield return winCurrencyRoutine;
            StartCoroutine(ShowModal());

        } else if (prize.myType == PrizeType.Dud) {

            AnalyticsManager.instance.LogPrizeWon(PrizeTypeForLog.DUD, 1);



            AudioManager.instance.Play("boo");



            ResetGrabber();



            noWinRoutine = StartCoroutine(NoWinSequence());

        }

    }



    /// <summary>
    /// After 0.1 s, acts only when another go is unaffordable and the phase is Init. The first time
    /// it opens the currency modal; on a later call it closes the grabber. With enough funds it
    /// does nothing.
    /// </summary>
    IEnumerator ShowModal() {

        yield return new WaitForSeconds(0.1f);



        bool canAfford = GameManager.instance.CanAffordItem(ItemValue.MiniGame);



        if (!canAfford && !shownModal && grabberPhase == GrabberPhase.Init) {

            Instantiate(Resources.Load<GameObject>("Prefabs/hcModal"));

            shownModal = true;

        } else if (!canAfford && shownModal && grabberPhase == GrabberPhase.Init) {

            CloseButton();

        }

    }



    /// <summary>
    /// Shows the panel and continue text, then toggles the main text every 0.5 s until CloseNoWin
    /// stops it.
    /// </summary>
    IEnumerator NoWinSequence() {

        noWinImage.enabled = true;

        noWinContinueText.enabled = true;



        while (true) {

            noWinText.enabled = !noWinText.enabled;



            yield return new WaitForSeconds(0.5f);

        }

    }



    /// <summary>
    /// Stops the blinking, hides all three no-win elements and rechecks affordability through
    /// ShowModal.
    /// </summary>
    public void CloseNoWin() {

        StopCoroutine(noWinRoutine);



        noWinImage.enabled = false;

        noWinText.enabled = false;

        noWinContinueText.enabled = false;



        StartCoroutine(ShowModal());

    }



    public void CloseButton() {

        MusicManager.instance.StopLoop();



        StartCoroutine(CloseSequence());

    }



    /// <summary>
    /// Destroy in CloseGrabber takes effect at the end of the frame, so the unlock or reload below
    /// still runs in this step.
    /// </summary>
    IEnumerator CloseSequence() {

        TransitionManager.instance.DoTransitionIn();



        yield return new WaitForSeconds(0.35f);



        CloseGrabber();



        if (wonGrindables.Count > 0) {

            GameManager.instance.UnlockCharacters(wonGrindables);

        } else {

            GameManager.instance.ReloadSceneWithoutTransitionIn(true);

        }

    }



    /// <summary>
    /// Restores the default physics values changed in StartSequence and shows the object parent
    /// again before destroying the minigame.
    /// </summary>
    public void CloseGrabber() {

        Physics2D.gravity = new Vector2(0f, -20);

        Physics2D.velocityIterations = 8;

        Physics2D.positionIterations = 3;



        GameVars.objectParent.gameObject.SetActive(true);



        Destroy(this.gameObject);

    }



    void InitSequence() {

        inInitPos = false;



        grabberPhase = GrabberPhase.Paying;

    }



    /// <summary>
    /// Lowers the grabber 100 units below its start and begins the rightward sweep with its machine
    /// loop.
    /// </summary>
    void Paid() {

        grabberPos.y -= 100;

        grabber.localPosition = grabberPos;



        grabberPhase = GrabberPhase.Moving;

        AudioManager.instance.Play("grabberRightMachine", 1, true);

    }



    /// <summary>
    /// The tweens for the trap door move this rotation between 0 and -140.
    /// </summary>
    void ChangeTrapDoorRotation(float _rotation) {

        trapDoor.localEulerAngles = new Vector3(0f, 0f, _rotation);

    }



    void ChangeGrabberX(float _x) {

    }



    void EndOfUILoop() {

    }



    /// <summary>
    /// Switches to the grabber music, builds jittered spawn positions and the fixed prize mix,
    /// resolves each type to a concrete prize, and then starts MakePrizes.
    /// </summary>
    void Init() {

        MusicManager.instance.Pause();



        // When the counter is 3, the fourth opening of a cycle, the second beep track plays; the
        // counter then wraps to 0.
        MusicManager.instance.PlayLoop((timesOpened == 3) ? MusicTrack.GrabberBeep2 : MusicTrack.GrabberBeep1);

        timesOpened++;



        if (timesOpened > 3) {

            timesOpened = 0;

        }



        MusicManager.instance.SetUILooping(true);



        spawnPositions = new List<Vector2>();



        // Rows sit at y -20, 60, 140, 220 and 300, and columns at x -400, -275, -150, -25 and 100.
        // Each point is offset by a random 0–100 jitter through LD.GetPower. Index i*5+j means
        // entry 7 is centred at (-150, 60).
        for (int i = 0; i < 5; i++) {

            float testY = -20 + 80 * i;

            for (int j = 0; j < 5; j++) {

                float testX = -400 + 125 * j;



                Vector2 power = LD.GetPower(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0f, 100f));



                spawnPositions.Add(power + new Vector2(testX, testY));

            }

        }





        // 17 entries in all: 9 duds, 2 coin, 1 gem and 5 grindable slots. Their order fixes which
        // spawn cell each prize gets.
        prizeTypeList = new List<PrizeType>();



        for (int i = 0; i < 8; i++) {

            prizeTypeList.Add(PrizeType.Dud);

        }



        prizeTypeList.Add(PrizeType.SC);

        prizeTypeList.Add(PrizeType.Grindable);

        prizeTypeList.Add(PrizeType.Grindable);

        prizeTypeList.Add(PrizeType.Grindable);

        prizeTypeList.Add(PrizeType.HC);



        prizeTypeList.Add(PrizeType.Grindable);

        prizeTypeList.Add(PrizeType.SC);

        prizeTypeList.Add(PrizeType.Grindable);



        for (int i = 0; i < 1; i++) {

            prizeTypeList.Add(PrizeType.Dud);

        }



        // Requests 10 IDs, but only the 5 grindable slots consume them, taking from the front.
        List<string> prizeIdList = GrindablePages.GetGrindableIDsForPrizes(10);

        List<string> inSetList = GrindablePages.GetLockedGrindablesFromActiveSet();



        if (inSetList.Count == 1) {

            lastInSetId = inSetList[0];

        }



        prizeList = new List<GamePrize>();



        for (int i = 0; i < prizeTypeList.Count; i++) {

            PrizeType type = prizeTypeList[i];



            switch (type) {

                case PrizeType.Dud:

                    prizeList.Add(new GamePrize());

                    break;

                case PrizeType.HC:

                    // A fixed 40, so WinCurrencySequence shows 20 icons and credits the other 20
                    // in one go.
                    int hcReward = 40;

                    prizeList.Add(new GamePrize(GameCurrency.HC, hcReward));

                    break;

                case PrizeType.SC:

                    int scReward = UnityEngine.Random.Range(100, 1000);

                    prizeList.Add(new GamePrize(GameCurrency.SC, GameManager.instance.GetCoinReward()));

                    break;

                case PrizeType.Grindable:

                    // if that was the last grindable prize, then fill the rest of prizes with coins

                    if (prizeIdList.Count == 0 || prizeIdList[0] == "-1") {

                        int coinReward = GameManager.instance.GetCoinReward();

                        prizeList.Add(new GamePrize(GameCurrency.SC, coinReward));

                    } else {

                        // Removing the consumed ID means the next grindable slot takes the next
                        // entry.
                        prizeList.Add(new GamePrize(prizeIdList[0]));

                        prizeIdList.RemoveAt(0);

                    }



                    break;

                default:

                    break;

            }

        }



        StartCoroutine(MakePrizes());

    }



    /// <summary>
    /// Spawns prizes in list order at the matching spawn cell with a random scale of 1.15–1.4, and
    /// records each body for ShakeDevice.
    /// </summary>
    IEnumerator MakePrizes() {

        int inSetPrizes = 0;



        for (int i = 0; i < prizeList.Count; i++) {

            GameObject prizeObject = Instantiate(prizePrefab);



            prizeObject.transform.SetParent(prizeParent, false);



            prizeObject.transform.localScale = Vector2.one * UnityEngine.Random.Range(1.15f, 1.4f);



            GamePrizeObject gpo = prizeObject.GetComponent<GamePrizeObject>();

            gpo.Init(prizeList[i]);



            prizeObject.transform.localPosition = spawnPositions[i];



            // inSetPrizes is checked before it is incremented, so at most two active-set prizes
            // are moved 500 units along their own y axis. A third and any later ones stay in their
            // cells.
            if (gpo.isInActiveSet && inSetPrizes <= 1) {

                prizeObject.transform.Translate(new Vector2(0, 500));

                inSetPrizes++;

            }



            prizeRBList.Add(gpo.GetComponent<Rigidbody2D>());



            // Even this tiny wait yields, so at most one prize spawns per frame.
            yield return new WaitForSeconds(0.001f);

        }

    }



    // Update is called once per frame

    void Update() {

        // Phase blocks are separate ifs in a fixed order, so a phase set by one block is acted on
        // by later blocks in the same frame. For example, reaching home in Returning runs the
        // ReadyToDrop check at once. Moving sweeps right at 200 units/s times speedMultiplier.
        if (grabberPhase == GrabberPhase.Moving) {

            grabberPos.x += 200 * Time.deltaTime * speedMultiplier;



            grabberPos.x = Mathf.Clamp(grabberPos.x, -9999, maxX);



            grabber.localPosition = grabberPos;



            // The exact comparison works because the clamp sets x to maxX exactly.
            if (grabberPos.x == maxX) {

                grabberPhase = GrabberPhase.MovingBack;

            }

        }



        if (grabberPhase == GrabberPhase.MovingBack) {

            grabberPos.x -= 200 * Time.deltaTime * speedMultiplier;



            grabberPos.x = Mathf.Clamp(grabberPos.x, minX, maxX);



            // Likewise exact after clamping, so the sweep bounces between minX and maxX until a
            // press starts the drop.
            if (grabberPos.x == minX) {

                grabberPhase = GrabberPhase.Moving;

            }



            grabber.localPosition = grabberPos;

        }



        // Falls at a fixed 200 units/s with no lower bound; only GrabberGotPrize ends this phase.
        if (grabberPhase == GrabberPhase.Dropping) {

            grabberPos.y -= 200 * Time.deltaTime;



            grabber.localPosition = grabberPos;

        }



        if (grabberPhase == GrabberPhase.BackToStart) {

            grabberPos.x -= 200 * Time.deltaTime * speedMultiplier;

            grabberPos.y += 200 * Time.deltaTime * speedMultiplier;



            grabberPos.x = Mathf.Clamp(grabberPos.x, grabberInitPos.x, 99999);

            grabberPos.y = Mathf.Clamp(grabberPos.y, -99999, grabberInitPos.y);



            grabber.localPosition = grabberPos;



            if (grabberPos == grabberInitPos) {

                inInitPos = true;

                grabberPhase = GrabberPhase.Init;

            }

        }



        if (grabberPhase == GrabberPhase.ReturningUp) {

            grabberPos.y += 300 * Time.deltaTime * speedMultiplier;



            grabber.localPosition = grabberPos;



            // Climbs at 300 units/s times the multiplier until y passes 2200. It then swings the
            // trap door from 0 to -140 and heads home.
            if (grabberPos.y > 2200) {

                LD.ValueTo(ChangeTrapDoorRotation, iTween.Hash("time", 0.5f, "from", 0, "to", -140f, "onupdate", "ChangeTrapDoorRotation", "easetype", iTween.EaseType.easeInOutQuad));

                AudioManager.instance.Play("grabberDoorOpen");



                grabberPhase = GrabberPhase.Returning;

                AudioManager.instance.Play("grabberLeftMachine", 1, true);

            }

        }



        // Moves left and up at equal rates, each clamped at the start coordinate. One axis may
        // settle before the other, but both end exactly on grabberInitPos, so the equality test
        // succeeds.
        if (grabberPhase == GrabberPhase.Returning) {

            grabberPos.x -= 200 * Time.deltaTime * speedMultiplier;

            grabberPos.y += 200 * Time.deltaTime * speedMultiplier;



            grabberPos.x = Mathf.Clamp(grabberPos.x, grabberInitPos.x, 99999);

            grabberPos.y = Mathf.Clamp(grabberPos.y, -99999, grabberInitPos.y);



            grabber.localPosition = grabberPos;



            if (grabberPos == grabberInitPos) {

                grabberPhase = GrabberPhase.ReadyToDrop;

            }

        }



        if (grabberPhase == GrabberPhase.ReadyToDrop) {

            if (handTransform.position.x < 55 || handTransform.localPosition.x < 400) {

                Drop();

            }

        }

    }



    /// <summary>
    /// Stops the four machine loops, clears instance and unregisters the handlers added in Start.
    /// </summary>
    private void OnDestroy() {

        AudioManager.instance.Stop("grabberLeftMachine");

        AudioManager.instance.Stop("grabberRightMachine");

        AudioManager.instance.Stop("grabberDownMachine");

        AudioManager.instance.Stop("grabberUpMachine");



        instance = null;



        EventManager.StopListening("GrabberDown", GrabberDown);

        EventManager.StopListening("GrabberUp", GrabberUp);

        EventManager.StopListening("GrabberGotPrize", GrabberGotPrize);



        EventManager.StopListening("EndOfUILoop", EndOfUILoop);

    }



    /// <summary>
    /// Init, Paying and Drop have no Update block, so the grabber stays still in those phases.
    /// </summary>
    public enum GrabberPhase {

        Init,

        Paying,

        Moving,

        MovingBack,

        BackToStart,

        Dropping,



        ReturningUp,

        Returning,



        ReadyToDrop,

        Drop,

    }



    /// <summary>
    /// Parent for the grindable icons WinSequence creates.
    /// </summary>
    public Transform wonGrindablesParent;

    /// <summary>
    /// Loaded from Resources in Start and instantiated once per grindable won.
    /// </summary>
    GameObject grindableUIprefab;

    public GameObject inSetEffectPrefab;

}
