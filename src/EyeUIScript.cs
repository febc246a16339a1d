/*
 * The UI version of EyeScript (Prefabs/Customise/EyeUI), used by GrindableUI: a white back, a
 * pupil and a shut lid (eyeShut). The pupil moves inside the eye toward the looking angle
 * (degrees, 0 = right, counter-clockwise) by the looking distance (0 = centre, 1 = pupilRange
 * units of its parent), easing there unless told instant. Blink shuts it for blinkTime. NoBack
 * hides the white. Init readies an eye just made and opens it.
 */
using UnityEngine;

public class EyeUIScript : MonoBehaviour
{
    public SVGImage eyeBack;
    public SVGImage pupil;
    public GameObject eyeShut;
    public float pupilRange = 20f;
    public float blinkTime = 0.1f;
    public bool inited;

    Ease lookingAngle;
    Ease lookingDistance;
    RectTransform pupilRect;
    bool noBack;
    float blinkLeft;

    public void Init()
    {
        lookingAngle = new Ease(0, true);
        lookingDistance = new Ease(0);
        pupilRect = pupil.GetComponent<RectTransform>();
        blinkLeft = 0;
        inited = true;
        ShowEye();
    }

    public void Blink()
    {
        blinkLeft = blinkTime;
        ShowEye();
    }

    public void NoBack()
    {
        noBack = true;
        ShowEye();
    }

    public void SetLookingAngle(float _angle, bool instant)
    {
        lookingAngle.Actual = _angle;
        if (instant)
        {
            lookingAngle.Eased = _angle;
        }
    }

    public void SetLookingDistance(float _distance, bool instant)
    {
        lookingDistance.Actual = Mathf.Clamp(_distance, 0, 1);
        if (instant)
        {
            lookingDistance.Eased = lookingDistance.Actual;
        }
    }

    void Update()
    {
        if (!inited)
        {
            return;
        }

        if (blinkLeft > 0)
        {
            blinkLeft -= Time.deltaTime;
            if (blinkLeft <= 0)
            {
                ShowEye();
            }
        }

        float angle = lookingAngle.GetEased(0.2f) * Mathf.Deg2Rad;
        float distance = lookingDistance.GetEased(0.2f) * pupilRange;
        pupilRect.anchoredPosition = new Vector2(Mathf.Cos(angle) * distance, Mathf.Sin(angle) * distance);
    }

    void ShowEye()
    {
        bool closed = blinkLeft > 0;
        eyeShut.SetActive(closed);
        eyeBack.enabled = !closed && !noBack;
        pupil.enabled = !closed;
    }
}
