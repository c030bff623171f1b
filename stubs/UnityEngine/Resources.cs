// Stand-in for the engine's Resources, TextAsset, AssetBundle, WWW, Caching, PlayerPrefs and Input:
// registered prefabs and files under the output's Resources/, downloads on a background task, prefs in
// memory, buttons and axes set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public static class Resources
{
    public static Object Load(string path) => Load(path, typeof(Object));

    public static Object Load(string path, Type type)
    {
        GameObject g = EngineHost.Prefab(path);
        if (g != null && type.IsInstanceOfType(g))
            return g;
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
        if (Directory.Exists(dir))
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                {
                    byte[] b = File.ReadAllBytes(f);
                    var t = new TextAsset(Encoding.UTF8.GetString(b).TrimStart('\uFEFF'), b, Path.GetFileName(path));
                    return type.IsInstanceOfType(t) ? t : null;
                }
        return null;
    }
}

public class TextAsset : Object
{
    public string text { get; }
    public byte[] bytes { get; }

    public TextAsset(string text, byte[] bytes, string name)
    {
        this.text = text;
        this.bytes = bytes;
        this.name = name;
    }
}

public class AssetBundle : Object
{
    public byte[] bytes { get; private set; }

    /// <summary>
    /// Keeps the bytes as given and reads no assets from them, where Unity loads a bundle from them
    /// and gives null for bytes that are not one.
    /// </summary>
    public static AssetBundle CreateFromMemoryImmediate(byte[] binary) => new AssetBundle { bytes = binary };
    public void Unload(bool unloadAllLoadedObjects) => bytes = null;
}

public class WWW
{
    static readonly HttpClient http = new HttpClient();
    static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
    volatile bool done;
    byte[] data;
    string failure;
    AssetBundle bundle;

    public string url { get; }
    public bool isDone => done;
    /// <summary>
    /// Only 0 or 1 here; Unity reports the share downloaded so far.
    /// </summary>
    public float progress => done ? 1 : 0;
    public string error => failure;
    public byte[] bytes => data ?? new byte[0];
    public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    public AssetBundle assetBundle => bundle ?? (data == null ? null : bundle = AssetBundle.CreateFromMemoryImmediate(data));

    public WWW(string url) : this(url, null) { }

    WWW(string url, string key)
    {
        this.url = url;
        lock (cache)
            if (key != null && cache.TryGetValue(key, out data))
            {
                done = true;
                return;
            }
        Task.Run(() => Fetch(key));
    }

    public void Dispose() => data = null;

    /// <summary>
    /// The cache lives in memory for this process only, where Unity keeps cached downloads on disk
    /// between runs.
    /// </summary>
    public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, url + "\n" + version);

    internal static bool CleanCache()
    {
        lock (cache)
            cache.Clear();
        return true;
    }

    async Task Fetch(string key)
    {
        try
        {
            var uri = new Uri(url);
            data = uri.IsFile ? await File.ReadAllBytesAsync(uri.LocalPath) : await http.GetByteArrayAsync(uri);
            if (key != null)
                lock (cache)
                    cache[key] = data;
        }
        catch (Exception e)
        {
            failure = e.Message;
        }
        done = true;
    }
}

public static class Caching
{
    public static bool CleanCache() => WWW.CleanCache();
}

public static class PlayerPrefs
{
    static Dictionary<string, object> prefs = new Dictionary<string, object>();

    static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out object v) && v is T ? (T)v : defaultValue;

    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetFloat(string key, float value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    public static void DeleteAll() => prefs.Clear();
    public static void Save() { }
}

// A button is down (or up) during the frame after the host's change.
public static class Input
{
    static Dictionary<string, float> axes = new Dictionary<string, float>();
    static Dictionary<string, int> changed = new Dictionary<string, int>();
    static HashSet<string> held = new HashSet<string>();

    /// <summary>
    /// Returns the value last set, with no smoothing, and 0 for an axis never set, where Unity
    /// smooths GetAxis and throws for an axis not defined in the input settings.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButton(string buttonName) => held.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => Changed(buttonName, true);
    public static bool GetButtonUp(string buttonName) => Changed(buttonName, false);
    static bool Changed(string name, bool down) => held.Contains(name) == down && changed.TryGetValue(name, out int f) && f == Time.frameCount;

    public static void SetButton(string name, bool down)
    {
        if (down ? held.Add(name) : held.Remove(name))
            changed[name] = Time.frameCount + 1;
    }

    public static void SetAxis(string name, float value) => axes[name] = value;

    internal static void Clear()
    {
        axes.Clear();
        changed.Clear();
        held.Clear();
    }
}
