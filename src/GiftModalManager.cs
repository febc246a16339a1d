/*
 * Shows a modal that opens one gift, or a queue of gifts, with an animated reveal and then pays
 * out the reward. Either Init overload stores the current gift in myGift, runs Opening for the
 * one-time setup, then runs the parameterless Init, which resets the visuals and calls GiveGift.
 * GiveGift sets up the currency or grindable layout and starts ShowSequence, which runs OpenGift.
 * After the reveal, a daily gift closes by itself; any other gift shows the bottom button, which
 * leads to ActionButton or ContinueButton. Every close goes through CloseModal, which either takes
 * the next queued gift from myMultGift or runs CloseSequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class GiftModalManager : MonoBehaviour
{
    public GameObject particlePrefab;
    public Transform particleContainer, particleCircle, particleCircle2;
    public GameObject modalContainer, bottomBit, bottomButton, currencyButtonInside, grindableButtonInside, continueButtonObject;
    public Transform grindableContainer;
    public SVGImage giftClosed, giftOpen, giftCover, star,  giftImage;
    public Image flash;
    public TextMeshProUGUI amountText;
    public Sprite HCsprite, SCsprite;
    public Image bg;
    public Text title;
    private GameObject grindablePrefab;
    private Transform giftClosedTransform, starTransform;
    private GameObject gemImage, coinImage;
    /// <summary>
    /// The gift being shown now; the layout, particle colours, reveal and payout all read it.
    /// </summary>
    private Gift myGift;
    /// <summary>
    /// Holds only the gifts not yet shown. It stays null when the modal was opened with a single
    /// gift, and CloseModal checks for that.
    /// </summary>
    private MultiGift myMultGift;
    /// <summary>
    /// Angle in degrees that Update keeps decreasing to spin the star.
    /// </summary>
    private float starRotation;
    public void Init(MultiGift _myMultiGift)
    {
        myMultGift = _myMultiGift;

        // Takes the first gift out of the queue, so myGifts keeps only the gifts still to come. An
        // empty list throws here.
        myGift = myMultGift.myGifts[0];
        myMultGift.myGifts.RemoveAt(0);

        Opening();
        Init();
    }
    public void Init(Gift _myGift)
    {
        myGift = _myGift;

        Opening();
        Init();
    }
    /// <summary>
    /// Runs once per modal, not once per gift: GiveNextGift skips it, so the background fade and
    /// title happen only on the first gift.
    /// </summary>
    void Opening()
    {
        gemImage = Resources.Load<GameObject>("Prefabs/gemImage");
        coinImage = Resources.Load<GameObject>("Prefabs/coinImage");

        // Sets the alpha to zero before the fade request, so the first frame already shows a clear
        // background.
        ChangeBackgroundAlpha(0);
        LD.ValueTo(ChangeBackgroundAlpha, iTween.Hash("time", 0.3f, "from", 0f, "to", 0.7f, "onupdate", "ChangeBackgroundAlpha"));
        title.text = LanguageManager.instance.Get("Daily Free Prize!");


        giftClosedTransform = giftClosed.transform;
        // Stays hidden until ShowSequence turns it on and pops it.
        modalContainer.SetActive(false);
    }
    /// <summary>
    /// Puts the modal back into its closed-gift state. It runs for every gift, including queued
    /// ones, so nothing from the previous reveal stays on screen.
    /// </summary>
    void Init()
    {
        //sets defaults
        bottomBit.SetActive(false);
        starTransform = star.transform;
        star.enabled = false; giftOpen.enabled = false; giftCover.enabled = false; giftImage.enabled = false; amountText.enabled = false;
        particleCircle.gameObject.SetActive(false); particleCircle2.gameObject.SetActive(false);

        GiveGift();
    }
    void GiveNextGift()
    {
        myGift = myMultGift.myGifts[0];
        myMultGift.myGifts.RemoveAt(0);
        Init();
        // Init does not turn the closed gift back on, and OpenGift hid it during the previous
        // reveal, so it is re-enabled here.
        giftClosed.enabled = true;
    }
    void GiveGift()
    {
        // Currency gifts show the formatted amount and a gem or coin sprite. Other gifts load the
        // grindable prefab, which OpenGift spawns later, and hide the continue button.
        if (myGift.giftType == GiftType.Currency)
        {
            currencyButtonInside.SetActive(true);
            grindableButtonInside.SetActive(false);
            amountText.text = LanguageManager.instance.FormatNumber(myGift.currencyAmount);

            // Any currency other than HC gets the SC sprite.
            if (myGift.currency == GameCurrency.HC) giftImage.sprite = HCsprite;
            else giftImage.sprite = SCsprite;
        }
        else
        {
            grindablePrefab = Resources.Load<GameObject>("Prefabs/Customise/Grindable UI");
            continueButtonObject.SetActive(false);
            currencyButtonInside.SetActive(false);
            grindableButtonInside.SetActive(true);
        }

        StartCoroutine(ShowSequence());
    }

    void ChangeBackgroundAlpha(float _alpha)
    {
        Color _bgColor = Color.black;
        _bgColor.a = _alpha;
        bg.color = _bgColor;
    }

    /// <summary>
    /// Sends 30 particles outward at evenly spaced angles. 360 / 30 gives 12 degrees apart, so
    /// particle 5 travels along 60 degrees. Each one starts 100 to 450 units out, moves 1500 units
    /// further in a straight line over 3.5 to 10 seconds, and turns two full turns.
    /// </summary>
    void MakeParticles()
    {
        int number = 30;
        float angleChunk = 360f;
        angleChunk /= (float)number;

        // Each particle is black or the accent colour. The accent is yellow, or the gem or coin
        // colour for currency gifts.
        Color color1 = ColorSystem.Instance.Get("black");
        Color color2 = ColorSystem.Instance.Get("uiYellow");
        if (myGift.giftType == GiftType.Currency)
        {
            if (myGift.currency == GameCurrency.HC)
            {
                color2 = ColorSystem.Instance.Get("gem");
            }
            if (myGift.currency == GameCurrency.SC)
            {
                color2 = ColorSystem.Instance.Get("coin");
            }
        }

        for (int i = 0; i < number; i++)
        {
            float startAngle = UnityEngine.Random.Range(0f, 360f);
            float angle = angleChunk * (float)i;

            float startDistance = UnityEngine.Random.Range(100f, 450f);
            float distanceChunk = 1500f;
            float time = UnityEngine.Random.Range(3.5f, 10f);

            Vector2 startPos = LD.GetPower(angle, startDistance);
            Vector2 endPos = LD.GetPower(angle, startDistance + distanceChunk);

            Transform myParticle = Instantiate(particlePrefab).transform;
            myParticle.SetParent(particleContainer);
            myParticle.localPosition = startPos;

            Vector3 initialRot = new Vector3(0, 0, startAngle);
            Vector3 finalRot = new Vector3(0, 0, startAngle + 720);

            myParticle.localEulerAngles = initialRot;

            if (LD.FlipACoin()) myParticle.GetComponent<SVGImage>().color = color1;
            else myParticle.GetComponent<SVGImage>().color = color2;

            iTween.MoveTo(myParticle.gameObject, iTween.Hash("time", time, "x", endPos.x, "y", endPos.y, "isLocal", true, "easetype", iTween.EaseType.linear));
            iTween.RotateTo(myParticle.gameObject, iTween.Hash("time", time, "rotation", finalRot));

            //Halve some
            if (LD.FlipACoin()) myParticle.localScale = Vector2.one * 0.5f;
        }

        particleCircle.gameObject.SetActive(true);
        particleCircle2.gameObject.SetActive(true);
        // The circle starts at three times its size and shrinks back to 1 over 0.2 seconds.
        ChangeCircleScale(3f);
        LD.ValueTo(ChangeCircleScale, iTween.Hash("time", 0.2f, "from", 3f, "to", 1f, "onupdate", "ChangeCircleScale", "easetype", iTween.EaseType.easeOutQuad));

        StartCoroutine(PulseCircle());
    }

    void ChangeCircleScale(float _scale)
    {
        particleCircle.localScale = Vector3.one * _scale;
    }

    /// <summary>
    /// Restarts the second circle's 1.4-to-1 shrink every 0.5 seconds. It only stops when this
    /// component is disabled or destroyed.
    /// </summary>
    IEnumerator PulseCircle()
    {
        while (true)
        {
            LD.ValueTo(ChangeCircle2Scale, iTween.Hash("time", 0.5f, "from", 1.4f, "to", 1f, "onupdate", "ChangeCircle2Scale", "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(0.5f);
        }
    }
    void ChangeCircle2Scale(float _scale)
    {
        particleCircle2.localScale = Vector3.one * _scale;
    }

    /// <summary>
    /// The reveal: the closed gift grows for 2 seconds while the creak plays, then bursts with a
    /// flash, particles and the prize, holds for 2 seconds, and then either closes or shows the
    /// bottom button.
    /// </summary>
    IEnumerator OpenGift()
    {
        AudioManager.instance.Play("balloonCreak");
        LD.ValueTo(ChangeGiftScale, iTween.Hash("time", 2, "from", 0.3f, "to", 1f, "onupdate", "ChangeGiftScale", "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(2f);
        AudioManager.instance.Stop("balloonCreak");
        AudioManager.instance.Play("boom");
        AudioManager.instance.Play("cheer");

        // The flash becomes visible at full alpha and then fades out through ChangeFlashAlpha.
        flash.enabled = true;
        LD.ValueTo(ChangeFlashAlpha, iTween.Hash("time", 0.2f, "from",1f, "to", 0f, "onupdate", "ChangeFlashAlpha"));
        //gift closed off, gift open on - anim
        giftClosed.enabled = false; giftOpen.enabled = true; giftCover.enabled = true;

        LD.ScalePop(giftOpen.gameObject);

        MakeParticles();
        //star on, pop
        star.enabled = true;

        if (myGift.giftType == GiftType.Currency)
        {
            //prize on
            giftImage.enabled = true;
            amountText.enabled = true;
            LD.ScalePop(giftImage.gameObject);
            LD.ScalePop(amountText.gameObject);
        }
        else //Spawn grindable here
        {
            // Builds the won grindable from its character data, places it at the centre of
            // grindableContainer at 1.5 times its size, and adds Wobble to it.
            GameObject grindable = Instantiate(grindablePrefab);
            CharacterData _data = Series.GetCharacterById(myGift.grindableID);
            GrindableUI _gUI = grindable.GetComponent<GrindableUI>();
            _gUI.Init(_data, true);
            grindable.transform.SetParent(grindableContainer);
            grindable.transform.localPosition = Vector3.zero;
            grindable.transform.localScale = Vector3.one * 1.5f;

            grindable.AddComponent<Wobble>();
            LD.ScalePop(grindable, 1.5f);
            //await pop
            yield return new WaitForSeconds(0.25f);
            _gUI.Speak();
        }
        LD.ScalePop(star.gameObject);

        yield return new WaitForSeconds(2f);

        //flash off
        flash.enabled = false;

        // A daily gift writes its grindableID into GameVars, reloads the scene and closes without
        // waiting for a button.
        if (myGift.isDaily) //Automatically close
        {
            GameVars.wonGrindableInRun = myGift.grindableID;
            GameManager.instance.ReloadScene();
            CloseModal();
        }
        else //Show ad button
        {
            AudioManager.instance.Play("pop01");
            bottomBit.SetActive(true);
            LD.ScalePop(bottomButton);
        }
    }

    /// <summary>
    /// Shows and pops the container, then runs OpenGift as a separate coroutine.
    /// </summary>
    IEnumerator ShowSequence()
    {
        modalContainer.SetActive(true);
        LD.ScalePop(modalContainer);

        StartCoroutine(OpenGift());

        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Flies up to 20 currency icons to the HUD icon and then credits the full amount. For example,
    /// 65 coins gives 20 icons and 20 single increments, then one increment of 45.
    /// </summary>
    IEnumerator WinCurrencySequence(GameCurrency _currency, int _amount)
    {
        yield return new WaitForSeconds(0.05f);
        int renderAmount = Mathf.Clamp(_amount, 0, 20);
        // The target is the HUD gem icon for HC and the coin icon for anything else.
        Vector2 currencyEndPos = _currency == GameCurrency.HC ? UIManager.instance.hcIconTransform.position : UIManager.instance.scIconTransform.position;

        AudioManager.instance.Play("hcPickup");

        for (int i = 0; i < renderAmount; i++)
        {
            float angle = UnityEngine.Random.Range(0f, 360f);
            // Each icon starts at screen centre plus a random offset in a random direction, up to
            // 35% of the screen width away.
            Vector2 startPos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f) + LD.GetPower(angle, UnityEngine.Random.Range(0, Screen.width * 0.35f));
            GameObject currencyInstance = Instantiate(_currency == GameCurrency.HC ? gemImage : coinImage);
            currencyInstance.transform.SetParent(this.transform);

            Vector2 startOffset = LD.GetPower(angle, UnityEngine.Random.Range(20, 50));

            currencyInstance.transform.position = startPos;

            float spawnTime = UnityEngine.Random.Range(0.075f, 0.15f);
            float delayTime = UnityEngine.Random.Range(0.1f, 0.3f);
            float flyTime = 0.5f;
            
            // The first move nudges the icon 20 to 50 units outward. After a random 0.1 to 0.3
            // second delay, the second move flies it to the HUD icon in 0.5 seconds.
            iTween.MoveTo(currencyInstance, iTween.Hash("time", spawnTime,  "x", startPos.x + startOffset.x, "y", startPos.y + startOffset.y, "easetype", iTween.EaseType.easeInOutQuad));
            iTween.MoveTo(currencyInstance, iTween.Hash("delay", delayTime, "time", flyTime,  "x", currencyEndPos.x, "y", currencyEndPos.y, "easetype", iTween.EaseType.easeInQuad));

            float startScale = UnityEngine.Random.Range(2f, 2.5f);
            // During the flight the icon grows to 2 to 2.5 times its size for the first half, then
            // shrinks back to 1.
            iTween.ScaleTo(currencyInstance, iTween.Hash("delay", delayTime, "time", flyTime * 0.5f, "scale", Vector3.one * startScale, "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(currencyInstance, iTween.Hash("delay", delayTime + flyTime * 0.5f, "time", flyTime * 0.5f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInQuad));

            // Each icon is destroyed once its nudge, delay and flight have finished.
            Destroy(currencyInstance, spawnTime + delayTime + flyTime);

            // Spawns one icon per frame.
            yield return new WaitForEndOfFrame();
        }

        // The counter goes up by 1 every 0.05 seconds, once per icon shown, so 20 icons take about
        // a second.
        for (int i = 0; i < renderAmount; i++)
        {
            InventoryManager.instance.IncrementCurrency(_currency, 1);
            yield return new WaitForSeconds(0.05f); 
        }

        if (renderAmount < _amount)
        {
            InventoryManager.instance.IncrementCurrency(_currency, _amount - renderAmount);
        }
    }

    public void ChangeGiftScale(float _scale)
    {
        giftClosedTransform.localScale = Vector3.one * _scale;
    }

    public void ChangeFlashAlpha(float _alpha)
    {
        Color _flashColor = Color.white;
        _flashColor.a = _alpha;
        flash.color = _flashColor;
    }

    /// <summary>
    /// Spins the star by 100 degrees per second, clockwise.
    /// </summary>
    private void Update()
    {
        starRotation -= 100 * Time.deltaTime;
        starTransform.localEulerAngles = new Vector3(0, 0, starRotation);
    }

    /// <summary>
    /// For currency, plays a rewarded video if one is ready and otherwise shows the no-ads notice.
    /// For a non-daily grindable, unlocks and selects it, logs the unlock and closes.
    /// </summary>
    public void ActionButton()
    {
        if(myGift.giftType == GiftType.Currency)
        {
            if (Yodo1U3dAdvert.VideoIsReady())
            {
                AdvertManager.instance.ShowRewardedVideo(AfterAd);
                bottomBit.SetActive(false);
            }
            else NoAds.instance.Show();
        }
        else //Grindable 
        {
            if(myGift.isDaily) StartCoroutine(OpenGift());
            else
            {
                InventoryManager.instance.UnlockGrindable(myGift.grindableID);
                InventoryManager.instance.SelectGrindable(myGift.grindableID);
                AnalyticsManager.instance.UnlockItem(myGift.grindableID, "Grindable", UnlockLocation.GIFT);
                CloseModalAfterDelay();
            }
            bottomBit.SetActive(false);
        }
    }

    /// <summary>
    /// A failed or skipped ad falls back to ContinueButton, which pays the base amount. A
    /// successful ad pays double, so 50 becomes 100. The payout runs on GiftManager.instance, so it
    /// keeps going after this modal destroys itself.
    /// </summary>
    void AfterAd(Yodo1AdvertState state)
    {
        if (state != Yodo1AdvertState.SUCCESSFUL)
        {
            ContinueButton();
        }
        else
        {
            AnalyticsManager.instance.LogAdvertComplete("Doubled daily gift " + myGift.currency.ToString());
            GiftManager.instance.StartCoroutine(WinCurrencySequence(myGift.currency, myGift.currencyAmount * 2));
            AudioManager.instance.Play("cash");
            if(!myGift.isDaily) CloseModalAfterDelay();
        }
    }

    /// <summary>
    /// Pays the base currency amount, if any, then closes after one second.
    /// </summary>
    public void ContinueButton()
    {
        if (myGift.giftType == GiftType.Currency)
        {
            GiftManager.instance.StartCoroutine(WinCurrencySequence(myGift.currency, myGift.currencyAmount));
            AudioManager.instance.Play("cash");
        }
        bottomBit.SetActive(false);
        CloseModalAfterDelay();
    }

    void CloseModalAfterDelay()
    {
        StartCoroutine(CloseAfterDelaySequence());
    }

    IEnumerator CloseAfterDelaySequence()
    {
        //Delay
        yield return new WaitForSeconds(1);
        CloseModal();
    }
    /// <summary>
    /// Moves on to the next queued gift while any remain; otherwise runs the closing sequence.
    /// </summary>
    void CloseModal()
    {
        if (myMultGift != null && myMultGift.myGifts.Count > 0)
        {
            GiveNextGift();
        }
        else
        {
            StartCoroutine(CloseSequence());
        }
    }

    /// <summary>
    /// Pops the container, waits 0.1 seconds, reports the gift to GiftManager, closes
    /// TouchGameScript if one exists, and destroys the modal.
    /// </summary>
    IEnumerator CloseSequence()
    {
        LD.ScalePop(modalContainer);
        yield return new WaitForSeconds(0.1f);
        GiftManager.instance.RecievedGift();

        if (TouchGameScript.instance != null)
        {
            TouchGameScript.instance.CloseGame();   
        }
        Destroy(this.gameObject);
    }
}
