/*
 * A settings button that needs three clicks before it clears saved data. The first two clicks
 * change the label to localized warnings, and the third calls SettingsScreen.instance.ClearData.
 * The label goes back to Clear Data whenever the LanguageChanged event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearDataButton : MonoBehaviour {
    public Text label;
    int step;

    void Start () {
        label.text = LanguageManager.instance.Get("Clear Data");
        EventManager.StartListening ("LanguageChanged", LanguageChanged);
    }

    void LanguageChanged () {
        label.text = LanguageManager.instance.Get("Clear Data");
    }

    /// <summary>
    /// step only ever increases, so any click after the third matches no branch and ClearData runs
    /// at most once for each instance.
    /// </summary>
    public void OnClick () {
        step += 1;
        if (step == 1) {
            label.text = LanguageManager.instance.Get("Are you sure?");
        } else if (step == 2) {
            label.text = LanguageManager.instance.Get("Are you really sure?");
        } else if (step == 3) {
            label.text = LanguageManager.instance.Get("Deleting data");
            SettingsScreen.instance.ClearData ();
        }
    }

    void OnDestroy () {
        EventManager.StopListening ("LanguageChanged", LanguageChanged);
    }
}
