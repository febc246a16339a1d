/*
 * Draws the run's progress bar: a fill and a moving distance label between a start distance
 * (fromTarget) and an end distance (toTarget), with icons for the high score, the next key and the
 * next bat. Init must run first: it reads save data and game settings, places markers and builds
 * the DistanceTarget list. RefreshStartingDistance sets fromTarget and the setFromDistance flag,
 * which lets FixedUpdate call SetDistance each step while the game is active. SetDistance maps the
 * distance to a 0–1 percent shared by the fill, the label and the target animations, and fires the
 * key and bat reached events once per Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DistanceBarScript : MonoBehaviour
{
    //Singleton
    public static DistanceBarScript instance;

    //References
    public RectTransform distanceBarRect, barContainer, barFill;
    public RectTransform currentDistanceContainer, keyIcon, batIcon;
    public Text currentDistance;
    public RectTransform highScoreContainer, highScore2Container;
    public Text highScoreText;
    public Text highScore2Text;
    public Text fromText;
    public Text toText;
    /// <summary>
    /// Distances shown at the left and right ends of the bar; every percent here is (distance -
    /// fromTarget) / (toTarget - fromTarget).
    /// </summary>
    public float fromTarget, toTarget = 250;
    private float highScore;
    private string currentDistanceString;
    public SVGImage endDot, batImage;
    /// <summary>
    /// Tracks the label's active state so SetDistance only calls SetActive when it changes.
    /// </summary>
    bool currentIsActive = true;

    float percent;
    bool filledBar;

    GameObject keyMarkerObject, batMarkerObject, startMarkerObject;

    /// <summary>
    /// Stays false until RefreshStartingDistance runs, so FixedUpdate does not drive the bar before
    /// fromTarget is set.
    /// </summary>
    bool setFromDistance;
    int keyPos, batPos;
    bool gotKey, gotBat, gotHighScore;
    bool gotAllBats;

    List<DistanceTarget> distanceTargets;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Returns the distance of the next key from the number of keys already held: within the
    /// keySequence table it reads an entry, and past it each further key adds afterKeySequence.
    /// </summary>
    public int GetKeyDistance()
    {
        int result = 0;
        int keyAmount = InventoryManager.instance.GetGrindStat(GrindStat.Key);
        int[] keys = GameSettings.instance.keySequence.ToArray();
        int afterKeySequence = GameSettings.instance.afterKeySequence;

        if (keyAmount < keys.Length)
        {
            // With keys {100, 250, 500} and 2 keys held, this reads keys[1] = 250.
            result = keys[keyAmount - 1];
        }
        else
        {
            // With the same table, afterKeySequence 300 and 5 keys held: 500 + 300 * (5 - 3) =
            // 1100.
            result = keys[keys.Length - 1] + (afterKeySequence * (keyAmount - keys.Length));
        }
        return result;
    }
    /// <summary>
    /// Returns the distance of the next bat level and updates gotAllBats as a side effect; reaching
    /// the last index of batLevels counts as having all bats, so the result is then 0. With 4
    /// levels and batNumber 3, gotAllBats is true and 0 is returned.
    /// </summary>
    public int GetBatDistance()
    {
        int result = 0;

        int batLevel = SaveData.instance.myData.batNumber;

        gotAllBats =
            batLevel >= GameSettings.instance.batLevels.Count - 1;

        if (!gotAllBats)
        {

            result = GameSettings.instance.batLevels[batLevel];

        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Resets the per-run flags, subscribes to the refresh and orientation events, works out the
    /// key, bat and end distances, spawns markers and rebuilds the target list; each call replaces
    /// the markers from the previous call.
    /// </summary>
    public void Init()
    {
        gotKey = false;
        gotBat = false;
        gotHighScore = false;
        int savedHighScore = SaveData.instance.myData.highScore;

        // Only schedules SetIconPositions after a 0.25 s wait, by which time toTarget below has
        // been computed.
        OrientationChanged();
        EventManager.StartListening("RefreshStartingDistance", RefreshStartingDistance);
        EventManager.StartListening("OrientationChanged", OrientationChanged);

        int nextKeyDistance = GetKeyDistance();

        // Raises playerLevel while the key distance lies below the starting distance, so the loop
        // ends only once GetKeyDistance reaches startAt.
        while (nextKeyDistance < SaveData.instance.myData.startAt)
        {
            SaveData.instance.myData.playerLevel++;
            nextKeyDistance = GetKeyDistance();
        }

        InventoryManager.instance.IncrementGrindStat(GrindStat.Key, 0);

        keyPos = nextKeyDistance;

        int batLevel = SaveData.instance.myData.batNumber;

        // Same all-bats rule as GetBatDistance; batPos 0 marks that no bat target is left.
        gotAllBats =
           batLevel >= GameSettings.instance.batLevels.Count - 1;

        if (!gotAllBats)
        {

            batPos = GameSettings.instance.batLevels[batLevel];

        }
        else
        {
            batPos = 0;
        }

        filledBar = false;
        // Sets fromTarget from startAt; the marker offsets and percentages below subtract it, so
        // it must come first.
        RefreshStartingDistance();

        // The end of the bar is based on the largest of the saved high score, the key distance and
        // the bat distance.
        List<int> extremes = new List<int>();
        extremes.Add(savedHighScore);
        extremes.Add(keyPos);
        extremes.Add(batPos);
        extremes.Sort();

        // Rounds that maximum to the nearest hundred and adds 100, e.g. 370 -> 3.7 -> 4 -> 400 ->
        // 500.
        toTarget = Mathf.RoundToInt(Mathf.Round(extremes[extremes.Count - 1] / 100f) * 100) + 100;

        toText.text = LanguageManager.instance.FormatNumber(toTarget);

        endDot.color = ColorSystem.Instance.Get("black");

        Destroy(keyMarkerObject);
        keyMarkerObject = Instantiate(Resources.Load<GameObject>("Prefabs/KeyCanvas"));
        // Markers receive distances relative to the start, e.g. a key at 300 with start 100 gives
        // 200.
        keyMarkerObject.GetComponent<KeyMarker>().Init(keyPos - (int)fromTarget);

        Destroy(batMarkerObject);
        // No bat marker when batPos is 0; the old one is still destroyed first.
        if (batPos > 0)
        {
            batMarkerObject = Instantiate(Resources.Load<GameObject>("Prefabs/BatCanvas"));
            batMarkerObject.GetComponent<BatMarker>().Init(batPos - (int)fromTarget);
        }

        Destroy(startMarkerObject);
        if (SaveData.instance.myData.startAt > 0)
        {
            startMarkerObject = Instantiate(Resources.Load<GameObject>("Prefabs/StartMarker"));
        }

        // Empties the fill and, with fromTarget zero or more, hides the distance label, since 0 is
        // not greater than fromTarget.
        SetDistance(0);
        SetIconPositions();

        // Test mode sweeps GameVars.distance across the whole bar through TestDistanceBar after a
        // 3 s delay.
        if (GameTests.instance.testDistanceBar)
            LD.ValueTo(TestDistanceBar, iTween.Hash("delay", 3, "time", 2.5f, "from", 0, "to", 1, "onupdate", "TestDistanceBar", "easetype", iTween.EaseType.easeInOutQuad));



        distanceTargets = new List<DistanceTarget>();

        // The high-score target exists only when the saved score lies beyond the start, and
        // removeOnGet false keeps its icon after it is passed.
        if (savedHighScore > fromTarget)
        {
            DistanceTarget highScoreTarget = new DistanceTarget();
            float p = Mathf.Clamp((savedHighScore - fromTarget) / (toTarget - fromTarget), 0, 1);
            highScoreTarget.percent = p;
            highScoreTarget.rect = highScore2Container;
            highScoreTarget.isAnimating = false;
            highScoreTarget.removeOnGet = false;
            distanceTargets.Add(highScoreTarget);
        }

        DistanceTarget targetOne = new DistanceTarget();
        // A key at 300 with start 100 and end 500 gives (300 - 100) / 400 = 0.5.
        float x = Mathf.Clamp((nextKeyDistance - fromTarget) / (toTarget - fromTarget), 0, 1);
        targetOne.percent = x;
        targetOne.rect = keyIcon;
        targetOne.isAnimating = false;
        distanceTargets.Add(targetOne);

        DistanceTarget targetTwo = new DistanceTarget();
        // When batPos is 0 or below the start this clamps to 0, so the first SetDistance call
        // already treats the bat target as passed.
        float y = Mathf.Clamp((batPos - fromTarget) / (toTarget - fromTarget), 0, 1);
        targetTwo.percent = y;
        targetTwo.rect = batIcon;
        targetTwo.isAnimating = false;
        distanceTargets.Add(targetTwo);

        // Resets icon scales, which FlashSequence may have shrunk to zero or the approach effect
        // enlarged in an earlier run.
        for (int i = 0; i < distanceTargets.Count; i++)
        {
            distanceTargets[i].rect.localScale = Vector3.one;
        }

    }
    /// <summary>
    /// Maps a 0–1 value onto the span between startAt and toTarget; with startAt 100, toTarget 500
    /// and _t 0.5 the distance is 300.
    /// </summary>
    void TestDistanceBar(float _t)
    {
        int start = SaveData.instance.myData.startAt;
        int diff = (int)toTarget - start;

        GameVars.distance = start + (diff * _t);
    }
    /// <summary>
    /// Also runs on the RefreshStartingDistance event; setting setFromDistance here is what lets
    /// FixedUpdate start calling SetDistance.
    /// </summary>
    public void RefreshStartingDistance()
    {
        fromTarget = SaveData.instance.myData.startAt;
        fromText.text = LanguageManager.instance.FormatNumber(fromTarget);
        toText.text = LanguageManager.instance.FormatNumber(toTarget);

        setFromDistance = true;

        int batLevel = SaveData.instance.myData.batNumber;
        // Updates batPos and the bat sprite only while a bat level is left; otherwise both keep
        // their previous values.
        if (batLevel < (GameSettings.instance.batLevels.Count - 1))
        {
            batPos = GameSettings.instance.batLevels[batLevel];
            // batNumber 0 gives the name batIcon01Sprite, since the level is shown one-based and
            // padded to two digits.
            String batSpriteName = "batIcon" + (SaveData.instance.myData.batNumber + 1).ToString("00") + "Sprite";

            batImage.sprite = SpriteManager.instance.GetSprite(batSpriteName);
        }
    }

    public void OrientationChanged()
    {
        StartCoroutine(ChangeAfterDelay());
    }

    /// <summary>
    /// Animates the distance label to double size when _cond is true and back to normal otherwise,
    /// starting from its current scale so an interrupted change continues from where it was.
    /// </summary>
    public void BigScale(bool _cond)
    {
        float currentScale = currentDistanceContainer.localScale.x;
        float target = _cond ? 2 : 1;
        LD.ValueTo(ChangeDistanceScale, iTween.Hash("time", 0.2f, "from", currentScale, "to", target, "onupdate", "ChangeDistanceScale", "easetype", iTween.EaseType.easeInOutQuad));
        // Swaps which high score label is shown only when a high score exists.
        if (SaveData.instance.myData.highScore > 0)
        {
            highScoreContainer.gameObject.SetActive(!_cond);
            highScore2Container.gameObject.SetActive(_cond);
        }
    }

    void ChangeDistanceScale(float _scale)
    {
        currentDistanceContainer.localScale = Vector2.one * _scale;
    }

    IEnumerator ChangeAfterDelay()
    {
        yield return new WaitForSeconds(0.25f);
        SetIconPositions();
    }

    /// <summary>
    /// Places the high score, key and bat icons along the bar; x is the bar's left edge plus its
    /// width times the percent, so a bar at x 0 with width 600 puts 0.25 at -300 + 150 = -150.
    /// </summary>
    void SetIconPositions()
    {
        highScore = (float)SaveData.instance.myData.highScore;
        highScoreText.text = LanguageManager.instance.MetreSuffix((int)(highScore));
        highScore2Text.text = highScoreText.text;


        float highPercent = Mathf.Clamp((highScore - fromTarget) / (toTarget - fromTarget), 0, 1);

        // A high score at or below the start clamps to 0 and hides the label.
        if (highPercent == 0)
        {
            highScoreContainer.gameObject.SetActive(false);
        }
        else
        {
            highScoreContainer.gameObject.SetActive(true);

            Vector2 highScorePos = highScoreContainer.anchoredPosition;
            highScorePos.x = barContainer.anchoredPosition.x - barContainer.rect.size.x * 0.5f + (barContainer.rect.size.x * highPercent);
            highScoreContainer.anchoredPosition = highScorePos;

            highScore2Container.anchoredPosition = new Vector2(highScoreContainer.anchoredPosition.x, highScore2Container.anchoredPosition.y);
        }

        // Unlike the high score, this percent is not clamped, so a key before the start or past
        // the end sits outside the bar.
        float keyPercent = ((float)keyPos - fromTarget) / (toTarget - fromTarget);

        Vector2 keyIconPos = keyIcon.anchoredPosition;
        keyIconPos.x = barContainer.anchoredPosition.x - barContainer.rect.size.x * 0.5f + (barContainer.rect.size.x * keyPercent);
        keyIcon.anchoredPosition = keyIconPos;

        // gotAllBats was set by Init or GetBatDistance.
        if (gotAllBats)
        {
            batIcon.gameObject.SetActive(false);
        }
        else
        {
            float batPercent = ((float)batPos - fromTarget) / (toTarget - fromTarget);


            Vector2 batIconPos = batIcon.anchoredPosition;
            batIconPos.x = barContainer.anchoredPosition.x - barContainer.rect.size.x * 0.5f + (barContainer.rect.size.x * batPercent);
            batIcon.anchoredPosition = batIconPos;
        }
    }

    /// <summary>
    /// Redraws the bar for a distance and fires the reached events; gotKey, gotBat and filledBar
    /// make each of those happen at most once until Init resets them.
    /// </summary>
    void SetDistance(float _distance)
    {
        if (_distance > fromTarget)
        {
            if (!currentIsActive)
            {
                currentDistanceContainer.gameObject.SetActive(true);
                currentIsActive = true;
            }
        }
        else
        {
            if (currentIsActive)
            {
                currentDistanceContainer.gameObject.SetActive(false);
                currentIsActive = false;
            }
        }
        string thisDistanceString = LanguageManager.instance.MetreSuffix((int)(_distance));
        // Compares the formatted text so the Text component is only written when the shown metres
        // change.
        if (thisDistanceString != currentDistanceString)
        {
            currentDistance.text = thisDistanceString;
            currentDistanceString = thisDistanceString;
        }

        float differenceFromTarget = _distance - fromTarget;

        float targetDifference = toTarget - fromTarget;


        // Distance 300 with start 100 and end 500 gives 200 / 400 = 0.5; the clamp keeps the fill
        // and label inside the bar.
        float percentToReal = differenceFromTarget / targetDifference;

        percent = Mathf.Clamp(percentToReal, 0, 1);

        // The fill is trimmed from the right by the unfilled width, so at 0.5 half the bar is
        // inset.
        barFill.SetRight(barContainer.rect.size.x * (1 - percent));

        Vector2 cPos = currentDistanceContainer.anchoredPosition;
        cPos.x = barContainer.anchoredPosition.x - barContainer.rect.size.x * 0.5f + (barContainer.rect.size.x * percent);
        currentDistanceContainer.anchoredPosition = cPos;

        //Check if target reached
        if (!gotKey && _distance >= keyPos)
        {
            // Reaching the key raises two events, counts the key in save data and inventory, and
            // marks the run as having a key.
            gotKey = true;
            EventManager.TriggerEvent("KeyReached");
            AudioManager.instance.Play("fillBar");
            SaveData.instance.myData.keyCount++;

            EventManager.TriggerEvent("GetKey");
            InventoryManager.instance.IncrementGrindStat(GrindStat.Key, 1);
            GameVars.gotKeyInRun = true;
        }

        if (!gotAllBats)
        {
            // Skipped once all bats are owned, because batPos is then 0 and every distance would
            // count as reached.
            if (!gotBat && _distance >= batPos)
            {
                gotBat = true;
                EventManager.TriggerEvent("BatReached");
                AudioManager.instance.Play("fillBar");
            }
        }

        // Exact equality works because the clamp yields exactly 1 at or past toTarget; the end dot
        // turns yellow once.
        if (!filledBar && percent == 1)
        {
            filledBar = true;
            endDot.color = ColorSystem.Instance.Get("uiYellow");
        }

        if (distanceTargets != null)
        {
            // Targets within 5% of the bar ahead of the current percent grow towards double size
            // as the distance closes in.
            float activateStart = 0.05f;
            float maxScaleOnGet = 1;

            for (int i = 0; i < distanceTargets.Count; i++)
            {
                float difference = distanceTargets[i].percent - percent;

                if (difference > 0 && difference < activateStart)
                {
                    // A target 0.02 ahead gives ti = 1 - 0.4 = 0.6 and a scale of 1.6.
                    float ti = 1 - (difference / activateStart);
                    distanceTargets[i].rect.localScale = Vector2.one * (1 + (maxScaleOnGet * ti));

                }
                else if (difference <= 0 && distanceTargets[i].isAnimating == false)
                {
                    // isAnimating makes the flash start only once per target.
                    distanceTargets[i].isAnimating = true;
                    StartCoroutine(FlashSequence(distanceTargets[i].rect.gameObject, distanceTargets[i].removeOnGet));
                }
            }


        }
    }

    /// <summary>
    /// Targets with removeOnGet shrink to nothing while a star spawns at their position, turns 90
    /// degrees, pops up and back down over about 0.1 s, and is destroyed; other targets just return
    /// to scale 1 after the approach growth.
    /// </summary>
    IEnumerator FlashSequence(GameObject _obj, bool removeOnGet)
    {
        if (removeOnGet)
        {
            iTween.ScaleTo(_obj, iTween.Hash("time", 0.25f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeInOutQuad));
            yield return new WaitForSeconds(0.05f);

            GameObject star = Instantiate(Resources.Load<GameObject>("Prefabs/scalePopStar"));

            star.transform.localScale = Vector2.zero;
            star.transform.SetParent(_obj.transform.parent);
            star.transform.position = _obj.transform.position;
            float angle = UnityEngine.Random.Range(0f, 360f);
            star.transform.localEulerAngles = new Vector3(0f, 0f, angle);
            iTween.RotateTo(star, iTween.Hash("time", 0.1f, "rotation", new Vector3(0f, 0f, angle + 90)));
            iTween.ScaleTo(star, iTween.Hash("time", 0.05f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuad));

            yield return new WaitForSeconds(0.05f);

            iTween.ScaleTo(star, iTween.Hash("time", 0.05f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeInQuad));

            yield return new WaitForSeconds(0.05f);

            Destroy(star);
        }
        else
        {
            iTween.ScaleTo(_obj, iTween.Hash("time", 0.125f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInOutQuad));
        }

        yield return new WaitForSeconds(0.1f);
    }


    /// <summary>
    /// The bar follows GameVars.distance at the fixed step rate, and only after setFromDistance is
    /// set and while the game is active.
    /// </summary>
    void FixedUpdate()
    {

        if (setFromDistance)
        {
            if (GameVars.gameActive)
            {
                SetDistance(GameVars.distance);
            }
        }
    }

    /// <summary>
    /// Removes the two handlers that Init registers.
    /// </summary>
    void OnDestroy()
    {

        EventManager.StopListening("RefreshStartingDistance", RefreshStartingDistance);
        EventManager.StopListening("OrientationChanged", OrientationChanged);
    }
}
