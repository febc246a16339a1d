/*
 * Animates a glint that sweeps vertically across a button, masked by the button's current sprite.
 * LDButton creates it and keeps its mask sprite in step with the up or down state. A coroutine
 * loop repeats the sweep with random pauses, and the loop is restarted whenever the object is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LDButtonGlint : MonoBehaviour
{
    public SVGImage maskImage;
    public Transform glintTransform;

    private RectTransform myRect;

    private float moveAmount = 400;

    private Coroutine glintRoutine;

    private void Start() {
        // OnEnable already runs before Start. StartAnimation stops any earlier routine, so this
        // second call still leaves one loop.
        StartAnimation();

        myRect = GetComponent<RectTransform>();
        // All four edge offsets are zeroed and the scale is reset after parenting, so the glint
        // matches the button.
        myRect.SetTop(0);
        myRect.SetRight(0);
        myRect.SetBottom(0);
        myRect.SetLeft(0);

        myRect.localScale = Vector2.one;
    }

    public void SetSprite(Sprite _sprite) {
        maskImage.sprite = _sprite;
    }

    private void OnEnable() {
        StartAnimation();
    }

    private void StartAnimation() {
        if(glintRoutine != null) {
            StopCoroutine(glintRoutine);
        }
        glintRoutine = StartCoroutine(Sequence());
    }

    /// <summary>
    /// _t of 0, 0.5 and 1 gives y of 400, 0 and -400, which is a top-to-bottom sweep.
    /// </summary>
    private void ChangeGlintPos(float _t) {
        float yPos = moveAmount + moveAmount * -2 * _t;
        glintTransform.localPosition = new Vector2(0, yPos);
    }

    IEnumerator Sequence() {
        while (true) {

            LD.ValueTo(ChangeGlintPos, iTween.Hash("time", 0.55f, "from", 0f, "to", 1f, "onupdate", "ChangeGlintPos"));

            // The 0.55 s sweep is followed by a random gap of 0.5 to 2.5 s.
            yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));
        }
    }
}
