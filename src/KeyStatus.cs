/*
 * Shows collected keys as icons. It enables the first keyCount images from save data and pops the
 * newest one whenever "UpdateKeyUI" fires or PopKey is called. AllKeys runs a longer pop-and-sound
 * loop over the first three icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class KeyStatus : MonoBehaviour
{
    public List<SVGImage> keyImages;

    private void Start()
    {
        EventManager.StartListening("UpdateKeyUI", UpdateKeyUI);

        UpdateKeyUI();
    }

    private void UpdateKeyUI()
    {
        int numKeysToShow = SaveData.instance.myData.keyCount;

        for (int i = 0; i < keyImages.Count; i++)
        {
            // With keyCount 2 and three images, images 0 and 1 are shown and image 2 is hidden.
            keyImages[i].enabled = i + 1 <= numKeysToShow;
        }

        if (numKeysToShow > 0)
        {
            // Pops the newest key at index keyCount-1, so keyCount must not exceed the number of
            // images.
            StartCoroutine(UnlockKeySequence(numKeysToShow - 1));
        }
    }

    public void PopKey()
    {
        UpdateKeyUI();
    }

    IEnumerator UnlockKeySequence(int _keyNum)
    {
        Transform keyTransform = keyImages[_keyNum].transform;

        // Scales the icon up to 1.5 over 0.125 s, then after 0.25 s scales it back to 1.
        iTween.ScaleTo(keyTransform.gameObject, iTween.Hash("time", 0.125f, "scale", Vector3.one * 1.5f, "easetype", iTween.EaseType.easeOutQuad));

        yield return new WaitForSeconds(0.25f);

        iTween.ScaleTo(keyTransform.gameObject, iTween.Hash("time", 0.125f, "scale", Vector3.one, "easetype", iTween.EaseType.easeInOutQuad));
    }

    public void AllKeys()
    {
        StartCoroutine(AllKeysSequence());
    }

    IEnumerator AllKeysSequence()
    {
        // Runs 5 rounds over keys 1 to 3, 0.1 s apart, taking about 1.5 s in total; at least three
        // images are needed.
        for (int j = 0; j < 5; j++)
        {
            for (int i = 0; i < 3; i++)
            {
                AudioManager.instance.Play("key" + (i + 1));
                LD.ScalePop(keyImages[i].gameObject);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    private void OnDestroy()
    {
        EventManager.StopListening("UpdateKeyUI", UpdateKeyUI);
    }
}
