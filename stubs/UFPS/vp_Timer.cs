// Stand-in for UFPS's vp_Timer: callbacks run after a delay on engine time, across level loads.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    public delegate void Callback();

    static vp_Timer runner;
    List<KeyValuePair<float, Callback>> timers = new List<KeyValuePair<float, Callback>>();

    public static void In(float delay, Callback callback)
    {
        EngineHost.Persistent(ref runner, "vp_Timer").timers.Add(new KeyValuePair<float, Callback>(Time.time + delay, callback));
    }

    void Update()
    {
        while (true)
        {
            int next = -1;
            for (int i = 0; i < timers.Count; i++)
                if (timers[i].Key <= Time.time && (next < 0 || timers[i].Key < timers[next].Key))
                    next = i;
            if (next < 0)
                return;
            Callback callback = timers[next].Value;
            timers.RemoveAt(next);
            try { callback(); }
            catch (System.Exception e) { Debug.LogError(e.GetType().FullName + ": " + e.Message); }
        }
    }
}
