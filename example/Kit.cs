/*
 * Thin builders over GameObject and AddComponent: Obj makes a named object under an optional
 * parent, and Label and Box add their components on top of it.
 */
using UnityEngine;

// Helpers for building scenes as the editor would: objects, components, labels, colliders, NGUI wiring.
static class Kit
{
    /// <summary>
    /// The parent is set before localPosition, so pos is relative to the parent, or is world space
    /// with none. Activation comes last, so components added afterwards may land on an inactive
    /// object.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), bool active = true, string tag = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = pos;
        if (tag != null)
            go.tag = tag;
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static UILabel Label(string name, Transform parent, string text = "", bool active = true)
    {
        UILabel label = Add<UILabel>(Obj(name, parent, default(Vector3), active));
        label.text = text;
        return label;
    }

    public static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, string tag = null, bool trigger = false)
    {
        GameObject go = Obj(name, parent, pos, true, tag);
        BoxCollider box = Add<BoxCollider>(go);
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static EventDelegate Call(MonoBehaviour target, string method)
    {
        return new EventDelegate(target, method);
    }
}
