/*
 * Keeps a running destruction bonus and shows it as a coin counter that stays hidden until the
 * first counted points arrive. Start registers the static instance and records the container's
 * starting y. Init resets the score and hides the counter. AddToScore counts points only when
 * GameVars.canCollectDestructionBonus is set or the call is forced, and only for objects within 50
 * units of the active character.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DestructionScript : MonoBehaviour {
    public static DestructionScript instance;
    public TextMeshProUGUI coinCount;
    public Text title;
    public SVGImage coinImage;
    public RectTransform coinContainer;
    float textY;
    bool _enabled;

    int destructionScore = 0;

    // Start is called before the first frame update
    void Start () {
        instance = this;
        textY = coinContainer.anchoredPosition.y;
        ShowDestruction (false);
        destructionScore = 0;
        UpdateText ();
    }

    public void ShowDestruction (bool _cond) {
        // _enabled mirrors visibility, so AddToScore calls ShowDestruction only on the first
        // counted hit after the counter was hidden.
        _enabled = _cond;
        coinCount.enabled = _cond;
        coinImage.enabled = _cond;
    }

    public void HideTitle () {
    }

    void UpdateText () {
        string newText = destructionScore.ToString ("n0");
        coinCount.text = newText;
        // Shifts the container right by 10 units per character of the formatted score and keeps
        // the original y. The "n0" format adds group separators, so 1250 can show as 1,250, which
        // is five characters and gives x = 50.
        coinContainer.anchoredPosition = new Vector2 (newText.Length * 10, textY);
        LD.ScalePop (coinContainer.gameObject);
    }

    public int GetScore () {
        return destructionScore;
    }

    public void Init () {
        destructionScore = 0;
        UpdateText ();
        ShowDestruction (false);
    }

    public void AddToScore (int _value) {
        AddToScore (_value, null);
    }

    public void AddToScore (int _value, Transform _object) {
        AddToScore (_value, _object, false);
    }

    public void AddToScore (int _value, Transform _object, bool _force) {
        if (GameVars.canCollectDestructionBonus || _force) {
            float distToPlayer = 0f;
            if (_object != null && GameVars.activeCharacterObject != null) {
                distToPlayer = Vector2.Distance (_object.position, GameVars.activeCharacterObject.transform.position);
            }
            // distToPlayer stays 0 when no object is passed or there is no active character, so
            // those points always pass the 50-unit check.
            if (distToPlayer < 50f) {
                if (!_enabled) {
                    ShowDestruction (true);
                }
                destructionScore = destructionScore + _value;
                UpdateText ();
            }
        }
    }
}
