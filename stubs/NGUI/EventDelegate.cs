// Stand-in for NGUI's EventDelegate: a method of a component called by name (given the slider's value
// where it takes a float), or a callback.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    System.Action mCallback;

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public EventDelegate(System.Action callback)
    {
        mCallback = callback;
    }

    public void Execute()
    {
        if (mCallback != null)
            mCallback();
        if (target == null)
            return;
        MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        ParameterInfo[] p = m.GetParameters();
        object[] args = p.Length == 1 && p[0].ParameterType == typeof(float) ? new object[] { UIProgressBar.current.value } : null;
        m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; i++)
            list[i].Execute();
    }
}
