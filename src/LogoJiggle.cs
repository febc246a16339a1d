/*
 * Flips a logo through its sprites every 0.1 s until stopped. StartJiggle always ends any running
 * loop before starting a new one. spriteNum is kept between runs, so a restart continues from the
 * last frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogoJiggle : MonoBehaviour
{
    public List<Sprite> logoSprites;
    private int spriteNum;
    private SVGImage logoImage;

    private Coroutine jiggleRoutine;

    private bool doJiggle = true;

    void Start()
    {
        logoImage = GetComponent<SVGImage>();
    }

    public void StartJiggle() {
        EndJiggle();
        doJiggle = true;
        jiggleRoutine = StartCoroutine(Jiggle());
    }

    public void EndJiggle() {
        doJiggle = false;
        if(jiggleRoutine != null) {
            StopCoroutine(jiggleRoutine);
        }
    }

    IEnumerator Jiggle()
    {
        while (doJiggle)
        {
            spriteNum++;
            // The index is incremented before use, so from a fresh start the first sprite shown is
            // index 1. With 3 sprites the order goes 1, 2, 0, 1.
            if(spriteNum == logoSprites.Count) { spriteNum = 0; }

            logoImage.sprite = logoSprites[spriteNum];

            yield return new WaitForSeconds(0.1f);
        }
    }
}
