/*
 * Flies a star outward from its spawn point while it shrinks to nothing and makes one full turn,
 * then destroys it. The random duration is used for both the animation and the delayed Destroy, so
 * the star is removed when the motion ends.
 */
using UnityEngine;

public class MiniGameStar : MonoBehaviour
{
    public float myAngle;

    private Vector2 startPos;
    private Vector2 endPos;
    private float myScale;

    private Transform _transform;

    void Start()
    {
        myScale = Random.Range(0.25f, 0.75f);

        _transform = transform;
        startPos = _transform.localPosition;
        endPos = LD.GetPower(myAngle, Random.Range(60f, 200f));

        LD.ScalePop(gameObject);

        // The random scale is applied after the LD.ScalePop call and is the base that
        // StarAnimation shrinks from.
        _transform.localScale = Vector3.one * myScale;

        float time = Random.Range(0.5f, 1.5f);
        LD.ValueTo(StarAnimation, iTween.Hash("time", time, "from", 0f, "to", 1, "onupdate", "StarAnimation", "easetype", iTween.EaseType.linear));

        Destroy(gameObject, time);
    }

    void StarAnimation(float _time) {
        // endPos is an offset, so the star travels from startPos to startPos + endPos.
        Vector2 currentPos = Vector2.Lerp(startPos, startPos + endPos, _time);
        _transform.localPosition = currentPos;

        _transform.localScale = Vector3.one * myScale * (1 - _time);
        _transform.localEulerAngles = new Vector3(0, 0, _time * 360);
    }
}
