/*
 * Recolours this object's sprite to the colour named colorName in the background's schemes. It
 * listens to "DoColorLerper" from the moment it is added, after FloorObjectManager, so the flags
 * FloorObjectManager sets for the new scene are in place when it runs. It blends over a second
 * from the sprite's present colour to the next scheme's colour; fadeIn takes the alpha to 1 and
 * fadeOut to 0. With instant set, DoColorLerper snaps to the end colour at once.
 */
using System.Collections;
using UnityEngine;

public class ColorLerper : MonoBehaviour
{
    public string colorName;
    public bool instant;
    public bool fadeIn;
    public bool fadeOut;

    SpriteRenderer spriteRenderer;
    Color fromColor;
    Color toColor;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        EventManager.StartListening("DoColorLerper", DoColorLerper);
    }

    public void DoColorLerper()
    {
        fromColor = spriteRenderer.color;
        toColor = ColorSystem.Instance.Get(BackgroundGradient.instance.nextScheme, colorName);

        toColor.a = fromColor.a;
        if (fadeIn)
        {
            toColor.a = 1;
        }
        else if (fadeOut)
        {
            toColor.a = 0;
        }

        if (instant)
        {
            spriteRenderer.color = toColor;
        }
        else
        {
            LD.ValueTo(ChangeColor, iTween.Hash("time", 1f, "from", 0f, "to", 1f, "onupdate", "ChangeColor"));
        }
    }

    void ChangeColor(float t)
    {
        spriteRenderer.color = Color.Lerp(fromColor, toColor, t);
    }

    void OnDestroy()
    {
        EventManager.StopListening("DoColorLerper", DoColorLerper);
    }
}
