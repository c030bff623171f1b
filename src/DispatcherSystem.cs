/*
 * Keeps one shared map from event name to listener lists, and parameterless listeners are wrapped
 * to take the CEvent. Dispatch builds one CEvent and calls the listeners in the order they were
 * added, and dispatching a name with none does nothing.
 */
using System;
using System.Collections.Generic;
using UnionAssets.FLE;

/// <summary>
/// Events by name between the scripts of one scene: listeners are cleared when a scene is left.
/// </summary>
public static class DispatcherSystem
{
    private static Dictionary<string, List<Action<CEvent>>> events = new Dictionary<string, List<Action<CEvent>>>();

    public static void AddEventListener(string name, Action listener)
    {
        AddEventListener(name, delegate (CEvent e) { listener(); });
    }

    public static void AddEventListener(string name, Action<CEvent> listener)
    {
        if (!events.ContainsKey(name))
            events[name] = new List<Action<CEvent>>();

        events[name].Add(listener);
    }

    public static void Dispatch(string name)
    {
        List<Action<CEvent>> listeners;
        if (events.TryGetValue(name, out listeners))
        {
            CEvent e = new CEvent(name);
            // Iterating a snapshot lets a listener add listeners during dispatch without breaking
            // the loop.
            foreach (Action<CEvent> listener in listeners.ToArray())
                listener(e);
        }
    }

    public static void ClearEvents()
    {
        events.Clear();
    }
}
