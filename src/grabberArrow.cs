/*
 * Runs a strip of 8 arrows, 160 units apart going down, each with a random style from 0 to 3. A
 * style s uses sprite 2s when unlit and 2s+1 when lit, so arrowSprites needs at least 8 entries.
 * Two lit pulses start at arrows 0 and 4 and each move one arrow down per cycle, wrapping back to
 * 0 after arrow 7. For example, arrow 3 with style 2 switches between sprite 4 and sprite 5.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class grabberArrow : MonoBehaviour
{
    public List<Sprite> arrowSprites;

    int arrowCount = 8;
    Transform _transform;
    List<SVGImage> arrowImages;
    List<int> arrowNumbers, pulseNumbers;
    float pulseTime;

    void Start()
    {
        _transform = transform;
        // Comes to about 0.343 seconds. Each cycle waits twice that, about 0.686 seconds, in real
        // time, so the time scale does not slow it.
        pulseTime = 0.6f / 1.75f;
        arrowImages = new List<SVGImage>();
        arrowNumbers = new List<int>();
        pulseNumbers = new List<int>();

        pulseNumbers.Add(0);
        pulseNumbers.Add(4);

        for (int i = 0; i < arrowCount; i++)
        {
            GameObject newObj = new GameObject("Arrow " + i, typeof(RectTransform));
            newObj.transform.SetParent(_transform);
            newObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * -160);
            SVGImage img = newObj.AddComponent<SVGImage>();
            img.preserveAspect = true;
            img.raycastTarget = false;
            arrowImages.Add(img);
            arrowNumbers.Add(UnityEngine.Random.Range(0,4));
        }

        InitImages();

        StartCoroutine(PulseArrows());
    }

    IEnumerator PulseArrows()
    {
        yield return new WaitForSecondsRealtime(pulseTime);

        while(true)
        {
            for (int i = 0; i < pulseNumbers.Count; i++)
            {
                //Not light - previous
                ActivateArrow(pulseNumbers[i], false);
                pulseNumbers[i]++;
                if (pulseNumbers[i] >= arrowCount) pulseNumbers[i] = 0;
                //Light - current
                ActivateArrow(pulseNumbers[i], true);
            }

            yield return new WaitForSecondsRealtime(pulseTime * 2);
        }
    }

    void ActivateArrow(int num, bool _cond)
    {
        int onNum = arrowNumbers[num] * 2;

        int spriteIndexToUse = onNum + (_cond ? 1 : 0);
        arrowImages[num].sprite = arrowSprites[spriteIndexToUse];

        if (_cond) LD.ScalePop(arrowImages[num].gameObject);
    }

    void InitImages()
    {
        for (int i = 0; i < arrowImages.Count; i++)
        {
            int onNum = arrowNumbers[i] * 2;
            arrowImages[i].sprite = arrowSprites[onNum];
        }
    }
}
