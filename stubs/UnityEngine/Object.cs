// Stand-in for the engine's Object: the base of engine objects (a destroyed one compares equal to null),
// Instantiate (copies a hierarchy, remapping the references inside it), Destroy (at the end of the frame),
// DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    string mName = "";

    public virtual string name { get => mName; set => mName = value; }

    public static bool operator ==(Object a, Object b)
    {
        bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object ? this == (Object)o : o == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();
    public static implicit operator bool(Object o) => o != null;

    public static void Destroy(Object obj, float t = 0f)
    {
        if (obj != null)
            EngineHost.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
    }

    /// <summary>
    /// Marks the object whatever its parent, where Unity applies DontDestroyOnLoad only to root
    /// objects and warns for others.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject g = Go(target);
        if (g != null)
            g.keep = true;
    }

    internal static GameObject Go(Object o) => o is Component ? ((Component)o).gameObject : o as GameObject;

    // The active scene objects' components of the type (or the GameObjects), in an array of that type.
    public static Object[] FindObjectsOfType(Type type)
    {
        var r = new List<Object>();
        foreach (GameObject g in EngineHost.objects)
            if (g.activeInHierarchy)
            {
                if (type.IsInstanceOfType(g))
                    r.Add(g);
                r.AddRange(g.components.FindAll(type.IsInstanceOfType));
            }
        var a = Array.CreateInstance(type, r.Count);
        ((ICollection)r).CopyTo(a, 0);
        return (Object[])a;
    }

    public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

    public static Object Instantiate(Object original) => Copy(original, false, Vector3.zero, Quaternion.identity);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copy(original, true, position, rotation);

    static Object Copy(Object original, bool place, Vector3 position, Quaternion rotation)
    {
        if (original == null)
            throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = Go(original), copy;
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var made = new List<Component>();
        EngineHost.building++;
        try
        {
            copy = Clone(src, null, map, made);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = place ? position : src.transform.position;
            copy.transform.localRotation = place ? rotation : src.transform.rotation;
            foreach (Component c in made)
                CopyFields(c, map[c], map);
        }
        finally { EngineHost.Done(); }
        return original is Component ? (Object)map[original] : copy;
    }

    static GameObject Clone(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> made)
    {
        var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, self = s.self };
        Transform t = g.transform;
        map[s] = g;
        map[s.transform] = t;
        t.Attach(parent);
        t.localPosition = s.transform.localPosition;
        t.localRotation = s.transform.localRotation;
        t.localScale = s.transform.localScale;
        foreach (Component c in s.components)
            if (!(c is Transform))
            {
                map[c] = g.AddComponent(c.GetType());
                made.Add(c);
            }
        foreach (Transform ch in s.transform.children)
            Clone(ch.gameObject, t, map, made);
        return g;
    }

    static void CopyFields(object a, object b, Dictionary<object, object> map)
    {
        if (a is Behaviour)
            ((Behaviour)b).on = ((Behaviour)a).on;
        // Copies every instance field, private ones included, down to the first engine base class;
        // Unity's Instantiate copies only serialized fields (public or [SerializeField]) and gives
        // the rest their initial values.
        for (Type t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool ok;
                object v = Dup(f.GetValue(a), map, out ok);
                if (ok)
                    f.SetValue(b, v);
            }
    }

    // A field's value in the copy: objects of the hierarchy mapped, arrays, lists and [Serializable]
    // classes copied deep; ok is false for what the engine would not copy (delegates, other classes).
    static object Dup(object v, Dictionary<object, object> map, out bool ok)
    {
        ok = true;
        object r;
        if (v == null || v is string || v.GetType().IsValueType)
            return v;
        if (map.TryGetValue(v, out r) || v is Object)
            return r ?? v;
        Type t = v.GetType();
        if (v is IList && (t.IsArray || t.IsGenericType))
        {
            var s = (IList)v;
            var l = t.IsArray ? Array.CreateInstance(t.GetElementType(), s.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < s.Count; i++)
                if (t.IsArray)
                    l[i] = Dup(s[i], map, out ok);
                else
                    l.Add(Dup(s[i], map, out ok));
            ok = true;
            return l;
        }
        ok = t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System.");
        if (!ok)
            return null;
        map[v] = r = Activator.CreateInstance(t, true);
        CopyFields(v, r, map);
        return r;
    }
}
