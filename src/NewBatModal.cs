/*
 * Shows the unlock of a new bat based on the saved high score. Start picks the bat level and sets
 * its sprite, name and starting-distance text. It also saves the new bat, power level and start
 * distance, logs the unlock and announces the new start distance. Sequence reveals the hidden
 * images and text after 0.1 seconds. Closing the modal announces the bat change and reloads the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewBatModal : MonoBehaviour
{
    public SVGImage starImage;
    public SVGImage batImage;
    public Text distanceText;
    public Text batNameText;

    void Start()
    {
        starImage.enabled = false;
        batImage.enabled = false;

        List<int> distances = GameManager.instance.batLevels;
        var previousBat = SaveData.instance.myData.batNumber;
        var highScore = SaveData.instance.myData.highScore;

        var batLevel = 0;

        // The level is one past the last threshold reached: with thresholds 100, 300 and 600 and a
        // high score of 350, the level is 2.
        for (var i = 0; i < distances.Count; i++)
        {
            if (highScore >= distances[i])
            {
                batLevel = i + 1;
            }
        }

        // Two-digit padding gives sprite names such as 02Sprite.
        string imgName = batLevel.ToString("00") + "Sprite";

        batImage.sprite = SpriteManager.instance.GetSprite(imgName);

        SaveData.instance.myData.batNumber = batLevel;

        StartCoroutine(Sequence());
        AudioManager.instance.Play("pop01");
        // This indexes with batLevel - 1, so the high score must reach at least the first
        // threshold.
        string text = string.Format(LanguageManager.instance.Get("Start at distance"), LanguageManager.instance.MetreSuffix(distances[batLevel - 1]));
        distanceText.text = text;

        distanceText.enabled = false;
        batNameText.enabled = false;

        SaveData.instance.myData.powerLevelAtBatChange = InventoryManager.instance.GetGrindStat(GrindStat.Power);
        SaveData.instance.myData.startAt = GameSettings.instance.batLevels[batLevel - 1];


        SaveData.instance.Save();



        batNameText.text = LanguageManager.instance.Get(GameSettings.instance.batNames[batLevel]);

        AnalyticsManager.instance.UnlockItem(GameSettings.instance.batNames[batLevel], "Bat", UnlockLocation.INRUN);



        EventManager.TriggerEvent("RefreshStartingDistance");

        GameVars.shotsWithCurrentBat = 0;

    }

    System.Collections.IEnumerator Sequence()
    {
        yield return new WaitForSeconds(0.1F);
        starImage.enabled = true;
        batImage.enabled = true;
        distanceText.enabled = true;
        batNameText.enabled = true;

        LD.ScalePop(starImage.gameObject);
        LD.ScalePop(batImage.gameObject);
        AudioManager.instance.Play("highscore");
    }

    public void CloseModal()
    {
        EventManager.TriggerEvent("UpdateBat");
        GameManager.instance.ReloadScene();

        Destroy(gameObject);
    }
}
