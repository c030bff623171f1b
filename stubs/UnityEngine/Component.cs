// Stand-in for the engine's Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke) and
// Transform (hierarchy, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public Camera camera => gameObject.camera;
    public Rigidbody rigidbody => gameObject.rigidbody;
    public Collider collider => gameObject.collider;

    public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
        gameObject.SendMessage(methodName, value, options);

    public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
}

public class Behaviour : Component
{
    internal bool on = true;

    public bool enabled
    {
        get => on;
        set
        {
            if (on != value)
            {
                on = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, live, queued;

    // Awake when first active, then OnEnable or OnDisable as its object's activity and enabled say.
    internal void Refresh()
    {
        if (EngineHost.building > 0)
        {
            if (!queued)
                EngineHost.pending.Add(this);
            queued = true;
            return;
        }
        if (!awoken && !destroyed && gameObject.activeInHierarchy)
        {
            awoken = true;
            EngineHost.Call(this, "Awake");
        }
        bool act = !destroyed && gameObject.activeInHierarchy;
        if (!act)
            EngineHost.StopRoutines(this);
        if (live != (act && on && awoken))
        {
            live = !live;
            EngineHost.Call(this, live ? "OnEnable" : "OnDisable");
        }
    }

    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Start(this, routine);

    public Coroutine StartCoroutine(string methodName)
    {
        EngineHost.last = null;
        EngineHost.Call(this, methodName);
        return EngineHost.last;
    }

    /// <summary>
    /// A due name with no matching method is skipped silently in this stub, while Unity logs an
    /// error that the method couldn't be called.
    /// </summary>
    public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));
    public static void print(object message) => Debug.Log(message);
}

public class Transform : Component
{
    Transform mParent;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    // Like the engine's: the world position, rotation and scale are kept.
    public Transform parent
    {
        get => mParent;
        set
        {
            for (Transform t = value; !(t is null); t = t.mParent)
                if (t == this)
                    return;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Attach(value);
            position = p;
            rotation = r;
            localScale = Div(s, value is null ? Vector3.one : value.lossyScale);
            gameObject.Refresh();
        }
    }

    internal void Attach(Transform p)
    {
        mParent?.children.Remove(this);
        mParent = p;
        p?.children.Add(this);
    }

    static Vector3 Div(Vector3 a, Vector3 b) =>
        new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

    public Vector3 position
    {
        get => mParent is null ? localPosition : mParent.TransformPoint(localPosition);
        set => localPosition = mParent is null ? value : mParent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => mParent is null ? localRotation : mParent.rotation * localRotation;
        set => localRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => mParent is null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Transform root => mParent is null ? this : mParent.root;
    public Transform GetChild(int index) => children[index];

    // A child's name or a path of names ("a/b").
    public Transform FindChild(string name)
    {
        Transform t = this;
        foreach (string n in name.Split('/'))
            if ((t = t.children.Find(c => c.name == n)) is null)
                return null;
        return t;
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        p = localPosition + localRotation * Vector3.Scale(localScale, p);
        return mParent is null ? p : mParent.TransformPoint(p);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (!(mParent is null))
            p = mParent.InverseTransformPoint(p);
        return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
    }
}
