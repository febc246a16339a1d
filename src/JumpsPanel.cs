/*
 * Shows one spring icon per available jump, swaps an icon to the used sprite each time
 * "UpdateJumps" fires, and keeps pulsing the unused icons. Start must run before Init, because
 * Init adds to the list that Start creates. Hide stops the pulse and destroys the icons, and Init
 * can then rebuild them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JumpsPanel : MonoBehaviour
{
    public static JumpsPanel instance;
    
    public Sprite springSprite;
    public Sprite usedSpringSprite;

    private Transform _transform;
    private List<SVGImage> springs;
    private int jumpNumber;
    private Coroutine animateJumps;

    private void Start()
    {
        instance = this;

        springs = new List<SVGImage>();

        _transform = transform;

        EventManager.StartListening("UpdateJumps", Jump);
    }

    public void Init()
    {
        // The icon count comes from GameVars.jumpCount as it is at the time Init runs.
        for (int i = 0; i < GameVars.jumpCount; i++)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(_transform);
            go.transform.localScale = Vector3.one * 0.75f;

            SVGImage newSVGImage = go.AddComponent<SVGImage>();
            newSVGImage.preserveAspect = true;
            newSVGImage.raycastTarget = false;
            newSVGImage.sprite = springSprite;
            springs.Add(newSVGImage);
        }

        // The used count resets only here, not in Hide.
        jumpNumber = 0;

        animateJumps = StartCoroutine(AnimateJumpsSequence());
    }

    IEnumerator AnimateJumpsSequence()
    {
        while (true)
        {
            for (int i = 0; i < springs.Count; i++)
            {
                // Spring i is still unused while jumpNumber <= i. After 2 jumps, for example,
                // springs 2 onward pop every 0.25 s.
                if (jumpNumber <= i)
                {
                    LD.ScalePop(springs[i].gameObject);
                }
            }

            yield return new WaitForSeconds(0.25f);
        }
    }

    private void Jump()
    {
        // Jumps beyond the icon count still increase the counter but change no icon.
        if (jumpNumber < springs.Count)
        {
            springs[jumpNumber].sprite = usedSpringSprite;
        }

        jumpNumber++;
    }

    public void Hide()
    {
        if (animateJumps != null)
        {
            StopCoroutine(animateJumps);
        }

        for (int i = 0; i < springs.Count; i++)
        {
            Destroy(springs[i].gameObject);
        }

        springs.Clear();
    }

    private void OnDestroy()
    {
        EventManager.StopListening("UpdateJumps", Jump);
    }
}
