/*
 * Turns pointer presses and releases on this UI object into "GrabberDown" and "GrabberUp" events
 * sent through EventManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GrabberTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private void Start()
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        EventManager.TriggerEvent("GrabberDown");
    }


    public void OnPointerUp(PointerEventData data)
    {
        EventManager.TriggerEvent("GrabberUp");
    }
}
