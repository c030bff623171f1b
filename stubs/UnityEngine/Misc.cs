// Stand-in for the engine's audio, animator, renderer, material and quality settings: they keep what
// they are given (no sound, no drawing); and the inspector's HeaderAttribute.
using System.Collections.Generic;

namespace UnityEngine;

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float pitch = 1, volume = 1;
    public void Play() { }
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    public void Stop() { }
}

public class Animator : Behaviour
{
    Dictionary<string, object> values = new Dictionary<string, object>();

    public void SetFloat(string name, float value) => values[name] = value;
    public void SetBool(string name, bool value) => values[name] = value;
    public float GetFloat(string name) => values.TryGetValue(name, out object v) && v is float ? (float)v : 0;
    public bool GetBool(string name) => values.TryGetValue(name, out object v) && v is bool && (bool)v;
}

public class Material : Object
{
}

public class Renderer : Component
{
    public Material material;
    public bool enabled = true;
}

public static class QualitySettings
{
    static int level = 5;

    public static void SetQualityLevel(int index) => level = index;
    public static int GetQualityLevel() => level;
}

/// <summary>
/// Derives straight from System.Attribute, where Unity's HeaderAttribute derives from
/// PropertyAttribute; only the text is kept.
/// </summary>
public class HeaderAttribute : System.Attribute
{
    public readonly string header;

    public HeaderAttribute(string header) { this.header = header; }
}
