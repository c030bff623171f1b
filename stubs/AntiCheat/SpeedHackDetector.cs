// Stand-in for Anti-Cheat Toolkit's SpeedHackDetector: each second of engine time it checks whether two system
// clocks (a Stopwatch and DateTime.UtcNow) went more than a second apart since the last check, and calls back if so.
using System;
using System.Diagnostics;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector : MonoBehaviour
    {
        static SpeedHackDetector instance;

        Action callback;
        float wait = 1f;
        Stopwatch watch = Stopwatch.StartNew();
        TimeSpan lastWatch;
        DateTime lastDate = DateTime.UtcNow;

        public static void StartDetection(Action callback)
        {
            EngineHost.Persistent(ref instance, "SpeedHackDetector").callback = callback;
        }

        void Update()
        {
            wait -= Time.unscaledDeltaTime;
            if (wait > 0f)
                return;
            wait = 1f;
            var date = DateTime.UtcNow;
            var elapsed = watch.Elapsed;
            var drift = (date - lastDate) - (elapsed - lastWatch);
            lastDate = date;
            lastWatch = elapsed;
            if (drift.Duration().TotalSeconds > 1 && callback != null)
                callback();
        }
    }
}
