/*
 * A world-space eye (Prefabs/Eye): a white back, a pupil and a shut lid (eyeShut). The pupil moves
 * inside the eye toward the looking angle (degrees, 0 = right, counter-clockwise) by the looking
 * distance (0 = centre, 1 = pupilRange from it), easing there unless told instant. Blink shuts
 * the eye for blinkTime; ShutEye keeps it shut until ShutEye(false). NoBack hides the white for
 * faces drawn with pupils only. inited is set once the eye has started, so an eye that never
 * became active (the hidden one of a one-eyed face) reads false.
 */
using UnityEngine;

public class EyeScript : MonoBehaviour
{
    public SpriteRenderer eyeBack;
    public SpriteRenderer pupil;
    public GameObject eyeShut;
    public float pupilRange = 0.25f;
    public float blinkTime = 0.1f;
    public bool inited;

    Ease lookingAngle;
    Ease lookingDistance;
    Transform pupilTransform;
    bool noBack;
    bool shut;
    float blinkLeft;

    void Awake()
    {
        lookingAngle = new Ease(0, true);
        lookingDistance = new Ease(0);
        pupilTransform = pupil.transform;
    }

    void Start()
    {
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

    public void ShutEye(bool _cond)
    {
        shut = _cond;
        ShowEye();
    }

    public void SetLookingAngle(float _angle, bool instant = false)
    {
        lookingAngle.Actual = _angle;
        if (instant)
        {
            lookingAngle.Eased = _angle;
        }
    }

    public void SetLookingDistance(float _distance, bool instant = false)
    {
        lookingDistance.Actual = Mathf.Clamp(_distance, 0, 1);
        if (instant)
        {
            lookingDistance.Eased = lookingDistance.Actual;
        }
    }

    void Update()
    {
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
        pupilTransform.localPosition = new Vector3(Mathf.Cos(angle) * distance, Mathf.Sin(angle) * distance, pupilTransform.localPosition.z);
    }

    void ShowEye()
    {
        bool closed = shut || blinkLeft > 0;
        eyeShut.SetActive(closed);
        eyeBack.enabled = !closed && !noBack;
        pupil.enabled = !closed;
    }
}
