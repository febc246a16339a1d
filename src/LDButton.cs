/*
 * Draws a pressable UI button from an up and a down SVG image, with an optional glint overlay.
 * Start records the original colour of every Text and SVGImage under insideRect. SetEnabled later
 * fades those children or restores those recorded colours. Pointer events swap between the up and
 * down images, play a click sound unless muted, and forward PointerDown or PointerUp messages to
 * other scripts on the same object. Sprites are picked by name from spriteList, based on the
 * current colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LDButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public ButtonColor myColor;
    public ButtonColor disabledColor = ButtonColor.Disabled;

    public SVGImage upImage;
    public SVGImage downImage;

    public RectTransform insideRect;

    public bool mute;
    public bool smallButton;

    public bool hasGlint;

    public List<Sprite> spriteList;

    /// <summary>
    /// Alpha applied to the images and inner children while the button is disabled.
    /// </summary>
    private float disabledAlpha = 0.25f;
    private bool buttonEnabled = true;
    private bool pressable = true;

    /// <summary>
    /// Original colours captured in Start, so that enabling restores each child's own colour
    /// instead of plain white.
    /// </summary>
    private Dictionary<Text, Color> insideText;
    private Dictionary<SVGImage, Color> insideImages;

    private bool _hasGlint;

    private GameObject glintObject;
    private LDButtonGlint glint;

    private void Start() {

        insideText = new Dictionary<Text, Color>();

        foreach (Text text in insideRect.GetComponentsInChildren<Text>()) {
            insideText.Add(text, text.color);
        }

        insideImages = new Dictionary<SVGImage, Color>();

        foreach (SVGImage images in insideRect.GetComponentsInChildren<SVGImage>()) {
            insideImages.Add(images, images.color);
        }

        // Runs after the dictionaries are built, so the glint picks up the up sprite that the
        // inspector assigned.
        GiveGlint(hasGlint);
    }

    /// <summary>
    /// When the glint is turned on, any existing glint object is destroyed before a new one is
    /// loaded and parented. Calling it repeatedly therefore leaves a single glint. The glint mask
    /// starts with the up sprite.
    /// </summary>
    public void GiveGlint(bool _cond) {
        _hasGlint = _cond;

        if (_cond) {

            Destroy(glintObject);

            glintObject = Instantiate(Resources.Load<GameObject>("Prefabs/Button Glint"));
            glintObject.transform.SetParent(transform);
            glintObject.transform.localPosition = Vector2.zero;
            glint = glintObject.GetComponent<LDButtonGlint>();
            glint.SetSprite(upImage.sprite);
        }
        else {
            Destroy(glintObject);
            glint = null;
        }
    }

    public void OnPointerDown(PointerEventData data) {
        if (!pressable) { return; }

        // Random.Range on ints excludes the maximum, so the clip name is either "switchDown01" or
        // "switchDown02".
        if (!mute) {
            AudioManager.instance.Play("switchDown0" + Random.Range(1, 3));
        }

        ShowDown();

        // DontRequireReceiver lets buttons with no listening component work without an error.
        gameObject.SendMessage("PointerDown", SendMessageOptions.DontRequireReceiver);
    }

    public void OnPointerUp(PointerEventData data) {
        if (!pressable) { return; }

        if (!mute) {
            AudioManager.instance.Play("switchUp0" + Random.Range(1, 3));
        }

        ShowUp();

        gameObject.SendMessage("PointerUp", SendMessageOptions.DontRequireReceiver);
    }

    public bool IsPressable()
    {
        return pressable;
    }

    public void SetPressable(bool _cond)
    {
        pressable = _cond;
    }

    /// <summary>
    /// Both pressability and the visual state follow _cond. It iterates insideText and
    /// insideImages, so it needs Start to have run first.
    /// </summary>
    public void SetEnabled(bool _cond)
    {
        SetPressable(_cond);

        buttonEnabled = _cond;

        Color color = new Color(1, 1, 1, _cond ? 1 : disabledAlpha);
        if (buttonEnabled)
        {
            upImage.color = color;
            downImage.color = color;
        }
        else
        {
            upImage.color = color;
            downImage.color = color;
        }

        foreach(KeyValuePair<Text, Color> kvp in insideText)
        {
            Color textColor = kvp.Value;
            Text text = kvp.Key;
            // Only the alpha is reduced, so each child keeps its recorded hue while disabled.
            if (!_cond)
            {
                textColor.a = disabledAlpha;
            }

            text.color = textColor;
        }

        foreach (KeyValuePair<SVGImage, Color> kvp in insideImages)
        {
            Color imageColor = kvp.Value;
            SVGImage image = kvp.Key;
            if (!_cond)
            {
                imageColor.a = disabledAlpha;
            }

            image.color = imageColor;
        }

        // The sprites are reselected because buttonEnabled decides between myColor and
        // disabledColor.
        SetSprites();
    }

    public bool IsEnabled()
    {
        return buttonEnabled;
    }

    public void ShowUp() {
        upImage.enabled = true;
        downImage.enabled = false;

        insideRect.anchoredPosition = Vector2.zero;

        if(glint != null) {
            glint.SetSprite(upImage.sprite);
        }
    }

    public void ShowDown() {
        upImage.enabled = false;
        downImage.enabled = true;

        // The inner content shifts down 10 units on small buttons and 20 on others, to sit on the
        // pressed face.
        insideRect.anchoredPosition = new Vector2(0, smallButton ? -10 : -20);

        if (glint != null) {
            glint.SetSprite(downImage.sprite);
        }
    }

    /// <summary>
    /// Builds the wanted names from the colour enum's name. For example, a disabled button looks
    /// for "buttonDisabledUpSprite" and "buttonDisabledDownSprite". If nothing matches, the current
    /// sprite is left as it is. If several sprites share a name, the last one in the list wins.
    /// </summary>
    private void SetSprites()
    {
        ButtonColor color = buttonEnabled ? myColor : disabledColor;
        string upText = "button" + color.ToString() + "UpSprite";
        string downText = "button" + color.ToString() + "DownSprite";

        for(int i = 0; i < spriteList.Count; i++)
        {
            if(spriteList[i].name == upText)
            {
                upImage.sprite = spriteList[i];
            }

            if (spriteList[i].name == downText)
            {
                downImage.sprite = spriteList[i];
            }
        }
    }

    public void Init()
    {
        SetSprites();
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change, so sprite changes show without
    /// entering play mode.
    /// </summary>
    private void OnValidate()
    {
        Init();
    }
}
