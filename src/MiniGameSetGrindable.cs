/*
 * Fills one slot of the mini-game character set. Unlocked characters show the active circle at
 * 0.65 scale and spawn stars endlessly. Locked ones show the plain circle, drawn black at 0.35
 * scale. The selected marker appears only when the slot's id is the active character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameSetGrindable : MonoBehaviour
{
    public GrindableUI grindableUI;
    public SVGImage circle;
    public SVGImage circleActive;

    public GameObject starPrefab;

    public SVGImage selectedImage;
    public Text selectedText;

    public void Init(string _id, bool _unlocked)
    {
        circle.enabled = !_unlocked;
        circleActive.enabled = _unlocked;

        CharacterData data = Series.GetCharacterById(_id);
        grindableUI.Init(data, _unlocked);
        grindableUI.transform.localScale = Vector3.one * 0.65f;
        grindableUI.doWobble = false;

        if (_unlocked) {
            StartCoroutine(MakeStars());
        } else {
            grindableUI.transform.localScale = Vector3.one * 0.35f;
            grindableUI.ChangeColor(ColorSystem.Instance.Get("black"));
        }

        selectedImage.enabled = GameVars.activeCharacter == _id;
        selectedText.enabled = GameVars.activeCharacter == _id;
    }

    IEnumerator MakeStars() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));

            float angle = Random.Range(0f, 360f);
            // Both bounds are ints, so the int overload returns 20 to 49.
            float distance = Random.Range(20, 50);

            Vector2 pos = LD.GetPower(angle, distance);
            GameObject star = Instantiate(starPrefab);
            star.transform.SetParent(transform);
            // UI draws earlier siblings first, so stars render behind the character.
            star.transform.SetAsFirstSibling();
            star.transform.localPosition = pos;
            // The spawn angle is passed on so the star keeps flying outward in the same direction.
            star.GetComponent<MiniGameStar>().myAngle = angle;
        }
    }
}
