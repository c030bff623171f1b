// Stand-in for the engine's player loop, driven by the host: the scene list and level loads, the frame
// (Start, FixedUpdate, physics, Update, coroutines, Invoke, LateUpdate, destroys), messages by name
// through reflection; and Coroutine, Time, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine;

public static class EngineHost
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), pending = new List<MonoBehaviour>();
    internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
    internal static List<(MonoBehaviour b, string name, float time)> invokes = new List<(MonoBehaviour, string, float)>();
    internal static int building, level = -1;
    internal static bool makingAsset;
    public static bool quit; // the host's loop ends
    internal static Coroutine last;
    static List<(string name, Action build)> scenes = new List<(string, Action)>();
    static List<Coroutine> routines = new List<Coroutine>();
    static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
    static Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
    static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

    public static void AddScene(string name, Action build) => scenes.Add((name, build));

    public static void RegisterPrefab(string path, Func<GameObject> build)
    {
        prefabs[path] = build;
        built.Remove(path);
    }

    // A registered prefab, built once, as an asset.
    internal static GameObject Prefab(string path)
    {
        GameObject g;
        if (!built.TryGetValue(path, out g) && prefabs.ContainsKey(path))
        {
            bool was = makingAsset;
            makingAsset = true;
            building++;
            try { built[path] = g = prefabs[path](); }
            finally { makingAsset = was; Done(); }
        }
        return g;
    }

    public static void LoadScene(string name)
    {
        int i = Index(name, 0);
        if (i >= 0)
            Load(i);
    }

    // The scene's index, or -1 and an error where the list doesn't hold it.
    internal static int Index(string name, int i)
    {
        if (name != null)
            i = scenes.FindIndex(s => s.name == name);
        if (i >= 0 && i < scenes.Count)
            return i;
        Debug.LogError("Level '" + (name ?? i + "") + "' couldn't be loaded because it has not been added to the build settings.");
        return -1;
    }

    static void Load(int i)
    {
        level = -1;
        foreach (GameObject g in objects.ToArray())
            if (g.transform.parent is null && !g.keep)
                Kill(g);
        Application.loadedLevel = i;
        Application.loadedLevelName = scenes[i].name;
        building++;
        try { scenes[i].build(); }
        finally { Done(); }
        foreach (MonoBehaviour b in behaviours.ToArray())
            if (b.gameObject.activeInHierarchy)
                Call(b, "OnLevelWasLoaded", i, true);
    }

    // The end of a build or a copy: Awake and OnEnable of what it made, in the order made.
    internal static void Done()
    {
        if (--building > 0)
            return;
        MonoBehaviour[] p = pending.ToArray();
        pending.Clear();
        foreach (MonoBehaviour b in p)
        {
            b.queued = false;
            b.Refresh();
        }
    }

    public static void Frame(float deltaTime)
    {
        Time.Step(deltaTime);
        Phase(null);
        // FixedUpdate runs exactly once per frame in this stub, with the frame's scaled delta,
        // while Unity runs it zero or more times at a fixed timestep.
        Phase("FixedUpdate");
        try { Physics.Step(Time.deltaTime); }
        catch (Exception e) { Console.WriteLine(e); }
        Phase("Update");
        foreach (Coroutine c in routines.ToArray())
            if (c.owner == null)
                c.done = true;
            else if (!c.done && c.Ready)
                Step(c);
        routines.RemoveAll(c => c.done);
        var due = invokes.FindAll(v => v.time <= Time.time);
        invokes.RemoveAll(v => v.time <= Time.time);
        foreach (var v in due)
            if (v.b != null)
                Call(v.b, v.name);
        Phase("LateUpdate");
        var gone = doomed.FindAll(d => d.Value <= Time.time);
        doomed.RemoveAll(d => d.Value <= Time.time);
        gone.ForEach(d => Kill(d.Key));
        if (level >= 0)
            Load(level);
    }

    // Start where not yet called, then the message, to every enabled script of an active object.
    static void Phase(string name)
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            if (b.live && !b.started)
            {
                b.started = true;
                Call(b, "Start");
            }
            if (b.live && name != null)
                Call(b, name);
        }
    }

    public static void Reset()
    {
        foreach (GameObject g in objects.ToArray())
            if (g.transform.parent is null)
                Kill(g);
        doomed.Clear();
        invokes.Clear();
        routines.Clear();
        level = -1;
        Time.timeScale = 1;
        PlayerPrefs.DeleteAll();
        Input.Clear();
    }

    // Destroys now: OnDisable, then OnDestroy, of the object and everything under it.
    internal static void Kill(Object o)
    {
        GameObject g = o as GameObject;
        // A Transform is ignored here without a message, while Unity logs an error that a
        // Transform can't be destroyed.
        if (o.destroyed || o is Transform || !(g is object || o is Component))
            return;
        var list = g is null ? new List<Component> { (Component)o } : new List<Component>(g.GetComponentsInChildren<Component>(true));
        foreach (Component c in list)
            if (c is MonoBehaviour && ((MonoBehaviour)c).live)
            {
                ((MonoBehaviour)c).live = false;
                Call(c, "OnDisable");
            }
        foreach (Component c in list)
        {
            if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.destroyed |= c is Transform;
        }
        if (g is null)
            ((Component)o).gameObject.components.Remove((Component)o);
        else
            g.transform.Attach(null);
        objects.RemoveAll(x => x.destroyed);
        behaviours.RemoveAll(x => x.destroyed);
    }

    // Calls a method by name on a script, private ones and those of base classes included; with an
    // argument, one that takes it or else one that takes none. An exception is printed; a returned
    // IEnumerator runs as a coroutine.
    internal static bool Call(object target, string name, object arg = null, bool withArg = false)
    {
        var key = (target.GetType(), name);
        if (!methods.TryGetValue(key, out MethodInfo[] ms))
        {
            var l = new List<MethodInfo>();
            for (Type t = key.Item1; t != typeof(MonoBehaviour); t = t.BaseType)
                l.AddRange(Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    m => m.Name == name && m.GetParameters().Length < 2));
            methods[key] = ms = l.ToArray();
        }
        MethodInfo pick = withArg ? Array.Find(ms, m => Takes(m, arg)) : null;
        object[] args = pick == null ? null : new[] { arg };
        pick = pick ?? Array.Find(ms, m => m.GetParameters().Length == 0);
        if (pick == null)
            return false;
        try
        {
            var r = pick.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
            if (r != null)
                Start((MonoBehaviour)target, r);
        }
        catch (Exception e) { Console.WriteLine(e); }
        return true;
    }

    static bool Takes(MethodInfo m, object arg)
    {
        ParameterInfo[] p = m.GetParameters();
        return p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg));
    }

    internal static Coroutine Start(MonoBehaviour b, IEnumerator routine)
    {
        if (!b.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = b, routine = routine };
        routines.Add(c);
        Step(c);
        return last = c;
    }

    // Runs a coroutine to its next yield; yielding an IEnumerator starts it and waits for it.
    static void Step(Coroutine c)
    {
        c.frame = Time.frameCount;
        try { c.done = !c.routine.MoveNext(); }
        catch (Exception e)
        {
            Console.WriteLine(e);
            c.done = true;
        }
        object w = c.done ? null : c.routine.Current;
        c.wait = w is IEnumerator ? Start(c.owner, (IEnumerator)w) : w;
    }

    internal static void StopRoutines(MonoBehaviour b) => routines.FindAll(c => c.owner == b).ForEach(c => c.done = true);

    internal static void LoadLevel(string name, int index)
    {
        int i = Index(name, index);
        if (i >= 0)
            level = i;
    }

    // A message to every active object, where it has a receiver.
    public static void SendToAll(string name, object arg)
    {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
    }

    // A library's runner: made when first needed (or gone), kept across level loads.
    internal static T Persistent<T>(ref T slot, string name) where T : MonoBehaviour
    {
        if (slot == null)
        {
            GameObject go = new GameObject(name);
            Object.DontDestroyOnLoad(go);
            slot = go.AddComponent<T>();
        }
        return slot;
    }
}

