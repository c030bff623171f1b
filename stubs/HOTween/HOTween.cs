// Stand-in for HOTween (Holoville.HOTween): tweens public float or Vector3 properties and fields by
// reflection on engine time, after a delay, then calls OnComplete. Eases are kept; the motion is linear.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween
{
    using Holoville.HOTween.Core;

    public enum EaseType { Linear, EaseInOutQuad, EaseInOutCubic, EaseInOutElastic }

    public class TweenParms
    {
        internal List<object[]> props = new List<object[]>();
        internal float delay;
        internal EaseType ease;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string property, object value, bool isRelative = false)
        {
            props.Add(new object[] { property, value, isRelative });
            return this;
        }

        public TweenParms Delay(float delay) { this.delay = delay; return this; }
        public TweenParms Ease(EaseType ease) { this.ease = ease; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
    }

    public class Tweener
    {
        internal object target;
        internal float duration, time;
        internal TweenParms parms;
        internal object[] from, to;
        MemberInfo[] members;
        internal bool killed;

        public void Kill() { killed = true; }

        // Moves the tween on by dt; true once it is over.
        internal bool Step(float dt)
        {
            if (killed || (target is Object && (target as Object) == null))
                return true;
            time += dt;
            if (time < parms.delay)
                return false;
            if (from == null)
            {
                from = new object[parms.props.Count];
                to = new object[from.Length];
                members = new MemberInfo[from.Length];
                for (int i = 0; i < from.Length; i++)
                {
                    object[] p = parms.props[i];
                    members[i] = (MemberInfo)target.GetType().GetProperty((string)p[0]) ?? target.GetType().GetField((string)p[0]);
                    from[i] = Get(members[i]);
                    object v = from[i] is float ? System.Convert.ToSingle(p[1]) : p[1];
                    if ((bool)p[2])
                        v = v is float ? (float)from[i] + (float)v : (object)((Vector3)from[i] + (Vector3)v);
                    to[i] = v;
                }
            }
            float t = duration > 0 ? Mathf.Clamp01((time - parms.delay) / duration) : 1;
            for (int i = 0; i < from.Length; i++)
                Set(members[i], from[i] is float
                    ? Mathf.Lerp((float)from[i], (float)to[i], t)
                    : (object)Vector3.Lerp((Vector3)from[i], (Vector3)to[i], t));
            if (t < 1)
                return false;
            if (parms.onComplete != null)
                parms.onComplete();
            return true;
        }

        object Get(MemberInfo m) => m is PropertyInfo p ? p.GetValue(target, null) : ((FieldInfo)m).GetValue(target);

        void Set(MemberInfo m, object value)
        {
            if (m is PropertyInfo p)
                p.SetValue(target, value, null);
            else
                ((FieldInfo)m).SetValue(target, value);
        }
    }

    public class HOTween
    {
        static Runner runner;

        public static Tweener To(object target, float duration, string property, object value)
        {
            return To(target, duration, new TweenParms().Prop(property, value));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener tween = new Tweener { target = target, duration = duration, parms = parms };
            EngineHost.Persistent(ref runner, "HOTween").tweens.Add(tween);
            return tween;
        }

        internal class Runner : MonoBehaviour
        {
            internal List<Tweener> tweens = new List<Tweener>();

            void Update()
            {
                foreach (Tweener tween in tweens.ToArray())
                {
                    bool over = true;
                    try { over = tween.Step(Time.deltaTime); }
                    catch (System.Exception e) { Debug.LogError(e); }
                    if (over)
                        tweens.Remove(tween);
                }
            }
        }
    }
}
