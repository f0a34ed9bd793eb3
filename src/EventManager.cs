using System;
using System.Collections.Generic;

/// <summary>
/// Events named by strings. A trigger reaches the handlers listening at that moment; a handler
/// removed while an event runs still gets that event, since delegates are not changed in place.
/// </summary>
public static class EventManager
{
    private static readonly Dictionary<string, Action<object>> _events = new Dictionary<string, Action<object>>();

    public static void StartListening(string eventName, Action<object> listener)
    {
        _events.TryGetValue(eventName, out var listeners);
        _events[eventName] = listeners + listener;
    }

    public static void StopListening(string eventName, Action<object> listener)
    {
        if (_events.TryGetValue(eventName, out var listeners))
        {
            _events[eventName] = listeners - listener;
        }
    }

    public static void TriggerEvent(string eventName, object argument)
    {
        if (_events.TryGetValue(eventName, out var listeners))
        {
            listeners?.Invoke(argument);
        }
    }
}
