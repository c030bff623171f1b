// Stand-in for Prime31's Google Play Games plugin: signing in, achievements and leaderboards print what they
// would show; snapshots are kept in memory and GPGManager's events are raised at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public enum GPGSnapshotConflictPolicy { Manual, LongestPlaytime, LastKnownGood, MostRecentlyModified }

    public class GPGSnapshot
    {
        public string name;
        public byte[] snapshotData;
    }

    public static class GPGManager
    {
        public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
        public static event Action<string> loadSnapshotFailedEvent;
        public static event Action saveSnapshotSucceededEvent;
        public static event Action<string> saveSnapshotFailedEvent;

        internal static void Loaded(GPGSnapshot snapshot, string error)
        {
            if (error == null) loadSnapshotSucceededEvent?.Invoke(snapshot); else loadSnapshotFailedEvent?.Invoke(error);
        }

        internal static void Saved(string error)
        {
            if (error == null) saveSnapshotSucceededEvent?.Invoke(); else saveSnapshotFailedEvent?.Invoke(error);
        }
    }

    public static class PlayGameServices
    {
        static bool signedIn;
        static Dictionary<string, GPGSnapshot> snapshots = new Dictionary<string, GPGSnapshot>();

        public static bool isSignedIn() => signedIn;

        /// <summary>
        /// Sign-in here succeeds at once, with no dialog, and cannot fail, unlike the real Google
        /// Play sign-in.
        /// </summary>
        public static void authenticate()
        {
            signedIn = true;
            Debug.Log("Play Games: signed in");
        }

        public static void showAchievements() { Debug.Log("Play Games: achievements"); }
        public static void showLeaderboards() { Debug.Log("Play Games: leaderboards"); }
        public static void unlockAchievement(string id, bool showsCompletionNotification) { Debug.Log("Play Games: achievement unlocked: " + id); }
        public static void incrementAchievement(string id, int numSteps) { Debug.Log("Play Games: achievement " + id + " +" + numSteps); }

        /// <summary>
        /// The createIfMissing, description and policy arguments are ignored, and the result event
        /// fires before this call returns, whereas the real plugin reports a save later,
        /// asynchronously.
        /// </summary>
        public static void saveSnapshot(string name, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy policy)
        {
            if (signedIn)
                snapshots[name] = new GPGSnapshot { name = name, snapshotData = data };
            GPGManager.Saved(signedIn ? null : "Not signed in");
        }

        public static void loadSnapshot(string name)
        {
            GPGSnapshot snapshot = null;
            var error = !signedIn ? "Not signed in" : !snapshots.TryGetValue(name, out snapshot) ? "No snapshot " + name : null;
            GPGManager.Loaded(snapshot, error);
        }
    }
}