// Waits for a WWW to be done or a coroutine to end; anything else, for the next frame.
public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal bool done;
    internal int frame;

    /// <summary>
    /// In this stub, anything yielded other than a WWW or a Coroutine resumes on the next frame, a
    /// wait for seconds included, while Unity waits the given time.
    /// </summary>
    internal bool Ready => frame < Time.frameCount && (wait is Coroutine ? ((Coroutine)wait).done : !(wait is WWW) || ((WWW)wait).isDone);
}

public static class Time
{
    public static float time { get; private set; }
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; private set; }

    internal static void Step(float dt)
    {
        frameCount++;
        unscaledDeltaTime = dt;
        time += deltaTime = dt * timeScale;
    }
}

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

public enum SystemLanguage { English = 10, Russian = 30 }

public static class Application
{
    public static int loadedLevel { get; internal set; }
    public static string loadedLevelName { get; internal set; } = "";
    public static bool isLoadingLevel => EngineHost.level >= 0;
    /// <summary>
    /// Always false in this stub, while Unity gives true inside the editor.
    /// </summary>
    public static bool isEditor => false;

    /// <summary>
    /// This stub only maps the host system to the Windows, macOS or Linux player, while Unity also
    /// reports editor and mobile platforms.
    /// </summary>
    public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
        : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

    /// <summary>
    /// Any UI language other than Russian reads as English in this stub, while Unity reports many
    /// more languages.
    /// </summary>
    public static SystemLanguage systemLanguage =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

    public static void LoadLevel(string name) => EngineHost.LoadLevel(name, 0);
    public static void LoadLevel(int index) => EngineHost.LoadLevel(null, index);
    /// <summary>
    /// Only prints the URL in this stub, while Unity opens it.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    /// <summary>
    /// Prints and sets the host's quit flag in this stub, while Unity closes the player.
    /// </summary>
    public static void Quit()
    {
        Console.WriteLine("Quit");
        EngineHost.quit = true;
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Writes to the console just as Log does in this stub, with no error level, while Unity
    /// records it as an error.
    /// </summary>
    public static void LogError(object message) => Console.WriteLine(message);
}
