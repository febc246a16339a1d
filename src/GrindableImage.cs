/*
 * Shows a grindable's sprite and makes it blink by briefly swapping in the sprite named with
 * "_blink" after its ID. If randomID is set, the ID is replaced with a random character ID before
 * the sprites are looked up. The shadow is placed below the sprite by a quarter of its height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrindableImage : MonoBehaviour
{
    public string grindableID;
    public SpriteRenderer sr;
    public Transform shadowTransform;
    public bool randomID;

    Sprite mySprite;
    Sprite mySpriteBlink;

    void Start()
    {
        if (randomID)
        {
            grindableID = Series.GetRandomCharacterID();
        }

        mySprite = SpriteManager.instance.GetSprite(grindableID);
        mySpriteBlink = SpriteManager.instance.GetSprite(grindableID + "_blink");

        sr.sprite = mySprite;

        StartCoroutine(BlinkSequence());

        // The offset is a quarter of the sprite height: for sr.size.y = 2, the shadow sits at y =
        // -0.5.
        shadowTransform.localPosition = new Vector3(0, -sr.size.y * 0.25f, 0);
    }

    void SetToBlinkSprite(bool _cond)
    {
        sr.sprite = _cond ? mySpriteBlink : mySprite;
    }

    IEnumerator BlinkSequence()
    {
        float upTime;

        while (true)
        {
            // Each cycle waits 0.5 to 1.5 s with eyes open, then shows the blink sprite for 0.05
            // s.
            upTime = Random.Range(0.5f, 1.5f);

            yield return new WaitForSeconds(upTime);
            SetToBlinkSprite(true);
            yield return new WaitForSeconds(0.05f);
            SetToBlinkSprite(false);

            // The int Random.Range(0, 20) gives 0 to 19, so a quick second blink follows about one
            // cycle in twenty.
            if (Random.Range(0, 20) == 1)
            {
                yield return new WaitForSeconds(0.2f);
                SetToBlinkSprite(true);
                yield return new WaitForSeconds(0.05f);
                SetToBlinkSprite(false);
            }
        }
    }
}
