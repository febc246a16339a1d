/*
 * Shows a character's localized name, with its category's localized name in brackets, and slides
 * this object along the x axis between -40 and -6.2 using tweened values. Init fills the texts,
 * puts the object at -40, schedules a delayed slide to -6.2, and subscribes to the ShowSlider and
 * CloseSlider events. OnDestroy removes both subscriptions.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;


public class CharacterTextReady : MonoBehaviour {

    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI setText;

    private Transform _transform;
    private Vector3 pos;

    public void Init(CharacterData thisCharData)
    {
        CharacterCategory charSeries = Series.GetCategory(thisCharData.categoryID);
        setText.text = "(" + LanguageManager.instance.Get(charSeries.name) + ")";
        _transform = transform;


        characterNameText.text = LanguageManager.instance.Get(thisCharData.name);
        // The y and z captured here are kept; ChangePos rewrites only x.
        pos = _transform.position;
        float endPos = -6.2f;
        float startPos = -40f; 

        // The tween waits 1.5 s, then eases x from -40 to -6.2 over 0.5 s.
        LD.ValueTo(ChangePos, iTween.Hash("delay", 1.5f, "time", .5f, "from", startPos, "to", endPos, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeInExpo));

        // Applied at once so the object already sits at -40 during the delay.
        ChangePos(startPos);
        EventManager.StartListening("CloseSlider", CloseSlider);
        EventManager.StartListening("ShowSlider", ShowSlider);
    }

    /// <summary>
    /// ShowSlider moves x out to -40 and CloseSlider moves it back to -6.2, each in 0.15 s.
    /// </summary>
    void ShowSlider()
    {
        float startPos = -6.2f;
        float endPos = -40;
        LD.ValueTo(ChangePos, iTween.Hash("time", .15f, "from", startPos, "to", endPos, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeInExpo));
    }

    void CloseSlider()
    {
        float startPos = -6.2f;
        float endPos = -40;
        LD.ValueTo(ChangePos, iTween.Hash("time", .15f, "from", endPos, "to", startPos, "onupdate", "ChangePos", "easetype", iTween.EaseType.easeInExpo));
    }

    /// <summary>
    /// Tween callback, which needs _transform set by Init first.
    /// </summary>
    public void ChangePos(float _x)
    {
        pos.x = _x;
        _transform.position = pos;
    }

    private void OnDestroy()
    {
        EventManager.StopListening("CloseSlider", CloseSlider);
        EventManager.StopListening("ShowSlider", ShowSlider);
    }

}
