/*
 * Drives the swing-power meter. PowerLoop repeatedly hands ChangePower to LD.ValueTo with iTween
 * hashes running from 0 to 1.05 and back, and ChangePower turns each value into club, dot and mask
 * rotations and stores it in aimingPower. SetPower can be reached from the "SetPower" event or
 * from the test coroutines. It freezes that value, grades it into a ShotType, stops the loop,
 * fires "Swing" and calls SetPeg for the text, dot and particle feedback. SwingAnimation then
 * spins the club and, for perfect shots, scales game time through SwingProgress. OnDestroy removes
 * the listeners added in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class AimingUI : MonoBehaviour
{
    public float aimingPower;
    public Transform clubContainer;
    public Transform bgContainer;
    public Transform dotContainer;
    public Transform dot;
    public TextMeshProUGUI hitText;
    public TextMeshProUGUI scuffText;
    public SpriteRenderer dotSprite;
    public Sprite normalDot;
    public Sprite perfectDot;
    public Sprite missedDot;
    public SpriteRenderer clubSprite;
    /// <summary>
    /// Mask angles at power 0 and at power 1; ChangePower interpolates linearly between them.
    /// </summary>
    public float maskRotationOff = 175f;
    public float maskRotationOn = 82f;
    public Transform maskContainer;
    /// <summary>
    /// SetPower clears this so later ChangePower calls stop moving the meter, while
    /// GameVars.preAimingPower keeps updating.
    /// </summary>
    bool powerActive = true;

    List<int> batLevels;

    /// <summary>
    /// Kept so SetPower can stop the oscillation. The tap-to-hit handle lets SetPeg stop the
    /// first-run blinking.
    /// </summary>
    Coroutine powerCoroutine;
    Coroutine tapToHitCoroutine;

    void Start()
    {
        batLevels = GameManager.instance.jumpLevels;
        SetClubSprite();
        hitText.enabled = false;
        scuffText.enabled = false;

        // On the first run the prompt toggles every 0.25 s until SetPeg stops it.
        if (FTUE.IsStep(FTUE_STEP.FirstRun))
        {
            hitText.text = LanguageManager.instance.Get("Tap to hit!").ToUpper();
            hitText.enabled = true;
            tapToHitCoroutine = StartCoroutine(FlashTapToHit());
        }
        
        powerCoroutine = StartCoroutine(PowerLoop());
        EventManager.StartListening("SwingAnimation", SwingAnimation);
        EventManager.StartListening("UpdateBat", SetClubSprite);
        EventManager.StartListening("SetPower", SetPower);
        clubContainer.localPosition = new Vector2(-2f, 7f);
        bgContainer.localPosition = new Vector2(-2f, 7f);
        // The particles spawned in SetPeg are parented to this dot.
        GameManager.instance.aimingDot = dot;

        // Test hook: fires SetPower once, 1.5 to 2.5 s after start, without a tap.
        if ( GameTests.instance.autoShot )
        {
            StartCoroutine(AutoShot());
        }
    }

    IEnumerator FlashTapToHit()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            hitText.enabled = !hitText.enabled;
        }
    }

    void SetClubSprite()
    {
        int batNumber = SaveData.instance.myData.batNumber;
        // The "00" format pads to two digits, so bat 3 gives "03Sprite" and bat 12 gives
        // "12Sprite".
        string s = batNumber.ToString("00") + "Sprite";
        clubSprite.sprite = SpriteManager.instance.GetSprite(s);
    }

    IEnumerator AutoShot()
    {
        yield return new WaitForSeconds(Random.Range(1.5f, 2.5f));
        SetPower();
    }

    IEnumerator AutoPlay(float _time)
    {
        // The delay is 75 to 100% of one sweep; with 0.9 that is 0.675 to 0.9 s after the call.
        float time = _time * Random.Range(0.75f, 1f);
        yield return new WaitForSeconds(time);
        SetPower();
    }

    IEnumerator PowerLoop()
    {
        yield return new WaitForSeconds(Random.Range(0.25f, 0.6f));
        float time = 0.9f;
        // The peak lies above 1.0, so the sweep passes the 0.95–1.02 perfect band and reaches the
        // scuff range above 1.02 that SetPower grades.
        float max = 1.05f;

        if ( GameTests.instance.autoPlay && ! GameVars.gotKeyInRun )
        {
            StartCoroutine(AutoPlay(time));
        }
        while ( true )
        {
            // Each half-cycle waits its own duration before the reverse call is issued, so rising
            // and falling calls go out 0.9 s apart.
            LD.ValueTo(ChangePower, iTween.Hash("time", time, "from", 0, "to", max, "onupdate", "ChangePower") );
            yield return new WaitForSeconds(time);
            LD.ValueTo(ChangePower, iTween.Hash("time", time, "to", 0, "from", max, "onupdate", "ChangePower") );
            yield return new WaitForSeconds(time);
        }
        
    }

    IEnumerator FlashHitText()
    {
        // Twenty toggles 0.12 s apart take 2.4 s. With an even count the text ends in the state it
        // started in.
        int i = 0;
        while(i < 20)
        {
           
            hitText.enabled = !hitText.enabled;
            yield return new WaitForSeconds(0.12f);

            i++;
        }
    }

    IEnumerator FlashScuffText()
    {
        int i = 0;
        while(i < 20)
        {
           
            scuffText.enabled = !scuffText.enabled;
            yield return new WaitForSeconds(0.12f);

            i++;
        }
    }

    /// <summary>
    /// Slower cycle of four 1.2 s phases: an eased rise from 0 to 0.8, a climb to 1, a return to
    /// 0.8 and an eased fall to 0. Its values peak at 1.0, below the 1.02 scuff threshold.
    /// </summary>
    IEnumerator PowerLoopFirstTime()
    {
        float time = 1.2f;
        float slowStart = 0.8f;
        float slowEnd = 1f;

        yield return new WaitForSeconds(1.25f);

        while (true)
        {
            LD.ValueTo(ChangePower, iTween.Hash("time", time, "from", 0, "to", slowStart, "onupdate", "ChangePower", "easetype", iTween.EaseType.easeInQuad));
            yield return new WaitForSeconds(time);
            LD.ValueTo(ChangePower, iTween.Hash("time", time, "from", slowStart, "to", slowEnd, "onupdate", "ChangePower"));
            // The flash starts as the 0.8-to-1 stretch begins; with autoplay, SetPower fires at
            // that same moment.
            StartCoroutine(FlashHitText());
            if ( GameTests.instance.autoPlay )
            {
                SetPower();
            }
            
            yield return new WaitForSeconds(time);

            LD.ValueTo(ChangePower, iTween.Hash("time", time, "from", slowEnd, "to", slowStart, "onupdate", "ChangePower"));
            yield return new WaitForSeconds(time);
            LD.ValueTo(ChangePower, iTween.Hash("time", time, "to", 0, "from", slowStart, "onupdate", "ChangePower", "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// Shows the graded shot: each ShotType picks a text, a dot sprite and scale, and a particle
    /// prefab name, and then either the scuff text or the hit text flashes.
    /// </summary>
    public void SetPeg()
    {
        string particleName;
        switch(GameVars.activeShot)
        {
            case ShotType.Normal:

                particleName = "aimingUIMissedHitParticle";

                hitText.text = LanguageManager.instance.Get("Hit!").ToUpper();
                dotSprite.sprite = normalDot;
                dotSprite.transform.localScale = Vector2.one * 1.25f;
                break;
            case ShotType.Perfect:

                particleName = "aimingUINormalHitParticle";

                hitText.text = LanguageManager.instance.Get("Great!").ToUpper();
                dotSprite.sprite = perfectDot;
                break;
            case ShotType.Scuff:

                particleName = "aimingUIMissedHitParticle";

                scuffText.enabled = true;
                scuffText.text = LanguageManager.instance.Get("Scuff!").ToUpper();
                dotSprite.sprite = missedDot;
                dotSprite.transform.localScale = Vector2.one * 1.8f;
                break;
            // Any other ShotType leaves the texts and sprite unchanged and only spawns the
            // particle.
            default:
                particleName = "aimingUINormalHitParticle";
                break;
        }

        // The handle is null unless the FirstRun blinking was started; stopping it keeps it from
        // toggling hitText during the new flash.
        if ( tapToHitCoroutine != null )
        {
            StopCoroutine(tapToHitCoroutine);
        }

        if ( GameVars.activeShot == ShotType.Scuff )
        {
            hitText.enabled = false;
            StartCoroutine(FlashScuffText());
        }
        else 
        {
            hitText.enabled = true;
            StartCoroutine(FlashText());
        }

        // Loaded from Resources/Particles by name. Parenting with worldPositionStays false and
        // then zeroing the position centres the particle on the dot.
        GameObject particle = Instantiate(Resources.Load<GameObject>("Particles/" + particleName));
        particle.transform.SetParent(dot, false);
        particle.transform.localPosition = Vector3.zero;
    }



    /// <summary>
    /// Ten toggles 0.025 s apart; the even count leaves hitText enabled, as SetPeg set it.
    /// </summary>
    IEnumerator FlashText()
    {
        int i = 0;
        while(i < 10)
        {
            yield return new WaitForSeconds(0.025f);
            hitText.enabled = !hitText.enabled;

            i++;
        }
    }

    /// <summary>
    /// Progress 0 to 1 maps to a game-time value of (1 - p) * 0.9, so 0.5 gives 0.45. Exactly 1
    /// snaps it back to 1 and schedules the perfect sound and shake.
    /// </summary>
    void SwingProgress(float _progress)
    {
        if ( _progress == 1f )
        {
            GameManager.instance.SetGameTime(1f, true);
            StartCoroutine(AfterPerfect());
        }
        else 
        {
           float amount = (1f - _progress) * 0.9f;
            GameManager.instance.SetGameTime(amount, true);
        }
        CameraScript.instance.PerfectProgress(_progress);
    }

    IEnumerator AfterPerfect()
    {
        yield return new WaitForSeconds(0.1f);
        AudioManager.instance.Play("perfect");
        CameraScript.instance.Shake();
    }

    public void SwingAnimation()
    {
        // && binds tighter than ||, so intoSpace alone is enough. Otherwise a scuff needs Power of
        // at least 10 and a 1-in-5 roll (integer Range excludes 5).
        if ( GameVars.intoSpace || GameVars.activeShot == ShotType.Scuff && InventoryManager.instance.GetGrindStat(GrindStat.Power) >= 10 && Random.Range(0, 5) == 0 )
        {
            GameVars.megaScuff = true;
        }
        float time = 0.5f;
        // Integer Random.Range(1, 6) picks swoosh01 to swoosh05.
        AudioManager.instance.PlayWithDelay("swoosh0" + Random.Range(1, 6), 0.3f);
        // The club turns from its current angle to 360 over 0.5 s, then 0.1 s after that sweep
        // ends it goes on to 540 over 0.25 s.
        LD.ValueTo(SwingClub, iTween.Hash("delay", 0, "time", time, "from", clubContainer.localEulerAngles.z, "to", 360, "onupdate", "SwingClub", "easetype", iTween.EaseType.easeInExpo));
        if ( GameVars.activeShot == ShotType.Perfect || GameVars.megaScuff )
        {
            // The progress runs over 0.4 s, finishing 0.1 s before the first club sweep.
            LD.ValueTo(SwingProgress, iTween.Hash("delay", 0, "time", time - 0.1f, "from", 0, "to", 1, "onupdate", "SwingProgress", "easetype", iTween.EaseType.easeInQuad));
        }
        LD.ValueTo(SwingClub, iTween.Hash("delay", time + 0.1f, "time", 0.25f, "from", 360, "to", 540, "onupdate", "SwingClub", "easetype", iTween.EaseType.easeOutExpo));
        if ( GameVars.activeShot == ShotType.Perfect )
        {
            AudioManager.instance.PlayWithDelay("confetti", 0.5f);
            AudioManager.instance.PlayWithDelay("perfect" + Random.Range(1, 4), 0.5f);
        }
        else if ( GameVars.activeShot == ShotType.Scuff )
        {
            AudioManager.instance.PlayWithDelay("scuff1", 0.5f);
        }
        else if ( GameVars.activeShot == ShotType.Normal )
        {
            AudioManager.instance.PlayWithDelay("bigHit" + Random.Range(1, 3), 0.5f);
        }
    }

    public void SwingClub(float _angle)
    {
        clubContainer.localEulerAngles = new Vector3(0, 0, _angle);
    }

    /// <summary>
    /// Example: _power 0.5 puts club and dot at -90 + -100 * 0.5 = -140°, and the mask at 175 + (82
    /// - 175) * 0.5 = 128.5°.
    /// </summary>
    public void ChangePower(float _power)
    {
        if ( GameTests.instance.useFixedShotValue )
        {
            _power = GameTests.instance.testShotValue;
        }
        if ( powerActive )
        {
            // With the perfect buff, any value above 0.8 snaps to 1, which falls inside the
            // perfect band.
            if ( SaveData.instance.myData.withPerfectBuff && _power > 0.8 )
            {
                _power = 1f;
            }
            aimingPower = _power;
        
                
            float startRot = -90f;
            float rotPow = -100f;

            clubContainer.localEulerAngles = new Vector3(0, 0, startRot + rotPow * aimingPower);
            dotContainer.localEulerAngles = new Vector3(0, 0, startRot + rotPow * aimingPower);
            float maskRot = maskRotationOff + (maskRotationOn - maskRotationOff) * _power;
            maskContainer.localEulerAngles = new Vector3(0, 0, maskRot);
        }
        
        // Written whether or not powerActive is set, after any test or buff override.
        GameVars.preAimingPower = _power;
    }

    /// <summary>
    /// Grading: below 0.95 is Normal, 0.95 to 1.02 is Perfect and consumes the buff, above 1.02 is
    /// Scuff. For example 0.97 is Perfect and 1.03 is Scuff.
    /// </summary>
    void SetPower()
    {  
        UIManager.instance.ShowBottomPanel(false);

        // This test override replaces the meter value.
        if ( GameTests.instance.useShotRangeValue )
        {
            aimingPower = Random.Range(GameTests.instance.testShotValueRangeMin, GameTests.instance.testShotValueRangeMax);
        }

        VoiceManager.instance.Speak(VoiceType.Negative);
        GameVars.aimingPower = aimingPower;
        GameManager.instance.gameState = GameState.InFlight;

        if ( GameVars.aimingPower < 0.95f  )
        {
            GameVars.activeShot = ShotType.Normal;
        }
        else if ( GameVars.aimingPower <= 1.02f )
        {
            GameVars.activeShot = ShotType.Perfect;
            SaveData.instance.myData.withPerfectBuff = false;
        }
        else 
        {
            GameVars.activeShot = ShotType.Scuff;
        }

        print("Power: " + GameVars.aimingPower);
        
        

        Vibe.instance.InitVibaration();
        // The meter is frozen and activeShot set before "Swing" fires and SetPeg reads activeShot.
        powerActive = false;
        StopCoroutine(powerCoroutine);
        EventManager.TriggerEvent("Swing");
        SetPeg();

        // Removes the UI five seconds after the shot, which also triggers OnDestroy's
        // unsubscribes.
        Destroy(gameObject, 5f);

    }

    void OnDestroy()
    {
        EventManager.StopListening("SwingAnimation", SwingAnimation);
        EventManager.StopListening("UpdateBat", SetClubSprite);
        EventManager.StopListening("SetPower", SetPower);
    }
}
