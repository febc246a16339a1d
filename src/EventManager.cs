/*
 * Named game events. Listeners are kept per event name in the order they were added. A trigger
 * calls the listeners present when it starts, so listeners added or removed by a listener take
 * effect from the next trigger; like a UnityEvent, it skips a listener whose object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public static class EventManager
{
    private static Dictionary<string, List<UnityAction>> eventDictionary = new Dictionary<string, List<UnityAction>>();

    public static void StartListening(string _eventName, UnityAction _listener)
    {
        List<UnityAction> listeners;
        if (!eventDictionary.TryGetValue(_eventName, out listeners))
        {
            listeners = new List<UnityAction>();
            eventDictionary.Add(_eventName, listeners);
        }
        listeners.Add(_listener);
    }

    public static void StopListening(string _eventName, UnityAction _listener)
    {
        List<UnityAction> listeners;
        if (eventDictionary.TryGetValue(_eventName, out listeners))
        {
            listeners.RemoveAll(l => l == _listener);
        }
    }

    public static void TriggerEvent(string _eventName)
    {
        List<UnityAction> listeners;
        if (eventDictionary.TryGetValue(_eventName, out listeners))
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                UnityEngine.Object target = listener.Target as UnityEngine.Object;
                if (!ReferenceEquals(target, null) && target == null)
                {
                    continue;
                }
                listener();
            }
        }
    }
}
