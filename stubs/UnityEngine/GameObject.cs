// Stand-in for the engine's GameObject: components, hierarchy activity (Awake/OnEnable/OnDisable as it
// changes), messages by name, Find and FindGameObjectWithTag over the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool self = true, keep, asset;
    /// <summary>
    /// Any string can be set here, while Unity throws when a tag that is not defined is assigned.
    /// </summary>
    public string tag = "Untagged";
    public int layer;
    public Transform transform { get; private set; }

    public GameObject() : this("New Game Object") { }

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        asset = EngineHost.makingAsset;
        if (!asset)
            EngineHost.objects.Add(this);
        transform = (Transform)AddComponent(typeof(Transform));
        foreach (Type t in components)
            AddComponent(t);
    }

    public bool activeSelf => self;
    public bool activeInHierarchy => !asset && !destroyed && Chain;
    internal bool Chain => self && (transform.parent is null || transform.parent.gameObject.Chain);

    public void SetActive(bool value)
    {
        if (self != value)
        {
            self = value;
            Refresh();
        }
    }

    internal void Refresh()
    {
        foreach (Component c in components.ToArray())
            (c as MonoBehaviour)?.Refresh();
        foreach (Transform t in transform.children.ToArray())
            t.gameObject.Refresh();
    }

    public bool CompareTag(string tag) => this.tag == tag;

    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.gameObject = this;
        components.Add(c);
        if (c is MonoBehaviour && !asset)
            EngineHost.behaviours.Add((MonoBehaviour)c);
        (c as MonoBehaviour)?.Refresh();
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
    public T GetComponentInChildren<T>() => (T)(object)Collect(typeof(T), false).Find(c => true);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect(typeof(T), includeInactive).ConvertAll(c => (T)(object)c).ToArray();

    List<Component> Collect(Type type, bool all)
    {
        var l = components.FindAll(type.IsInstanceOfType);
        if (!all && !Chain)
            l.Clear();
        else
            foreach (Transform t in transform.children)
                l.AddRange(t.gameObject.Collect(type, all));
        return l;
    }

    public Camera camera => GetComponent<Camera>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Collider collider => GetComponent<Collider>();

    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
        Message(methodName, value, options);

    public void SendMessage(string methodName, SendMessageOptions options) => Message(methodName, null, options);

    void Message(string name, object value, SendMessageOptions options)
    {
        if (!Deliver(name, value) && options == SendMessageOptions.RequireReceiver)
            Debug.LogError("SendMessage " + name + " has no receiver!");
    }

    // To every script of this active object, enabled or not.
    bool Deliver(string name, object value)
    {
        bool got = false;
        if (!activeInHierarchy)
            return false;
        foreach (Component c in components.ToArray())
            if (c is MonoBehaviour && !c.destroyed)
                got |= EngineHost.Call(c, name, value, true);
        return got;
    }

    /// <summary>
    /// Only an exact name matches in this stub, while Unity's Find also treats a name containing
    /// '/' as a path through the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => EngineHost.objects.Find(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.Find(g => g.tag == tag && g.activeInHierarchy);
}
