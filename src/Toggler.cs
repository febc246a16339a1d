/*
 * A checkbox for one settings toggle. A press, unless _enabled is false, calls myToggle.Toggle and
 * plays switchDown01 or switchDown02; integer Random.Range excludes 3. UpdateCheckbox shows
 * exactly one of the two images.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Toggler : MonoBehaviour, IPointerDownHandler
{
    public SettingsToggle myToggle;
    public bool _enabled = true;
    public SVGImage checkbox;
    public SVGImage checkboxChecked;

    public void OnPointerDown(PointerEventData data)
    {
        if (!_enabled)
            return;

        myToggle.Toggle();
        AudioManager.instance.Play("switchDown0" + UnityEngine.Random.Range(1, 3));
    }

    public void UpdateCheckbox(bool _checked)
    {
        checkbox.enabled = !_checked;
        checkboxChecked.enabled = _checked;
    }
}
