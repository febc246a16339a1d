/*
 * Shows a text-and-star burst that grows, spins and fades, then destroys itself. SetPos must run
 * before the first animation update, because it caches the transform that UpdateAnimation uses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MegaText : MonoBehaviour
{
    public TextMeshProUGUI text;
    public SVGImage star;

    public float rotation = 45;

    private Transform _transform;

    public void SetPos(Vector2 _pos)
    {
        GetComponent<RectTransform>().anchoredPosition = _pos;

        _transform = transform;
    }

    private void Start()
    {
        // The iTween hash asks for values from 0 to 1 over 0.7 s with easeOutQuad, delivered to
        // UpdateAnimation.
        LD.ValueTo(UpdateAnimation, iTween.Hash("time", 0.7f, "from", 0, "to", 1, "onupdate", "UpdateAnimation", "easetype", iTween.EaseType.easeOutQuad));
    }

    private void UpdateAnimation(float _t)
    {
        // At _t of 0.5 this gives alpha 0.5, scale 2.5 and a rotation of half of rotation, which
        // is 22.5 with the default.
        float alpha = 1 - _t;
        float scale = 1 + _t * 3;
        float rotate = rotation * _t;

        _transform.localScale = Vector2.one * scale;
        _transform.localEulerAngles = new Vector3(0, 0, rotate);

        Color color = new Color(1, 1, 1, alpha);
        text.color = color;
        star.color = color;

        if (_t == 1) {
            Destroy(gameObject);
        }
    }
}
