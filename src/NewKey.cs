/*
 * Plays the key-collected animation: the panel pops in, then the key and a spinning star appear.
 * After one second the star hides while the key flies to its slot in the UI key bar, shrinking to
 * half size. The UI key then pops in and a sound plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewKey : MonoBehaviour
{
    public SVGImage keySprite;
    public SVGImage starSprite;
    Transform starTransform;
    Transform keyTransform;

    float starRotation;

    void Start()
    {
        keyTransform = keySprite.transform;
        starTransform = starSprite.transform;
        LD.ScalePop(gameObject);
        keySprite.enabled = false;
        starSprite.enabled = false;
        StartCoroutine(AppearSequence());
    }

    IEnumerator AppearSequence()
    {
        keySprite.enabled = true;
        starSprite.enabled = true;
        LD.ScalePop(keySprite.gameObject);
        LD.ScalePop(starSprite.gameObject);

        yield return new WaitForSeconds(1);


        starSprite.enabled = false;

        // With a multiplier of 2, the flight takes one second.
        float duration = 0.5F * GameVars.endSequenceTimeMultiplier;

        // The slot index is keyCount - 1, so the key must already be counted: with 3 keys it flies
        // to slot 2.
        Vector2 keyPos = UIManager.instance.keyStatus.keyImages[SaveData.instance.myData.keyCount-1].transform.position;

        iTween.MoveTo(keyTransform.gameObject, iTween.Hash("time", duration, "x", keyPos.x, "y",keyPos.y, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.ScaleTo(keyTransform.gameObject, iTween.Hash("time", duration, "scale", Vector3.one * 0.5F, "easetype", iTween.EaseType.easeInOutQuad));


        yield return new WaitForSeconds(duration);

        keySprite.enabled = false;

        // ADD KEY TO UI
        UIManager.instance.keyStatus.PopKey();

        AudioManager.instance.Play("gotKey");
    }

    void FixedUpdate()
    {
        starRotation+=10F;
        starTransform.localEulerAngles = new Vector3(0F,0F,starRotation);
    }
}
