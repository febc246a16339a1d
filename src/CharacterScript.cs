/*
 * Drives the player character through one run: it seats the body on the tee, reacts to swing,
 * launch, jump, spin and other events sent through EventManager, and ends the run with an
 * explosion. Launch picks a target distance and either moves the body along an animated arc or
 * gives it a physics velocity. In the arc case LD.ValueTo callbacks write characterLaunchXPos/YPos
 * and Update copies them to the transform, until the first collision, the launch timer or a jump
 * switches back to a dynamic Rigidbody2D. Update and FixedUpdate share fear, velocity and GameVars
 * state to animate the face, scale and smasher, track distance, health and idle time, and spawn
 * pickups near the character. Coroutine handles are kept so that a repeated trigger stops the
 * earlier run before starting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Pixelplacement;

public class CharacterScript : MonoBehaviour
{
    public CharacterState myState;

    /// <summary>
    /// Drives eye scale, eyebrow angle, face shake and mouth choice in FixedUpdate; Update
    /// overwrites it each frame from the game state.
    /// </summary>
    [Range(0,1)]
    public float fear;

    /// <summary>
    /// Base point on the tee; the character is placed above it by half its collider height
    /// (teePosDiff).
    /// </summary>
    public Vector2 teePos;

    public Transform eyesTransform;
    public Transform faceInsideTransform;
    public Transform container;

    public EyeScript leftEyeScript;
    public EyeScript rightEyeScript;

    public Transform leftEyeBrowTransform;
    public Transform rightEyeBrowTransform;

    public MouthScript mouthScript;

    public Transform objectTransform;

    public CharacterData myData;

    #region State

    public bool onTee;
    public bool inAir;
    public bool landed = false;
    public bool landed2;
    public bool canLand;
    /// <summary>
    /// Jumps left for FlightAction, set in Start from the Bounce stat; Jump counts with
    /// GameVars.jumpCount instead.
    /// </summary>
    public int jumpCount = 0;
    public Transform leftEyeTransform;
    /// <summary>
    /// Mirror of GameVars.health, copied every Update so it can be seen on the component.
    /// </summary>
    [Range(0,1)]public float health = 1;

    #endregion

    /// <summary>
    /// At fear 1 the eyes' target scale is 1 + 0.8 = 1.8.
    /// </summary>
    private float maxEyeScale = 0.8f;
    /// <summary>
    /// Extra eyebrow tilt at full fear, added to a base of 10 degrees.
    /// </summary>
    private float fearEyeBrowAngle = 35f;

    public bool flightEnded;

    public GameObject readyTextObject;

    public GameObject key;
    public GameObject highScoreCrown;
    public GameObject flag;

    private PolygonCollider2D poly;

    private Rigidbody2D rb;
    private Transform _transform;
    private TrailRenderer trailRenderer;

    private bool hasRecentlyHitGrinder;
    private bool rolling;

    private bool beenLaunched;

    private int bounceDir = 1;

    private Ease eyesScale;

    private Coroutine idleEyesRoutine;
    private Coroutine landRoutine;
    private Coroutine landRoutine2;
    private Coroutine grinderTimeRoutine;

    private Vector2 startPos;

    /// <summary>
    /// bouncePower is set in Launch from the Bounce stat.
    /// </summary>
    private int timesHitFloor;
    private float bouncePower;

    private bool bounceCharged;
    private float characterScale = 1;
    private float bounceScale = 1;
    private bool canBand = true;

    private Transform smasher;

    private Coroutine touchPickupSpawner;

    private bool collided;
    private int highScore;
    /// <summary>
    /// FixedUpdate ticks with speed under 7 that are allowed before PreExplodeCharacter fires;
    /// autoPlay lowers it to 50.
    /// </summary>
    private float stillTimeEnd = 60;
    private Coroutine bandRoutine;
    private Coroutine saveTrailRoutine;
    private Coroutine launchTimerRoutine;

    private float jumpHeight = 20;

    private float stillTime;

    private bool ffActive;
    private bool showingCrown;

    private bool exploding;

    private Vector2 lastPos;
    private Ease heading;

    private bool setRotation;

    /// <summary>
    /// Side spins allowed; only spins made after the first collision use this up.
    /// </summary>
    private int spinCount = 20;

    private Vector2 animatedVelocity;

    private float offsetAmount;

    private GameObject scPickup;
    private GameObject hcPickup;

    private Ease jumpAmount;

    private int hits = 0;

    private float hcPos;
    private bool doneJump;

    private GameObject trailCircle;

    private int speakTime;

    private Vector2 animatedPos;

    private Vector2 launchVector;

    private int startingDistance;

    private List<InGameObject> inGameObjects;
    private float lastJumpTime;

    private Coroutine recoverRoutine;

    private Coroutine zoomFocusPickupRoutine;

    private Coroutine spinCoolDownRoutine;

    private GameObject lookingAtObject;

    private bool inZoomSequence;

    private bool canRecover = true;

    private int jumpNumber = 0;

    private GameObject highScoreBG;

    private bool canSpin = true;

    private float teePosDiff;

    private bool shownTNTButton;

    private Coroutine quickSmashRoutine;

    /// <summary>
    /// A scuff shot multiplies the target distance by one of these, picked at random.
    /// </summary>
    private float[] scuffMultipliers = new float[] { 0.8f, 0.9f, 0.7f };

    /// <summary>
    /// Order matters here: the collider and transform are cached first because the tee offset and
    /// the listeners below depend on them.
    /// </summary>
    private void Start()
    {
        poly = GetComponent<PolygonCollider2D>();

        // These flags persist across runs in GameVars, so they are cleared for the new character.
        GameVars.characterInFlightAnimation = false;
        GameVars.megaScuff = false;

        rb = GetComponent<Rigidbody2D>();
        _transform = transform;

        eyesScale = new Ease(1f);
        heading = new Ease(0, true);

        idleEyesRoutine = StartCoroutine(IdleEyesSequence());

        startPos = teePos;

        // Half the collider's height lifts the body so its bottom rests on teePos; e.g. a height
        // of 2 raises it by 1.
        teePosDiff = poly.bounds.size.y * 0.5f;
        startPos.y += teePosDiff;

        _transform.localPosition = startPos;

        // Registers this character as the camera target before any launch event can arrive.
        CameraScript.instance.targetCharacter = this;

        // Each listener added here is removed in OnDestroy with the same delegate.
        EventManager.StartListening("Swing", Swing);
        EventManager.StartListening("Launch", Launch);
        EventManager.StartListening("ExplodeCharacter", ExplodeCharacter);
        EventManager.StartListening("ActionButton", ActionButton);
        EventManager.StartListening("ActionButtonUp", ActionButtonUp);
        EventManager.StartListening("GameStateChanged", GameStateChanged);
        EventManager.StartListening("GetKey", GetKey);
        EventManager.StartListening("Band", Band);
        EventManager.StartListening("AutoFF", AutoFF);
        EventManager.StartListening("AutoFFOff", AutoFFOff);
        EventManager.StartListening("CharacterJump", Jump);
        EventManager.StartListening("HitObject", DoFirstCollision);
        EventManager.StartListening("CharacterJumpUp", CharacterJumpUp);
        EventManager.StartListening("CharacterJumpRight", CharacterJumpRight);
        EventManager.StartListening("CharacterJumpLeft", CharacterJumpLeft);
        EventManager.StartListening("CharacterJumpDown", CharacterJumpDown);
        EventManager.StartListening("BatReached", BatReached);
        EventManager.StartListening("CheckCheats", CheckCheats);

        EventManager.StartListening("RefreshStartingDistance", RefreshStartingDistance);

        // Blood colours and the level target are set two frame ends later, once the Start calls of
        // objects already in the scene have run.
        StartCoroutine(SetBloodColor());

        leftEyeTransform = leftEyeScript.transform;

        // The left eye's shut sprite is mirrored on x so it matches the right eye.
        leftEyeScript.eyeShut.transform.localScale = new Vector3(-1, 1, 1);

        // One jump plus one per 25 Bounce points, rounded down; a stat of 60 gives 1 + 2 = 3.
        int jumpAtk = InventoryManager.instance.GetGrindStat(GrindStat.Bounce);
        jumpCount = 1 + (int)Mathf.Floor(jumpAtk / 25f);

        highScore = SaveData.instance.myData.highScore;

        GameVars.previousHighScore = highScore;

        // Auto play gives up on an idle character sooner, after 50 ticks rather than 60.
        if (GameTests.instance.autoPlay)
        {
            stillTimeEnd = 50;
        }

        highScoreCrown.SetActive(false);
        flag.SetActive(false);
        key.SetActive(false);

        if (GameTests.instance.testScenery)
        {
            StartCoroutine(TestMovement());
        }

        scPickup = Resources.Load<GameObject>("Prefabs/Pickup_Coin");
        hcPickup = Resources.Load<GameObject>("Prefabs/Pickup_Gem");

        jumpAmount = new Ease(0);

        GameVars.jumpCount = 1;

        trailCircle = Resources.Load<GameObject>("Prefabs/trailCircle");

        // Draws the previous run's trail as circles, then clears the stored points unless arch
        // testing keeps them for comparison.
        if (GameVars.lastGoTrail != null && GameVars.lastGoTrail.Count > 0)
        {
            MakeTrail();
            if (!GameTests.instance.testArchs)
            {
                GameVars.lastGoTrail.Clear();
            }
        }

        // A fresh list is made unless arch testing wants the old points to build up across runs.
        if ((GameVars.lastGoTrail == null || (!GameTests.instance.testArchs)))
        {
            GameVars.lastGoTrail = new List<Vector3>();
        }

        RefreshStartingDistance();

        GameVars.health = 1;

        HaloBloodScript.instance.SetBloodColors();
        UIManager.instance.SetUIColor(UIColour.GetColor(myData.id));

        // Counts down starts until the long crown zoom may play again; ZoomFocusPickup sets it to
        // 10 after a long show.
        if (GameVars.showZoomFocusCount > 0)
        {
            GameVars.showZoomFocusCount--;
        }

        GameVars.goesSinceUnlockGrindable++;

        CheckCheats();
    }

    /// <summary>
    /// After one second the voice is lowered and the scale multiplier is asked to run from 1 to 3
    /// over 2.5 s through ChangeScaleMultiplier.
    /// </summary>
    private IEnumerator MakeBig()
    {
        yield return new WaitForSeconds(1);
        GameVars.voicePitch = 0.5f;

        AudioManager.instance.Play("balloonCreak");
        LD.ValueTo(ChangeScaleMultiplier, iTween.Hash("time", 2.5f, "from", 1, "to", 3, "onupdate", "ChangeScaleMultiplier"));
    }

    /// <summary>
    /// Same as MakeBig but shrinking: the multiplier is asked to run from 1 to 0.25 over 0.5 s,
    /// with a higher voice pitch.
    /// </summary>
    private IEnumerator MakeSmall()
    {
        yield return new WaitForSeconds(1);
        GameVars.voicePitch = 2;

        LD.ValueTo(ChangeScaleMultiplier, iTween.Hash("time", 0.5f, "from", 1, "to", 0.25f, "onupdate", "ChangeScaleMultiplier"));
    }

    /// <summary>
    /// Runs at start and on the CheckCheats event; when both flags are set both coroutines start
    /// and both write GameVars.characterScale.
    /// </summary>
    private void CheckCheats()
    {
        if (GameVars.bigGrindable)
        {
            StartCoroutine(MakeBig());
        }

        if (GameVars.smallGrindable)
        {
            StartCoroutine(MakeSmall());
        }
    }

    /// <summary>
    /// Stores the global multiplier that Update applies to localScale, and keeps an unlaunched
    /// character seated on the tee as it grows or shrinks.
    /// </summary>
    private void ChangeScaleMultiplier(float _scale)
    {
        GameVars.characterScale = _scale;

        if (!beenLaunched)
        {
            Vector2 pos = teePos;

            // The lift grows by only an eighth of the scale change; at scale 3 it is half the
            // height × (1 + 2 × 0.125) = 0.625 of the height.
            teePosDiff = poly.bounds.size.y * 0.5f * (1 + (_scale - 1) * 0.125f);
            pos.y += teePosDiff;

            _transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Damage is taken at most once per 0.5 s window; hits inside the window do nothing, and Update
    /// does not regenerate health while the window is open.
    /// </summary>
    private void LoseHealth(float _amount)
    {
        if (canRecover)
        {
            GameVars.health -= _amount;
            canRecover = false;

            if (recoverRoutine != null)
            {
                StopCoroutine(recoverRoutine);
            }

            recoverRoutine = StartCoroutine(RecoverSequence());
        }
    }

    /// <summary>
    /// Reopens damage and regeneration after half a second; LoseHealth restarts it on each accepted
    /// hit.
    /// </summary>
    private IEnumerator RecoverSequence()
    {
        yield return new WaitForSeconds(0.5f);
        canRecover = true;
    }

    private void RefreshStartingDistance()
    {
        startingDistance = SaveData.instance.myData.startAt;
    }

    /// <summary>
    /// Ignored before launch; if another zoom is already running the flag is shown without a zoom
    /// of its own.
    /// </summary>
    private void BatReached()
    {
        if (!beenLaunched)
        {
            return;
        }


        if (zoomFocusPickupRoutine == null)
        {
            zoomFocusPickupRoutine = StartCoroutine(ZoomFocusPickup("bat"));
        }
        else
        {
            flag.SetActive(true);
        }
    }

    /// <summary>
    /// Every 0.1 s estimates velocity; in animated flight it is displacement × 10, so moving 3
    /// units in 0.1 s gives 30 per second.
    /// </summary>
    IEnumerator PosCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (GameSettings.instance.animationBasedFlight)
            {
                Vector2 dif = (Vector2)(_transform.position) - animatedPos;
                animatedVelocity = dif * 10.0f;
            }
            else
            {
                animatedVelocity = rb.velocity;
            }
            // The sample point is refreshed each pass so the next estimate covers only the last
            // 0.1 s.
            animatedPos = _transform.position;
        }
    }

    /// <summary>
    /// Each stored point holds x and y with the circle size in z, as written by SaveTrailData.
    /// </summary>
    private void MakeTrail()
    {
        for (int i = 0; i < GameVars.lastGoTrail.Count; i++)
        {
            GameObject GO = Instantiate(trailCircle);
            GO.transform.localPosition = (Vector2)GameVars.lastGoTrail[i];
            GO.transform.localScale = Vector3.one * GameVars.lastGoTrail[i].z;
        }
    }

    /// <summary>
    /// Test only: after 3 s the character is lifted from 3.5 to 70, and 2 s later swept along x to
    /// 60000 over 600 s.
    /// </summary>
    private IEnumerator TestMovement()
    {
        yield return new WaitForSeconds(3);
        LD.ValueTo(MoveY, iTween.Hash("time", 1, "from", 3.5f, "to", 70f, "onupdate", "MoveY", "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(2);
        LD.ValueTo(MoveX, iTween.Hash("time", 600, "from", 0, "to", 60000f, "onupdate", "MoveX"));
    }

    private void MoveX(float _x)
    {
        Vector3 pos = _transform.localPosition;
        pos.x = _x;
        _transform.localPosition = pos;
    }

    private void MoveY(float _y)
    {
        Vector3 pos = _transform.localPosition;
        pos.y = _y;
        _transform.localPosition = pos;
    }

    /// <summary>
    /// Like BatReached: ignored before launch, and shows the key without zooming while another zoom
    /// runs.
    /// </summary>
    private void GetKey()
    {
        if (!beenLaunched)
        {
            return;
        }

        if (zoomFocusPickupRoutine == null)
        {
            zoomFocusPickupRoutine = StartCoroutine(ZoomFocusPickup("key"));
        }
        else
        {
            key.SetActive(true);
        }
    }

    private void GameStateChanged()
    {
        if (GameManager.instance.gameState == GameState.EndScreen)
        {
            ReleaseBounce();
        }
    }

    /// <summary>
    /// Input is acted on only while the character is airborne.
    /// </summary>
    private void ActionButton()
    {
        if (inAir)
        {
            ChargeBounce();
        }
    }

    private void ActionButtonUp()
    {
        if (inAir && bounceCharged)
        {
            ReleaseBounce();
        }
    }

    /// <summary>
    /// Stretch factor from FlightAction; Update multiplies it with bounceScale and the global
    /// multiplier into localScale.
    /// </summary>
    private void ChangeYScale(float _scl)
    {
        characterScale = _scl;
    }

    private void ChangeBounceScale(float _scl)
    {
        bounceScale = _scl;
    }

    private void ChargeBounce()
    {
    }

    /// <summary>
    /// Squash from 0.85 to 1.1 in 0.1 s, then an elastic settle to 1 after a 0.1 s delay, both
    /// through ChangeBounceScale.
    /// </summary>
    private void Bounce()
    {
        LD.ValueTo(ChangeBounceScale, iTween.Hash("time", 0.1f, "from", 0.85f, "to", 1.1f, "onupdate", "ChangeBounceScale", "easetype", iTween.EaseType.easeOutQuad));
        LD.ValueTo(ChangeBounceScale, iTween.Hash("delay", 0.1f, "time", 0.25f, "from", 1.1f, "to", 1.0f, "onupdate", "ChangeBounceScale", "easetype", iTween.EaseType.easeOutElastic));

        AudioManager.instance.Play("splat01", 0.5f);
    }
    private void ReleaseBounce()
    {
    }

    /// <summary>
    /// Uses up one of jumpCount: stretches the body to 2.5 and back and replaces the velocity with
    /// LD.GetPower(45, pow), not adding to the current one.
    /// </summary>
    private void FlightAction()
    {
        if (jumpCount > 0)
        {
            LD.ValueTo(ChangeYScale, iTween.Hash("time", 0.1f, "from", 0.85f, "to", 2.5f, "onupdate", "ChangeYScale", "easetype", iTween.EaseType.easeOutQuad));
            LD.ValueTo(ChangeYScale, iTween.Hash("delay", 0.1f, "time", 0.5f, "from", 2.5f, "to", 1f, "onupdate", "ChangeYScale", "easetype", iTween.EaseType.easeOutElastic));

            AudioManager.instance.Play("boing" + Random.Range(1, 3), 0.5f);

            GameObject part = Instantiate(Resources.Load<GameObject>("Particles/" + "JumpParticles"));
            part.transform.SetParent(container);
            part.transform.localPosition = Vector3.zero;
            Destroy(part, 5);

            jumpCount--;

            Vector2 vel = rb.velocity;

            float a = LD.AngleOf(vel);

            // Base 25 plus the Bounce stat, doubled near the ground; Bounce 10 gives 35, or 70
            // below y 5.
            float pow = 25 + (float)(InventoryManager.instance.GetGrindStat(GrindStat.Bounce));
            if (_transform.localPosition.y < 5)
            {
                pow *= 2f;
            }

            // The angle is fixed at 45 whatever the current heading.
            Vector2 power = LD.GetPower(45, pow);
            rb.velocity = power;

            Speak(VoiceType.Positive);

            AudioManager.instance.Play("ballHit01");
        }
    }

    /// <summary>
    /// Holds the speaking mouth for 10 FixedUpdate ticks, during which FixedUpdate does not pick a
    /// mouth from fear.
    /// </summary>
    private void Speak(VoiceType _voice)
    {
        VoiceManager.instance.Speak(_voice);
        // The shocked mouth is not set while the eyes are fixed on a pickup, which keeps its happy
        // mouth.
        speakTime = 10;

        if (lookingAtObject == null)
        {
            mouthScript.SetMouth("shocked");
        }
    }

    /// <summary>
    /// Two end-of-frame waits put these calls after the first frame has finished.
    /// </summary>
    IEnumerator SetBloodColor()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        BloodSplatter.instance.SetColors(myData.blood1, myData.blood2);
        LevelMaker.instance.SetTarget(_transform);
    }

    /// <summary>
    /// Sets exploding first so Update stops rewriting localScale while ExplodeSequence scales the
    /// body up.
    /// </summary>
    public void ExplodeCharacter()
    {
        exploding = true;
        Speak(VoiceType.Negative);
        StartCoroutine(ExplodeSequence());

        CameraScript.instance.Shake();

        UIManager.instance.HideSwipeToSpinText();
        UIManager.instance.HideSpinTutorial();
        UIManager.instance.HideTapToJumpText();

        Vibe.instance.Vibrate();

        if (SaveData.instance.myData.hits == 1)
        {
            AnalyticsManager.instance.LogTutorialStepComplete(5, "User Exploded");
        }
    }

    /// <summary>
    /// Writes scale and fear together, so the face reaches full fear as the body swells.
    /// </summary>
    private void ChangeScale(float _scale)
    {
        _transform.localScale = Vector3.one * _scale * GameVars.characterScale;
        ChangeFear(_scale);
    }

    /// <summary>
    /// Eyes shut, the body is asked to scale from 1 to 3 over 0.1 s, and only after that wait is
    /// the run scored and ended.
    /// </summary>
    IEnumerator ExplodeSequence()
    {
        leftEyeScript.ShutEye(true);
        rightEyeScript.ShutEye(true);

        float scaleTime = 0.1f;

        LD.ValueTo(ChangeScale, iTween.Hash("time", scaleTime, "from", 1, "to", 3, "onupdate", "ChangeScale"));

        yield return new WaitForSeconds(scaleTime);

        // The explosion adds 10 to the score before EndOfRun.
        DestructionScript.instance.AddToScore(10);
        GameManager.instance.EndOfRun();

        CameraScript.instance.BigZoomOut();

        for (int i = 0; i < 20; i++)
        {
            BloodSplatter.instance.DoSplat(_transform.position,10);
        }

        GameObject part = Instantiate(Resources.Load<GameObject>("Particles/" + "DeathParticles"));
        part.transform.position = _transform.position;
        Destroy(part, 10);

        string sound = "explosion0" + Random.Range(1, 3);
        AudioManager.instance.RandomisePitch(sound);
        AudioManager.instance.Play(sound);

        CameraScript.instance.Shake();

        GameObject splosion = Instantiate(Resources.Load<GameObject>("Level Objects/Smashed/EndExplosion"));
        splosion.transform.SetParent(_transform.parent);
        splosion.transform.localPosition = _transform.localPosition + new Vector3(0, -5, 0);

        // The high score event fires only when this run's distance beats the high score read at
        // Start.
        if (GameVars.distance > highScore)
        {
            EventManager.TriggerEvent("HighScoreReached");
        }

        // The last splat plays 0.3 s later, just before the object is destroyed, which also
        // triggers OnDestroy.
        yield return new WaitForSeconds(0.3f);

        AudioManager.instance.Play("splat0"+Random.Range(1,7), 1f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Sets game time to 5 until AutoFFOff, or until Update ends it near the ground.
    /// </summary>
    private void AutoFF()
    {
        GameManager.instance.SetGameTime(5);
        GameVars.autoFF = true;
        ffActive = true;
    }

    private void AutoFFOff()
    {
        GameManager.instance.SetGameTime(1);
        GameVars.autoFF = false;
        ffActive = false;
    }

    /// <summary>
    /// canBand lets at most one BandSequence start per 3 s, so the second Band sent by a grinder
    /// hit in the same window does nothing.
    /// </summary>
    public void Band()
    {
        if (canBand)
        {
            bandRoutine = StartCoroutine(BandSequence());
        }
    }

    /// <summary>
    /// Random.Range(1, 3) returns 1 or 2, so half of the calls keep the velocity unchanged.
    /// </summary>
    private void DoBanding()
    {
        if (Random.Range(1, 3) == 1)
        {
            return;
        }

        Vector2 vel = rb.velocity;
        float power = vel.magnitude;
        float heading = LD.AngleOf(vel) + 180;

        // The heading is replaced by a random angle from -10 to 60, and the speed keeps 90 to 100
        // percent of its value.
        heading = Random.Range(-10f, 60f);
        power *= Random.Range(0.9f, 1.0f);

        Vector2 powVec = LD.GetPower(heading, power);
        rb.velocity = powVec;
    }

    /// <summary>
    /// The change waits for the end of the frame before DoBanding runs.
    /// </summary>
    private IEnumerator BandSequence()
    {
        canBand = false;
        yield return new WaitForEndOfFrame();
        DoBanding();
        yield return new WaitForSeconds(3);
        canBand = true;
    }

    public void ChangeFear(float _fear)
    {
        fear = _fear;
    }

    /// <summary>
    /// Asks fear to ease from its current value up to 1 over 1.5 s as the swing happens.
    /// </summary>
    public void Swing()
    {
        LD.ValueTo(ChangeFear, iTween.Hash("time", 1.5f, "from", fear, "to", 1, "onupdate", "ChangeFear", "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// Called once per run by the Launch event; sets spin and jump budgets, takes 0.25 health,
    /// spawns shot particles and the smasher, then starts the flight.
    /// </summary>
    public void Launch()
    {
        Vibe.instance.Haptic();

        // Spin power restarts at full and smash power at zero for each launch; jumps come from the
        // Jump stat.
        GameVars.spinPower = 1;
        GameVars.spinSmashPower = 0;
        GameVars.jumpCount = InventoryManager.instance.GetGrindStat(GrindStat.Jump);

        if (FTUE.ShowJumpIcons())
        {
            JumpsPanel.instance.Init();
        }

        CameraScript.instance.Shake();
        StartCoroutine(UIManager.instance.ShowFFIcon());

        SaveData.instance.myData.hits++;

        if (SaveData.instance.myData.hits == 1)
        {
            AnalyticsManager.instance.LogTutorialStepComplete(2, "First shot");
        }

        LoseHealth(0.25f);

        // bouncePower is 5 + 1.5 × Bounce, e.g. 20 for a Bounce of 10.
        float bStat = InventoryManager.instance.GetGrindStat(GrindStat.Bounce) * 1.5f;
        bouncePower = 5 + bStat;

        float power = InventoryManager.instance.GetGrindStat(GrindStat.Power);

        // Each shot type loads a particle prefab from its name plus an _onGrindable variant, so
        // both must exist for every type.
        string particle = "NormalShotParticles";
        if (GameVars.activeShot == ShotType.Scuff)
        {
            particle = "ScuffShotParticles";
        }
        else if (GameVars.activeShot == ShotType.Perfect)
        {
            for (int i = 0; i < 4; i++)
            {
                BloodSplatter.instance.DoSplat(_transform.position,20);
            }
            particle = "PerfectShotParticles";
        }
        else if (GameVars.activeShot == ShotType.Normal)
        {
            BloodSplatter.instance.DoSplat(_transform.position,20);
        }

        GameObject part = Instantiate(Resources.Load<GameObject>("Particles/" + particle));
        part.transform.position = _transform.position;
        Destroy(part, 10);

        GameObject part2 = Instantiate(Resources.Load<GameObject>("Particles/" + particle + "_onGrindable"));
        part2.transform.SetParent(container);
        part2.transform.localPosition = Vector3.zero;
        Destroy(part2, 10);

        // Runs before beenLaunched is set, so ChangeScaleMultiplier still reseats the body on the
        // tee up to this point.
        SetPlayerLaunchVector();

        beenLaunched = true;
        onTee = false;

        inAir = true;

        Speak(VoiceType.Negative);

        // Only perfect shots get a trail; Update sets its length from speed.
        if (GameVars.activeShot == ShotType.Perfect)
        {
            GameObject GO = Instantiate(Resources.Load<GameObject>("Prefabs/Trail"));
            GO.transform.SetParent(container, false);
            trailRenderer = GO.GetComponent<TrailRenderer>();
        }

        // The smasher has no parent; Update positions it beside the character every frame.
        GameObject smash = Instantiate(Resources.Load<GameObject>("Prefabs/Smasher"));
        smasher = smash.transform;

        if (GameVars.activeShot == ShotType.Perfect)
        {
            GameVars.perfectSmashing = true;
        }

        // Test only: starts the flight one unit past the high score at height 100.
        if (GameTests.instance.alwaysHighScore)
        {
            int hs = SaveData.instance.myData.highScore;
            Vector3 pos = _transform.localPosition;
            pos.x = hs + 1;
            pos.y = 100;

            _transform.localPosition = pos;

        }

        DistanceBarScript.instance.BigScale(true);

        // Trail sampling and velocity sampling both start only once launched.
        saveTrailRoutine = StartCoroutine(SaveTrailData());

        StartCoroutine(PosCheck());
        GameVars.stillGoingUp = true;

        if (GameTests.instance.testInGamePickups)
        {
            StartCoroutine(TestAfterDelay());
        }
    }

    private IEnumerator TestAfterDelay()
    {
        yield return new WaitForSeconds(0.1f);
        Debug.Break();
    }

    /// <summary>
    /// After 0.5 s, samples the position every 0.1 s into GameVars.lastGoTrail, which Start draws
    /// on the next run.
    /// </summary>
    IEnumerator SaveTrailData()
    {
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            Vector2 pos = (Vector2)_transform.localPosition;
            // In animated flight the body does not move by physics, so the speed comes from
            // PosCheck's estimate.
            float vel = rb.velocity.magnitude;

            if (GameVars.characterInFlightAnimation)
            {
                vel = animatedVelocity.magnitude;
            }


            float max = 50;

            float velFloat = Mathf.Clamp(vel / max, 0, 1);

            // Speed is scaled against 50, giving sizes 1 to 4; a speed of 25 gives 1 + 0.5 × 3 =
            // 2.5.
            float size = 1f + (velFloat) * 3;

            int doubleRate = 5;

            // Every fifth point, starting with the first, is 2.5 times larger, so 2.5 becomes
            // 6.25.
            if (GameVars.lastGoTrail.Count % doubleRate == 0)
            {
                size *= 2.5f;
            }

            Vector3 newVect = new Vector3(pos.x, pos.y, size);

            // Later points are stored only when more than 0.75 units from the last, so a still
            // character adds no points.
            if (GameVars.lastGoTrail.Count == 0)
            {
                GameVars.lastGoTrail.Add(newVect);
            }
            else
            {
                Vector2 lasTVec = GameVars.lastGoTrail[GameVars.lastGoTrail.Count - 1];
                float dif = Vector2.Distance(pos, lasTVec);

                if (dif > 0.75f)
                {
                    GameVars.lastGoTrail.Add(newVect);
                }
            }
        }
    }

    /// <summary>
    /// Ten rounds of 0.6 s; each spawns a touch pickup while speed is over 10 and there have been
    /// at most two hits.
    /// </summary>
    private IEnumerator TouchInputSequence()
    {
        int i = 0;
        int touchNum = 10;

        while (i < touchNum)
        {
            yield return new WaitForSeconds(0.1f);
            if (rb.velocity.magnitude > 10 && (hits <= 2))
            {
                GameObject GO = Instantiate(Resources.Load<GameObject>("Prefabs/TouchPickup"));
            }
            yield return new WaitForSeconds(0.5f);
            i++;
        }
    }

    public void HitFloor()
    {
        HitFloor(false);
    }

    /// <summary>
    /// Power is the speed scaled by a random 0.8 to 1.2, so the splat, voice and particles play
    /// only for hits faster than about 4 to 6.
    /// </summary>
    public void HitFloor(bool fromTrigger)
    {
        Vector2 vel = rb.velocity;

        float power = rb.velocity.magnitude;
        power *= Random.Range(.8f, 1.2f);

        float heading = LD.AngleOf(vel);

        if (power > 5)
        {
            BloodSplatter.instance.DoSplat(_transform.position, 15);
            Speak(VoiceType.Negative);

            AudioManager.instance.Play("ballHit0" + Random.Range(1, 5));

            GameObject part;

            part = Instantiate(Resources.Load<GameObject>("Particles/" + "GroundHitParticles"));
            part.transform.position = _transform.position;
            Destroy(part, 10);

            
        }

        // A floor reached while the collider is a trigger makes it solid again and keeps 80
        // percent of the vertical speed.
        if (fromTrigger)
        {
            poly.isTrigger = false;
            vel.y *= 0.8f;
            rb.velocity = vel;
        }
    }

    /// <summary>
    /// Plays the grinder hit, keeps a 45 degree heading for perfect shots, cancels a pending
    /// landing, starts banding and reverses the direction of motion a frame later.
    /// </summary>
    void HitGrinder()
    {
        CameraScript.instance.Shake();
        BloodSplatter.instance.DoSplat(_transform.position, 0.1f);
        BloodSplatter.instance.DoSplat(_transform.position, 0.1f);

        Speak(VoiceType.Negative);

        Vector2 vel = rb.velocity;
        float power = vel.magnitude;

        // Perfect shots keep their speed but the direction is set at 45.
        if (GameVars.activeShot == ShotType.Perfect)
        {
            float shotPower = rb.velocity.magnitude;

            float heading = 45;
            rb.velocity = LD.GetPower(heading, shotPower);
        }
        else
        {
            float hgt = Random.Range(45f, 90f);
            float pow = Random.Range(500, 750);

            Vector2 newVel = LD.GetPower(hgt, pow);
        }

        // Cancels a LandSequence so the run does not end while the grinder throws the character.
        StopLand();

        string sfx = "saw" + Random.Range(1, 7);
        AudioManager.instance.RandomisePitch(sfx);
        AudioManager.instance.Play(sfx, 0.5f);

        GameObject part = Instantiate(Resources.Load<GameObject>("Particles/" + "GrinderHitParticles"));
        part.transform.position = _transform.position;
        Destroy(part, 10);

        // The flag clears 1.5 s after the most recent grinder hit, as the earlier timer is stopped
        // first.
        hasRecentlyHitGrinder = true;

        if (grinderTimeRoutine != null)
        {
            StopCoroutine(grinderTimeRoutine);
        }
        grinderTimeRoutine = StartCoroutine(EndGrinderTime());

        DestructionScript.instance.AddToScore(1);

        // Band fires now and again in AfterGrinder; within the 3 s gate only the first starts
        // banding.
        EventManager.TriggerEvent("Band");
        StartCoroutine(AfterGrinder(power));
    }

    /// <summary>
    /// Runs after the end of the frame, so this velocity replaces any set by the grinder hit or
    /// banding during that frame.
    /// </summary>
    private IEnumerator AfterGrinder(float _collideSpeed)
    {
        yield return new WaitForEndOfFrame();
        EventManager.TriggerEvent("Band");

        // 180 is added to the current heading with the speed from the moment of impact, clamped to
        // 40; a hit at 60 leaves at 40.
        Vector2 vel = LD.GetPower(LD.AngleOf(rb.velocity) + 180, _collideSpeed);
        vel = Vector2.ClampMagnitude(vel, 40);
        rb.velocity = vel;
    }

    IEnumerator EndGrinderTime()
    {
        yield return new WaitForSeconds(1.5f);
        hasRecentlyHitGrinder = false;
    }

    private void ChangeZoomIn(float _t)
    {
        GameVars.playerZoom = _t;
    }

    private void ChangeZoomTime(float _t)
    {
        GameVars.playerZoomTimeScale = _t;
    }

    /// <summary>
    /// Zooms the camera on a pickup with unscaled waits, so it runs at the same speed whatever the
    /// game time; the handle is cleared at the end so another zoom may start.
    /// </summary>
    IEnumerator ZoomFocusPickup(string _objName)
    {
        float zoomInTime = 1;
        float zoomOutTime = 1;
        float zoomTimeScaleTime = 0.025f;

        float scalePopTime = 0.05f;
        float delayTime = 0.75f;

        float zoomInAmount = 1;

        List<float> rotations = new List<float>();
        rotations.Add(-25);
        rotations.Add(25);
        rotations.Add(-10);
        rotations.Add(10);

        // One of four camera tilts is picked at random for each zoom.
        GameVars.cameraZoomRotation = rotations[Random.Range(0, rotations.Count)];

        // Only a crown with the counter at zero gets the long zoom; keys, bats and later crowns
        // use the shorter timings.
        bool isShort = (GameVars.showZoomFocusCount != 0) || _objName != "crown";

        if (isShort)
        {
            if (_objName != "crown")
            {
                delayTime = 0.5f;
                zoomInTime = 0.25f;
                zoomOutTime= 0.25f;
                zoomTimeScaleTime= 0.025f;

                scalePopTime = 0.05f;
            }
            else
            {
                delayTime = 0.25f;
                zoomInTime = 0.125f;
                zoomOutTime = 0.125f;
                zoomTimeScaleTime= 0.0125f;

                scalePopTime = 0.025f;
            }
        }
        else
        {
            // The long crown show resets the counter, so ten more starts must pass before it plays
            // again.
            GameVars.showZoomFocusCount = 10;
        }

        // The crown puts a background behind the character, as first sibling under its transform,
        // and shows the localized high score text.
        if (_objName == "crown")
        {
            if (!isShort)
            {
                AudioManager.instance.Play("newHighScore", false);
            }

            highScoreBG = Instantiate(Resources.Load<GameObject>("Prefabs/highScoreBG"));
            highScoreBG.transform.SetParent(_transform);
            highScoreBG.transform.SetAsFirstSibling();
            highScoreBG.transform.localPosition = Vector2.zero;

            UIManager.instance.FocusText(LanguageManager.instance.Get("NEW HIGHSCORE!"));
        }
        else
        {
            zoomInAmount = 0.9f;

            if (_objName == "key")
            {
                UIManager.instance.FocusText(LanguageManager.instance.Get("You got a key!!").ToUpper());
            }
            else if (_objName == "bat")
            {
                UIManager.instance.FocusText(LanguageManager.instance.Get("New Bat Unlocked!").ToUpper());
            }


        }

        // Zoom and zoom time are asked to rise with ignoretimescale, so fast forward does not
        // shorten them.
        LD.ValueTo(ChangeZoomIn, iTween.Hash("ignoretimescale", true, "time", zoomInTime, "from", 0, "to", zoomInAmount, "onupdate", "ChangeZoomIn", "easetype", iTween.EaseType.easeInOutQuad));
        LD.ValueTo(ChangeZoomTime, iTween.Hash("ignoretimescale", true, "time", zoomTimeScaleTime, "from", 0, "to", 1, "onupdate", "ChangeZoomTime", "easetype", iTween.EaseType.easeInOutQuad));

        // The long crown path waits 1 + 0.75 s here; a short key or bat zoom waits 0.25 + 0.5 s.
        yield return new WaitForSecondsRealtime(zoomInTime);

        yield return new WaitForSecondsRealtime(delayTime);

        mouthScript.SetMouth("happy");

        // Defaults to the crown, so a name other than crown, key or bat pops the crown object.
        GameObject scalePopObject = highScoreCrown;

        if (isShort)
        {
            AudioManager.instance.Play("shortHighScore",false);
        }

        if (_objName == "crown")
        {
            lookingAtObject = scalePopObject;
            AudioManager.instance.Play("highscore", false);
            highScoreCrown.SetActive(true);
            highScoreCrown.transform.localScale = Vector3.one * 1.5f;
        }
        else if (_objName == "key")
        {
            key.SetActive(true);
            scalePopObject = key;
            lookingAtObject = scalePopObject;
        }
        else if (_objName == "bat")
        {
            flag.SetActive(true);
            scalePopObject = flag;
            lookingAtObject = scalePopObject;
        }

        // Pops the object to 1.75 and back to 1, each half taking scalePopTime, e.g. 0.05 s on the
        // long path.
        iTween.ScaleTo(scalePopObject, iTween.Hash("ignoretimescale", true,"scale", Vector3.one * 1.75f, "time", scalePopTime, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSecondsRealtime(scalePopTime);
        iTween.ScaleTo(scalePopObject, iTween.Hash("ignoretimescale", true, "scale", Vector3.one, "time", scalePopTime, "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSecondsRealtime(0.75f);

        lookingAtObject = null;
        inZoomSequence = false;

        // Zoom and zoom time are asked to return to 0; Jump reads playerZoomTimeScale and allows
        // spins only at 0.
        LD.ValueTo(ChangeZoomIn, iTween.Hash("ignoretimescale", true, "time", zoomOutTime, "from", zoomInAmount, "to", 0, "onupdate", "ChangeZoomIn", "easetype", iTween.EaseType.easeInOutQuad));
        LD.ValueTo(ChangeZoomTime, iTween.Hash("ignoretimescale", true, "time", zoomOutTime, "from", 1, "to", 0, "onupdate", "ChangeZoomTime", "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSecondsRealtime(zoomOutTime);

        yield return new WaitForSecondsRealtime(1f);

        // The extra second after zooming out keeps key and bat events in the show-only path for
        // that time.
        zoomFocusPickupRoutine = null;
    }

    /// <summary>
    /// Per physics tick: decays jumpAmount, runs the speak timer, turns the heading during animated
    /// flight, updates the face from fear, tracks distance and idle time, handles the crown and
    /// streams pickups.
    /// </summary>
    private void FixedUpdate()
    {
        // Drops by 0.1 per tick down toward 0; Update adds the eased value to the animated height.
        if (jumpAmount.Actual > 0)
        {
            jumpAmount.Actual -= 0.1f;
        }

        jumpAmount.GetEased(0.2f);
        if (speakTime > 0)
        {
            speakTime--;
        }

        // In animated flight the heading follows the change in the animated position, taken 90
        // degrees off.
        if (GameVars.characterInFlightAnimation)
        {
            Vector2 pos = new Vector2(characterLaunchXPos, characterLaunchYPos);
            float newHeading = LD.AngleOf(pos - lastPos) - 90;

            heading.Actual = newHeading;

            // The first pass eases with 1 and later ones with 0.1.
            if (!setRotation)
            {
                heading.GetEased(1);
                setRotation = true;
            }
            else
            {
                heading.GetEased(0.1f);
            }

            lastPos = pos;
        }

        // Target eye scale is 1 + 0.8 × fear, so 1.8 at full fear.
        eyesScale.GetEased(0.2f);
        eyesScale.Actual = 1 + maxEyeScale * fear;

        eyesTransform.localScale = Vector3.one * eyesScale.Eased;

        // Brows tilt 10 + 35 × fear degrees, mirrored between left and right; at fear 1 that is 45
        // and -45.
        leftEyeBrowTransform.localEulerAngles = new Vector3(0, 0, 10 + (fearEyeBrowAngle * fear));
        rightEyeBrowTransform.localEulerAngles = new Vector3(0, 0, -(10 + (fearEyeBrowAngle * fear)));

        // Each tick gives the object a fresh offset of size 0.02 × fear at a random angle, making
        // it shake.
        float shake = 0.02f * fear;
        Vector2 shakeOffset = LD.GetPower(Random.Range(0f, 360f), shake);
        objectTransform.localPosition = shakeOffset;

        // Mouth from fear: over 0.75 pain, over 0.5 shocked, over 0.25 sad, else closed; exactly
        // 0.75 counts as shocked.
        if (speakTime == 0 && lookingAtObject == null)
        {
            if (fear > 0.75f)
            {
                mouthScript.SetMouth("pain");
            }
            else if (fear > 0.5f)
            {
                mouthScript.SetMouth("shocked");
            }
            else if (fear > 0.25f)
            {
                mouthScript.SetMouth("sad");
            }
            else
            {
                mouthScript.SetMouth("closed");
            }
        }

        // Distance is the saved start offset plus local x, so starting at 100 and standing at x 50
        // reads 150.
        if (!GameTests.instance.testDistanceBar)
        {
            GameVars.distance = (startingDistance + _transform.localPosition.x);
        }

        // Idle check counts physics ticks only after launch and outside animated flight.
        if (beenLaunched && !GameVars.characterInFlightAnimation)
        {
            // Any tick at speed 7 or more restarts the count.
            if (rb.velocity.magnitude < 7)
            {
                stillTime++;
            }
            else
            {
                stillTime = 0;
            }

            // Past the limit the character is told to explode, except during the first run.
            if (stillTime > stillTimeEnd && !(FTUE.IsStep(FTUE_STEP.FirstRun)))
            {
                EventManager.TriggerEvent("PreExplodeCharacter");
            }

            // Once the body starts to fall, stillGoingUp clears; the collision handlers skip level
            // hits until then.
            if (rb.velocity.y < 0 && GameVars.stillGoingUp)
            {
                GameVars.stillGoingUp = false;
            }
        }

        // The crown appears once the distance passes an existing high score of more than 0, if no
        // other zoom is running.
        if (highScore > 0 && (GameVars.distance > highScore) & !showingCrown && zoomFocusPickupRoutine == null)
        {
            showingCrown = true;
            zoomFocusPickupRoutine = StartCoroutine(ZoomFocusPickup("crown"));
        }
        else if (showingCrown && GameVars.distance <= highScore)
        {
            // Falling back to the high score hides the crown, and passing it again runs the zoom
            // again.
            showingCrown = false;
            highScoreCrown.SetActive(false);
        }

        // Test scenery reads distance as plain x, without the start offset.
        if (GameTests.instance.testScenery)
        {
            GameVars.distance = _transform.localPosition.x;
        }

        CheckInGameObjects();
    }

    /// <summary>
    /// Keeps spawned pickups only near the character, from the list PlotFlightPath built; does
    /// nothing before that.
    /// </summary>
    void CheckInGameObjects()
    {
        if (inGameObjects == null)
        {
            return;
        }

        float pos = _transform.localPosition.x;
        float maxDif = 100;

        for (int i = 0; i < inGameObjects.Count; i++)
        {
            InGameObject obj = inGameObjects[i];
            float dif = Mathf.Abs(obj.pos.x - pos);

            // Within 100 units of x counts as near; a pickup at x 250 is spawned when the
            // character is at 160 (90 away) and destroyed at 140 (110 away).
            bool shouldBeActive = dif < maxDif || GameTests.instance.testInGamePickups;

            if (obj.isRendered && (!shouldBeActive))
            {
                obj.isRendered = false;
                Destroy(obj.spawnedObject);
            }
            else if (!obj.isRendered && shouldBeActive)
            {
                GameObject pre = Instantiate(obj.prefab);

                CurrencyObject currency = pre.GetComponent<CurrencyObject>();
                currency.myAmount = obj.amount;

                pre.transform.position = obj.pos;
                pre.transform.localScale = Vector3.one * obj.scale;

                obj.spawnedObject = pre;
                currency.isSpecial = obj.isSpecial;

                obj.isRendered = true;
            }
        }
    }

    /// <summary>
    /// Blinks the left eye every 0.5 to 1.5 s, then the right once it has inited.
    /// </summary>
    private IEnumerator IdleEyesSequence()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
            leftEyeScript.Blink();

            // Random.Range(0, 20) hits 1 once in twenty, and then the right eye blinks 0.2 s later
            // than the left.
            if (Random.Range(0, 20) == 1)
            {
                yield return new WaitForSeconds(0.2f);
            }

            if (rightEyeScript.inited)
            {
                rightEyeScript.Blink();
            }
        }
    }

    /// <summary>
    /// Restarts the landing countdown; StopLand cancels it and clears landed.
    /// </summary>
    private void Land()
    {
        landed = true;

        if (landRoutine != null)
        {
            StopCoroutine(landRoutine);
        }

        landRoutine = StartCoroutine(LandSequence());
    }

    private void SwapPoly()
    {
        StartCoroutine(SwapPolySequence());
    }

    private IEnumerator SwapPolySequence()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// After 0.25 s and the end of a frame it focuses the death camera, stops the body and ends the
    /// run.
    /// </summary>
    private IEnumerator LandSequence()
    {
        yield return new WaitForSeconds(0.25f);

        yield return new WaitForEndOfFrame();
        CameraScript.instance.SetFocus(CameraFocus.Death);

        rb.velocity = Vector2.zero;

        print("LAND");

        GameManager.instance.EndOfRun();
        flightEnded = true;

        yield return new WaitForSeconds(1);
    }

    private IEnumerator LandSequence2()
    {
        yield return new WaitForSeconds(1f);
    }

    private void StopLand()
    {
        if (landRoutine != null)
        {
            StopCoroutine(landRoutine);
        }

        landed = false;
    }

    /// <summary>
    /// Callbacks for the launch arc values, which Update copies to the transform during animated
    /// flight.
    /// </summary>
    private void ChangeLaunchX(float _launchX)
    {
        characterLaunchXPos = _launchX;
    }

    private void ChangeLaunchY(float _launchY)
    {
        characterLaunchYPos = _launchY;
    }

    /// <summary>
    /// Spawns the space decoration at the given point under GameVars.objectParent.
    /// </summary>
    void MakeSpaceStuff(Vector2 _initPos)
    {
        GameObject spaceStuff = Instantiate(Resources.Load<GameObject>("Prefabs/spaceStuff"));
        spaceStuff.transform.SetParent(GameVars.objectParent);
        spaceStuff.transform.localPosition = _initPos;
    }

    /// <summary>
    /// Both start at -1 and are set to the real start point in SetPlayerLaunchVector before use.
    /// </summary>
    private float characterLaunchYPos = -1;
    private float characterLaunchXPos = -1;

    /// <summary>
    /// Ends animated flight: the body becomes dynamic and solid and takes PosCheck's estimated
    /// velocity as its own.
    /// </summary>
    void FirstCollision()
    {
        if (grinderTimeRoutine != null)
        {
            StopCoroutine(grinderTimeRoutine);
        }

        GameVars.characterInFlightAnimation = false;
        
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.velocity = animatedVelocity;
        poly.isTrigger = false;
    }

    private float targetDistance = 300;

    /// <summary>
    /// Builds this run's pickup list, updates the hcRunCount counter and places a space decoration
    /// or gift at the middle of the predicted path.
    /// </summary>
    void PlotFlightPath(Vector2 startPos, float distance, float height)
    {
        // Mega scuff shots get no pickups, so inGameObjects stays null and CheckInGameObjects does
        // nothing.
        if (GameVars.megaScuff)
        {
            return;
        }

        // Pickups follow the stored launchVector, so this must run after launchVector is final.
        inGameObjects = PlotInGamePickups.GetFlightObjects(startPos, launchVector, GameVars.hcRun);

        for (int i = 0; i < inGameObjects.Count; i++)
        {
            inGameObjects[i].prefab = inGameObjects[i].currency == GameCurrency.HC ? hcPickup : scPickup;
        }

        // A run flagged hcRun resets the counter; otherwise, after the FTUE ends, it counts runs
        // made while holding under 100 of HC.
        if (GameVars.hcRun)
        {
            SaveData.instance.myData.hcRunCount = 0;
        }
        else
        {
            if (FTUE.IsStep(FTUE_STEP.EndOfFTUE))
            {
                int hc = InventoryManager.instance.GetCurrency(GameCurrency.HC);

                if (hc < 100)
                {
                    SaveData.instance.myData.hcRunCount++;
                }
            }
        }

        // The midpoint index is the rounded half of the point count; 40 points give index 20.
        List<Vector2> trajectory = PredictPosition.PlotTrajectoryAsVectorList(0.1f, startPos, launchVector, 99);

        // A space decoration appears only if that midpoint is above 600.
        if (trajectory.Count > 4)
        {
            int index = Mathf.RoundToInt((trajectory.Count) * 0.5f);
            Vector2 pos = trajectory[index];
            if (pos.y > 600)
            {
                MakeSpaceStuff(pos);
            }
        }

        // The gift needs more than 8 points and is placed at the same midpoint.
        if (FTUE.IsStep(FTUE_STEP.GiveGift) && trajectory.Count > 8)
        {
            Vector2 localPos = trajectory[Mathf.RoundToInt((trajectory.Count) * 0.5f)];
            GameObject pre = Instantiate(Resources.Load<GameObject>("Prefabs/giftPickup"));
            pre.transform.position = localPos;
        }
    }

    /// <summary>
    /// Picks the target distance and arc timing, sets the launch vector, plans the pickups and
    /// zoom, and starts the flight in animated or physics mode.
    /// </summary>
    void SetPlayerLaunchVector()
    {
        if (GameSettings.instance.animationBasedFlight)
        {
            GameVars.characterInFlightAnimation = true;
        }

        // Test settings with a fixed distance above 0 override the distance from PlayerDistance.
        targetDistance = PlayerDistance.GetDistance();

        if (GameTests.instance.fixedDistance > 0)
        {
            targetDistance = GameTests.instance.fixedDistance;
        }

        // Speed is 0.75 of the distance clamped to 25 to 150; distance 200 gives 150 and 200 / 150
        // ≈ 1.33 s for each half of the arc.
        float launchModifier = Mathf.Clamp(targetDistance * 0.75f, 25, 150);
        float animationTime = targetDistance / launchModifier;

        // Very short and very long shots run faster: distance 40 gives 40 / 30 × 0.75 = 1.0 s, and
        // 1000 gives 1000 / 150 × 0.75 = 5.0 s.
        if (targetDistance < 65 || targetDistance > 500)
        {
            animationTime *= 0.75f;
        }

        if (GameSettings.instance.animationBasedFlight)
        {
            // The animated arc ends at targetDistance × 2, so halving here keeps the landing point
            // at the original distance.
            targetDistance *= 0.5f;
        }

        // Normal height is the distance times a setting, clamped to 0 to 130; perfect shots use
        // their own factor clamped to 10 to 600.
        float height = Mathf.Clamp((targetDistance * GameSettings.instance.normalShotHeight), 0, 130);

        GameVars.shotsWithCurrentBat++;

        print("--------------------");
        print("Shot Type: " + GameVars.activeShot.ToString());

        print(string.Format("Bat Number: {0}", SaveData.instance.myData.batNumber));
        print(string.Format("Bat Shots: {0}", GameVars.shotsWithCurrentBat));

        if (GameVars.activeShot == ShotType.Perfect)
        {
            height = Mathf.Clamp((targetDistance * GameSettings.instance.perfectShotHeight), 10, 600);
        }
        else if (GameVars.activeShot == ShotType.Scuff)
        {
            height *= 0.6f;
            targetDistance *= scuffMultipliers[Random.Range(0, scuffMultipliers.Length)];
        }

        // A quarter of the height is scaled by the character's shotHeight stat; height 100 becomes
        // 75 + 25 × shotHeight, so 100 at 1 and 125 at 2.
        float heightModifier = height * 0.25f;
        height -= heightModifier;
        height += (heightModifier * GameVars.activeCharacterData.myStats.shotHeight);

        // X is asked to reach twice the distance over the full time, while Y rises over the first
        // half and falls to 0 over the second.
        LD.ValueTo(ChangeLaunchX, iTween.Hash("time", animationTime * 2, "from", _transform.localPosition.x, "to", targetDistance * 2, "onupdate", "ChangeLaunchX"));
        LD.ValueTo(ChangeLaunchY, iTween.Hash("time", animationTime, "from", _transform.localPosition.y, "to", height, "onupdate", "ChangeLaunchY", "easetype", iTween.EaseType.easeOutQuad));
        LD.ValueTo(ChangeLaunchY, iTween.Hash("delay", animationTime, "time", animationTime, "to", 0, "from", height, "onupdate", "ChangeLaunchY", "easetype", iTween.EaseType.easeInQuad));

        // Start values for the animated position, so Update does not use the -1 defaults.
        characterLaunchXPos = _transform.localPosition.x;
        characterLaunchYPos = _transform.localPosition.y;

        // Matches the full arc; when it ends the body returns to physics.
        launchTimerRoutine = StartCoroutine(LaunchAnimationTimer(animationTime * 2));

        launchVector = PlayerDistance.GetLaunchVector(targetDistance);

        // Mega scuff swaps the components as halved y and doubled x; (40, 20) becomes (10, 80).
        if (GameVars.megaScuff)
        {
            Vector2 lv = launchVector;

            launchVector.x = lv.y * 0.5f;
            launchVector.y = lv.x * 2;
        }

        // Backwards runs mirror only the horizontal part.
        if (GameVars.backwards)
        {
            launchVector.x *= -1;
        }

        PlotFlightPath((Vector2)_transform.localPosition, targetDistance * 2 - _transform.localPosition.x, height - _transform.localPosition.y);

        // The camera zoom percent is asked to rise to 0.5 from 25 to 75 percent of the half time,
        // then fall back to 0 from 75 to 125 percent.
        LD.ValueTo(ChangeZoom, iTween.Hash("delay", animationTime * 0.25f, "time", animationTime * 0.5f, "from", 0, "to", 0.5f, "onupdate", "ChangeZoom", "easetype", iTween.EaseType.easeInOutQuad));
        LD.ValueTo(ChangeZoom, iTween.Hash("delay", animationTime * 0.75f, "time", animationTime * 0.5f, "from", 0.5f, "to", 0, "onupdate", "ChangeZoom", "easetype", iTween.EaseType.easeInOutQuad));

        // Both modes make the collider a trigger; animated flight also makes the body kinematic,
        // and physics flight sets the launch velocity.
        if (GameSettings.instance.animationBasedFlight)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
            poly.isTrigger = true;
        }
        else
        {
            poly.isTrigger = true;
            rb.bodyType = RigidbodyType2D.Dynamic;
            rb.velocity = launchVector;
        }

        // A random backspin of 300 up to about 600 at aimingPower 1, given a negative sign.
        float angPow = -Random.Range(300, 301 + 300 * GameVars.aimingPower);

        rb.angularVelocity = angPow;

        if (SaveData.instance.myData.autoFF)
        {
            AutoFF();
        }

        if (FTUE.ShowJumpAndSpinTutorials())
        {
            UIManager.instance.ShowTapToJumpText();
        }

        if (GameTests.instance.quickRun)
        {
            StartCoroutine(QuickRunSequence(targetDistance));
        }
    }

    /// <summary>
    /// Test only: after 0.2 s places the character at the target distance, 5 up, with no velocity.
    /// </summary>
    private IEnumerator QuickRunSequence(float _distance)
    {
        yield return new WaitForSeconds(0.2f);

        transform.position = new Vector3(_distance, 5, 0);
        rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// Each direction handler calls Jump with a fixed angle: 90 up, 0 right, 270 down, 180 left.
    /// </summary>
    private void CharacterJumpUp()
    {
        Jump(90f);
    }

    private void CharacterJumpRight()
    {
        Jump(0);
    }

    private void CharacterJumpDown()
    {
        Jump(270);
    }

    private void CharacterJumpLeft()
    {
        Jump(180);
    }

    public void Jump()
    {
        Jump(90f);
    }

    IEnumerator HideSpin()
    {
        yield return new WaitForSeconds(1);
        UIManager.instance.HideSpinTutorial();
    }

    /// <summary>
    /// Builds the up-jump velocity from the current one; never exceeds the launch's vertical speed.
    /// </summary>
    public static Vector2 CalculateJumpVelocity(Vector2 _rbVel, Vector2 _launchVector)
    {
        Vector2 newVel = _rbVel;
        float ms = InventoryManager.instance.GetGrindStat(GrindStat.Power);

        // Impulse is 30 + half the Power stat, at least 10; Power 20 gives 40.
        float impulse = 30f + 0.5f * ms;
        impulse = Mathf.Clamp(impulse, 10, 999f);

        // A falling body first has its vertical speed zeroed, so the jump never fights a descent.
        newVel.y = Mathf.Clamp(newVel.y, 0, 9999);
        newVel.y += impulse;

        newVel.x = Mathf.Clamp(newVel.x, 10, 9999);

        newVel.y = Mathf.Clamp(newVel.y, 10, 50);
        // With (15, -5), impulse 40 and launch y 35: y becomes 0 + 40, stays 40 inside 10 to 50,
        // then is capped at 35; x stays 15 since it is at least 10.
        newVel.y = Mathf.Clamp(newVel.y, -999999f, _launchVector.y);

        return newVel;
    }

    /// <summary>
    /// Angle 90 uses an air jump if any remain; angles 0 and 180 spin; other calls still write the
    /// velocity back with y capped at launchVector.y.
    /// </summary>
    public void Jump(float _jumpAngle)
    {
        bool stopSettingVel = false;

        // Nothing happens before launch or while the FTUE forbids jumping; normal game time is
        // restored first.
        if (beenLaunched && FTUE.CanJump())
        {
            GameManager.instance.SetGameTime(1, true);
            doneJump = true;
            Vector2 rbVel = rb.velocity;

            float power = InventoryManager.instance.GetGrindStat(GrindStat.Power);
            // In animated flight the estimated velocity is used and FirstCollision puts the body
            // back under physics, setting rb.velocity to the same value.
            if (GameVars.characterInFlightAnimation)
            {
                rbVel = animatedVelocity;
                FirstCollision();
            }

            // An up jump with none left falls through to the spin branch, which acts only for 0
            // and 180.
            if (_jumpAngle == 90 && GameVars.jumpCount > 0)
            {
                // Up jumps less than 0.75 s apart are ignored, going by time since the level
                // loaded.
                if ((Time.timeSinceLevelLoad - lastJumpTime) > 0.75f)
                {
                    lastJumpTime = Time.timeSinceLevelLoad;
                    GameVars.jumpCount--;
                    // rb.velocity already equals animatedVelocity here when FirstCollision has
                    // just run.
                    rbVel = CalculateJumpVelocity(rb.velocity, launchVector);
                    jumpNumber++;

                    // From the second jump on, each earlier jump raises y by 1.2 if over 30 and
                    // cuts x by 0.7 if over 40; the third jump applies this twice.
                    int dif = jumpNumber - 1;

                    if (dif > 0)
                    {
                        for (int i = 0; i < dif; i++)
                        {
                            print(string.Format("VEL.X: {0}", rbVel.x));
                            print(string.Format("VEL.Y: {0}", rbVel.y));

                            if (rbVel.y > 30)
                            {
                                rbVel.y *= 1.2f;
                            }

                            if (rbVel.x > 40)
                            {
                                rbVel.x *= 0.7f;
                            }
                        }
                    }

                    // Each air jump doubles the spin rate; the clamp below keeps it within
                    // maxAngularVelocity.
                    rb.angularVelocity = (rb.angularVelocity) * 2f;

                    AudioManager.instance.Play("tramp0"+ Random.Range(1,6));

                    GameObject part = Instantiate(Resources.Load<GameObject>("Particles/airJumpParticles"));
                    part.transform.position = _transform.position;

                    Destroy(part, 5);

                    UIManager.instance.HideTapToJumpText();
                    CameraScript.instance.Shake();
                    EventManager.TriggerEvent("UpdateJumps");

                    Vibe.instance.Haptic();

                    if (FTUE.ShowJumpAndSpinTutorials())
                    {
                        UIManager.instance.ShowSpinTutorial();
                    }

                    if (FTUE.IsStep(FTUE_STEP.SecondRun))
                    {
                        FTUE.IncrementStep();
                        UIManager.instance.ShowSpinTutorial();
                    }

                    if (!FTUE.ShowJumpAndSpinTutorials() && !FTUE.IsStep(FTUE_STEP.SecondRun))
                    {
                        UIManager.instance.ShowSpinTutorial();
                    }
                }
            }
            else if (spinCount > 0)
            {
                // Spins need no zoom in progress (zoom time scale 0) and canSpin, which
                // SpinCoolDown gives back.
                if (_jumpAngle == 0 || _jumpAngle == 180)
                {
                    if (canSpin)
                    {
                        if (GameVars.playerZoomTimeScale == 0)
                        {
                            spinCoolDownRoutine = StartCoroutine(SpinCoolDown());
                            canSpin = false;

                            // mult is 1 for right and -1 for left, which sets the sign of the push
                            // and of the spin.
                            int mult = _jumpAngle == 0 ? 1 : -1;
                            GameVars.spinSmashPower += 1;

                            float maxSmashPower = 4;
                            // Rapid spins build smash power; the first gives 0.1 after the clamp,
                            // and a power of 3 gives 0.5, with Update draining 2 per second in the
                            // air.
                            float sPower = Mathf.Clamp((GameVars.spinSmashPower - 1) / maxSmashPower, 0.1f, 1.0f);

                            // The push is scaled by smash power, the spinPower budget and
                            // direction; spinPower is multiplied by spinPowerMultiplier after each
                            // spin.
                            float powMod = (GameSettings.instance.powerAddedBySpin * sPower) * GameVars.spinPower * mult;
                            Vector2 newVel = rb.velocity;

                            // Scuff shots get the spin effects but no push.
                            if (GameVars.activeShot != ShotType.Scuff)
                            {
                                newVel.x += powMod;
                                newVel.y += powMod * 0.1f;
                            }

                            rb.velocity = newVel;

                            GameVars.spinPower *= GameSettings.instance.spinPowerMultiplier;

                            // Right spins hold at least -500 and left spins at least +500.
                            float newAng = rb.angularVelocity - GameSettings.instance.angularVelocityPower * mult;
                            if (mult == 1)
                            {
                                newAng = Mathf.Clamp(newAng, -999999, -500);
                            }
                            else
                            {
                                newAng = Mathf.Clamp(newAng, 500, 999999);
                            }
                            rb.angularVelocity = newAng;

                            stopSettingVel = true;

                            GameObject part = Instantiate(Resources.Load<GameObject>("Particles/spinForwardParticle"));
                            part.transform.SetParent(container);
                            part.transform.localPosition = Vector3.zero;
                            Destroy(part, 5);

                            // Spins before the first collision are free; after it each one uses
                            // spinCount.
                            if (collided)
                            {
                                spinCount--;
                            }

                            StartCoroutine(HideSpin());

                            // Non-perfect shots get a short perfect-smash window per spin.
                            DoQuickSmash();
                        }
                    }
                }
            }

            // Spins set their own velocity; every other path writes rbVel, with y capped at the
            // launch's vertical speed.
            if (!stopSettingVel)
            {
                rbVel.y = Mathf.Clamp(rbVel.y, -999999f, launchVector.y);
                rb.velocity = rbVel;
            }

            animatedVelocity = rbVel;
        }

        // Runs on every launched call, including ones that did nothing, so the spin rate always
        // ends inside the allowed range.
        if (beenLaunched)
        {
            float angVel = Mathf.Clamp(rb.angularVelocity, -GameSettings.instance.maxAngularVelocity, GameSettings.instance.maxAngularVelocity);
            rb.angularVelocity = angVel;

            if (stopSettingVel)
            {
                // The spin sound is picked from the spin rate; at max it is spin5, and at half
                // ceil(2.5) gives spin3.
                float multiply = Mathf.Abs(angVel) / GameSettings.instance.maxAngularVelocity;
                int spin = (int)Mathf.Ceil(5 * multiply);
                AudioManager.instance.RandomisePitch("spin" + spin);
                AudioManager.instance.Play("spin" + spin);

                LD.ScalePop(_transform.gameObject, GameVars.characterScale);
            }
        }
    }

    /// <summary>
    /// Gives canSpin back after 0.001 s.
    /// </summary>
    private IEnumerator SpinCoolDown()
    {
        yield return new WaitForSeconds(0.001f);
        canSpin = true;
    }

    void ChangeZoom(float _zoom)
    {
        GameVars.cameraZoomPercent = _zoom;
    }
    
    /// <summary>
    /// After the whole arc ends, physics takes over unless a collision already did; vertical speed
    /// is zeroed unless a jump has been made.
    /// </summary>
    IEnumerator LaunchAnimationTimer(float _time)
    {
        yield return new WaitForSeconds(_time);

        if (GameVars.characterInFlightAnimation)
        {
            GameVars.characterInFlightAnimation = false;
            rb.bodyType = RigidbodyType2D.Dynamic;
            poly.isTrigger = false;

            Vector2 newVel = rb.velocity;
            newVel.y = 0;

            if (!doneJump)
            {
                rb.velocity = newVel;
            }

            GameVars.characterInFlightAnimation = false;
        }
    }

    /// <summary>
    /// Per frame: regenerates health, places the animated body, moves the smasher, sets scale and
    /// eyes by game state, handles rolling, trail length and fast forward.
    /// </summary>
    private void Update()
    {
        // Regains 0.1 health per second outside the damage window; 0.75 takes 2.5 s to refill.
        if (GameVars.health < 1 && canRecover)
        {
            GameVars.health += Time.deltaTime * 0.1f;
        }

        health = GameVars.health;

        // During animated flight the position comes from the launch callbacks plus the jump
        // offset, not from physics.
        if (GameVars.characterInFlightAnimation)
        {
            Vector2 currentPos = _transform.localPosition;
            currentPos.x = characterLaunchXPos;
            currentPos.y = characterLaunchYPos + jumpAmount.Eased;
            _transform.localPosition = currentPos;
        }

        // The smasher sits at a point from LD.GetPower, with 180 added to the velocity heading and
        // a size of speed × 0.025 clamped to 1 to 5, so 2.5 at speed 100.
        if (smasher != null)
        {

            // Animated flight uses PosCheck's estimate, since the kinematic body's own velocity
            // does not drive it.
            float velPower = Mathf.Clamp(rb.velocity.magnitude * 0.025f,1,5);

            float heading =  LD.AngleOf(rb.velocity) + 180;

            if (GameVars.characterInFlightAnimation)
            {
                heading = LD.AngleOf(animatedVelocity) + 180;
            }

            Vector2 powerOffset = LD.GetPower(heading, velPower);

            smasher.position = _transform.position + (Vector3)powerOffset;
        }

        // While exploding, ExplodeSequence owns the scale and this block is skipped.
        if (!exploding)
        {
            float scale = (characterScale * bounceScale);
            _transform.localScale = new Vector3(scale * GameVars.characterScale, scale * GameVars.characterScale, 1);

            // While aiming, the eyes follow the aim dot with the body's own z rotation removed,
            // and fear follows the aim power in 0.5 to 1.
            if (GameManager.instance.gameState == GameState.AwaitingPower && GameManager.instance.aimingDot != null)
            {
                // A looked-at pickup takes over the eye angle.
                float eyeAngle = LD.AngleOf(_transform.position, GameManager.instance.aimingDot.position) - _transform.localEulerAngles.z;

                if(lookingAtObject != null)
                {
                    eyeAngle = LD.AngleOf(lookingAtObject.transform.localPosition) + 180;
                }

                leftEyeScript.SetLookingDistance(1);
                rightEyeScript.SetLookingDistance(1);
                leftEyeScript.SetLookingAngle(eyeAngle);
                rightEyeScript.SetLookingAngle(eyeAngle);

                fear = Mathf.Clamp(GameVars.preAimingPower, 0.5f, 1f);
            }
            else if (GameManager.instance.gameState == GameState.InFlight)
            {
                // In flight the eyes look along the reversed velocity, but only when moving faster
                // than 0.1, so the last angle holds when still.
                if (rb.velocity.magnitude > .1f)
                {
                    float eyeAngle = LD.AngleOf(rb.velocity) + 180 - _transform.localEulerAngles.z;

                    if (lookingAtObject != null)
                    {
                        eyeAngle = LD.AngleOf(lookingAtObject.transform.localPosition) + 180;
                    }

                    leftEyeScript.SetLookingDistance(1);
                    rightEyeScript.SetLookingDistance(1);
                    leftEyeScript.SetLookingAngle(eyeAngle, true);
                    rightEyeScript.SetLookingAngle(eyeAngle, true);

                    fear = 1;
                }
            }
            else if (GameManager.instance.gameState == GameState.Customise)
            {
                // In the customise screen the eyes centre and fear goes to 0.
                leftEyeScript.SetLookingDistance(0);
                rightEyeScript.SetLookingDistance(0);
                fear = 0;
            }
        }


        // Speeds are read for rolling and trail length below.
        float vel = rb.velocity.magnitude;
        float xVel = Mathf.Abs(rb.velocity.x);
        float yVel = Mathf.Abs(rb.velocity.y);

        if (inAir)
        {
            // Rolling starts for a mostly level motion (vertical under 3, horizontal over 3) below
            // height 3, and adds drag of 1 to slow the roll.
            if (yVel < 3 && xVel > 3)
            {
                if (!rolling)
                {
                    if (_transform.localPosition.y < 3)
                    {
                        SwapPoly();

                        rolling = true;
                        rb.angularDrag = 1;
                        rb.drag = 1;
                    }
                }
            }
            else if (rolling == true)
            {
                rolling = false;
                rb.angularDrag = 0;
                rb.drag = 0;
            }

            // Smash power decays by 2 per second in the air.
            if (GameVars.spinSmashPower > 0)
            {
                GameVars.spinSmashPower -= Time.deltaTime * 2;
            }
        }

        // Trail length follows speed; at 80 the trail lasts 1 s.
        if (trailRenderer != null)
        {
            trailRenderer.time = vel * 0.0125f;
        }

        float height = _transform.localPosition.y;

        // Fast forward flagged by ffActive but no longer by GameVars.autoFF returns to normal
        // speed once the body flies by physics below height 500.
        if (!GameVars.autoFF)
        {
            if (ffActive && GameManager.instance.gameState == GameState.InFlight)
            {
                if ((!GameVars.characterInFlightAnimation))
                {
                    if (height < 500)
                    {
                        GameManager.instance.SetGameTime(1);
                        ffActive = false;
                        GameVars.autoFF = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on HitObject and on collisions while falling; the first call ends animated flight, and
    /// later calls only check the TNT button.
    /// </summary>
    private void DoFirstCollision()
    {
        // The launch timer is stopped so it cannot redo the switch FirstCollision makes.
        if (!collided)
        {
            if (launchTimerRoutine != null)
            {
                StopCoroutine(launchTimerRoutine);
            }

            GameManager.instance.SetGameTime(1, true);

            EventManager.TriggerEvent("FirstCollision");
            collided = true;
            FirstCollision();

            // Perfect smashing lasts 5 + 0.5 × Power seconds after the first hit; Power 10 gives
            // 10 s.
            StartCoroutine(EndPerfectSmasher());

            if (GameTests.instance.testDistances)
            {
                ExplodeCharacter();
                GameManager.instance.TestDistance();
            }
        }

        // Once, after a hit below height 10, the gameplay buttons come 2 s later.
        if (collided)
        {
            if (!shownTNTButton && _transform.localPosition.y < 10)
            {
                StartCoroutine(TNTAfterDelay());
                shownTNTButton = true;
            }
        }
    }

    /// <summary>
    /// The 2 s wait is scaled by game time, so fast forward makes it shorter.
    /// </summary>
    private IEnumerator TNTAfterDelay()
    {
        yield return new WaitForSeconds(2);
        UIManager.instance.ShowGameplayButtons(true);

        SpawnMask();

        if (FTUE.IsStep(FTUE_STEP.FirstRun))
        {
            UIManager.instance.ShowExplodeText();
        }
    }

    /// <summary>
    /// Spawns a mask at the centre of the character at scale 0.1 and grows it to 5 over one second
    /// with no delay.
    /// </summary>
    private void SpawnMask()
    {
        GameObject GO = Instantiate(Resources.Load<GameObject>("Prefabs/Decoration Sprite Mask"));
        GO.transform.SetParent(_transform);
        GO.transform.localPosition = Vector3.zero;
        GO.transform.localScale = Vector3.one * 0.1f;

        Tween.LocalScale(GO.transform, Vector3.one * 5, 1, 0);
    }

    IEnumerator EndPerfectSmasher()
    {
        float time = 5 + 0.5f * InventoryManager.instance.GetGrindStat(GrindStat.Power);
        yield return new WaitForSeconds(time);
        GameVars.perfectSmashing = false;
    }

    /// <summary>
    /// Sets perfectSmashing for quickSmashTime seconds; DoQuickSmash restarts the timer each spin.
    /// </summary>
    IEnumerator QuickSmash()
    {
        GameVars.perfectSmashing = true;
        yield return new WaitForSeconds(GameSettings.instance.quickSmashTime);
        GameVars.perfectSmashing = false;
    }

    /// <summary>
    /// Perfect shots skip this, so EndPerfectSmasher stays the only one to clear their smashing.
    /// </summary>
    public void DoQuickSmash()
    {
        if (GameVars.activeShot != ShotType.Perfect)
        {
            if (quickSmashRoutine != null)
            {
                StopCoroutine(quickSmashRoutine);
            }

            quickSmashRoutine = StartCoroutine(QuickSmash());
        }
    }

    /// <summary>
    /// Trigger contacts happen while the collider is a trigger during flight; each hit counts
    /// toward hits and health.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Level objects count only once the body falls, so the rising launch passes through them.
        if (other.gameObject.tag == "Level Object")
        {
            if (!GameVars.stillGoingUp)
            {

                DoFirstCollision();

                hits++;
                LoseHealth(0.1f);
            }
        }
        else if (other.gameObject.tag == "Grinder")
        {

            // Grinders count whether or not the body is still going up.
            DoFirstCollision();
            HitGrinder();
            hits++;
            LoseHealth(0.2f);
        }

        // Touching a currency pickup sends it to the UI corner.
        if (other.gameObject.tag == "CurrencyPickup")
        {
            CurrencyObject currency = other.gameObject.GetComponent<CurrencyObject>();
            currency.AnimateToCorner();
        }

        // The floor is ignored during animated flight, since the body moves along the arc then.
        if (other.gameObject.name == "FloorPhysics" ) 
        {
            if (!GameVars.characterInFlightAnimation)
            {
                HitFloor(true);
                EventManager.TriggerEvent("Band");
                hits++;
                LoseHealth(0.1f);
            }
        }
    }

    /// <summary>
    /// Solid contacts: before launch they seat the character on the tee; after launch they count
    /// hits, damage, bounces and grinder throws.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        // On the tee the body becomes static at startPos and the tee's collider a trigger, so
        // nothing pushes the character off before launch.
        if (!beenLaunched)
        {
            TeeScript tee = other.gameObject.GetComponent<TeeScript>();
            if (tee != null)
            {
                tee.GetComponent<PolygonCollider2D>().isTrigger = true;
                rb.bodyType = RigidbodyType2D.Static;

                _transform.localPosition = startPos;
                onTee = true;
            }
        }
        else
        {
            // Once falling, any solid contact ends the flight phase through DoFirstCollision.
            if (!GameVars.stillGoingUp)
            {
                DoFirstCollision();
            }
        }

        // The floor uses HitFloor; other contacts bounce only above a relative speed of 40.
        if (other.gameObject.name == "FloorPhysics")
        {
            HitFloor();
            hits++;
            LoseHealth(0.1f);
        }
        else if (other.relativeVelocity.magnitude > 40)
        {
            Bounce();
            hits++;
            LoseHealth(0.1f);
        }

        // A solid grinder also gives the throw and 0.2 damage, after the floor or bounce check.
        if (other.gameObject.tag == "Grinder")
        {
            HitGrinder();
            LoseHealth(0.2f);
            hits++;
        }
    }

    /// <summary>
    /// Removes the ready text and each listener added in Start, so the destroyed character's
    /// handlers are no longer registered.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(readyTextObject);

        EventManager.StopListening("Swing", Swing);
        EventManager.StopListening("Launch", Launch);
        EventManager.StopListening("ExplodeCharacter", ExplodeCharacter);
        EventManager.StopListening("ActionButton", ActionButton);
        EventManager.StopListening("ActionButtonUp", ActionButtonUp);
        EventManager.StopListening("GameStateChanged", GameStateChanged);
        EventManager.StopListening("GetKey", GetKey);
        EventManager.StopListening("Band", Band);
        EventManager.StopListening("AutoFF", AutoFF);
        EventManager.StopListening("AutoFFOff", AutoFFOff);
        EventManager.StopListening("CharacterJump", Jump);
        EventManager.StopListening("HitObject", DoFirstCollision);
        EventManager.StopListening("CharacterJumpUp", CharacterJumpUp);
        EventManager.StopListening("CharacterJumpRight", CharacterJumpRight);
        EventManager.StopListening("CharacterJumpLeft", CharacterJumpLeft);
        EventManager.StopListening("CharacterJumpDown", CharacterJumpDown);
        EventManager.StopListening("BatReached", BatReached);
        EventManager.StopListening("CheckCheats", CheckCheats);

        EventManager.StopListening("RefreshStartingDistance", RefreshStartingDistance);
    }
}
