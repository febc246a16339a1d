/*
 * Shows the icon of the saved bat. batNumber is 0-based while the sprite name is 1-based with two
 * digits, so a batNumber of 2 loads "batIcon03Sprite". If batNumber is beyond the configured bat
 * levels, the sprite set in the scene stays.
 */
using UnityEngine;

public class PlayerBat : MonoBehaviour
{
    public SpriteRenderer batSprite;
    // Use this for initialization
    void Start()
    {
        if (SaveData.instance.myData.batNumber < GameSettings.instance.batLevels.Count)
        {
            int level = SaveData.instance.myData.batNumber + 1;
            string batSpriteName = "batIcon" + level.ToString("00") + "Sprite";
            batSprite.sprite = SpriteManager.instance.GetSprite(batSpriteName);
        }
        
    }
}
