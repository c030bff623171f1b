/*
 * Each public method picks the member that HOTween animates: the transform's localPosition or
 * localEulerAngles, or the UIWidget's alpha. It passes that member to one private builder, which
 * puts the property, relative mode, ease, delay and an optional completion callback into a single
 * TweenParms before HOTween.To starts the tween. The returned Tweener lets the caller stop it.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Short calls for the tweens the screens use: local position, local rotation and a widget's alpha.
/// </summary>
public static class nHOTween
{
    public static Tweener PositionTween(GameObject target, float duration, Vector3 to, bool isRelative = false, EaseType ease = EaseType.Linear, float delay = 0, TweenDelegate.TweenCallback onComplete = null)
    {
        return Tween(target.transform, duration, "localPosition", to, isRelative, ease, delay, onComplete);
    }

    public static Tweener RotationTween(GameObject target, float duration, Vector3 to, bool isRelative = false, EaseType ease = EaseType.Linear, float delay = 0, TweenDelegate.TweenCallback onComplete = null)
    {
        return Tween(target.transform, duration, "localEulerAngles", to, isRelative, ease, delay, onComplete);
    }

    public static Tweener AlphaTween(GameObject target, float duration, float to, bool isRelative = false, EaseType ease = EaseType.Linear, float delay = 0, TweenDelegate.TweenCallback onComplete = null)
    {
        return Tween(target.GetComponent<UIWidget>(), duration, "alpha", to, isRelative, ease, delay, onComplete);
    }

    private static Tweener Tween(object target, float duration, string property, object to, bool isRelative, EaseType ease, float delay, TweenDelegate.TweenCallback onComplete)
    {
        // With isRelative, to is an offset from the value when the tween starts: a localPosition
        // of (1,0,0) tweened with to (0,2,0) ends at (1,2,0).
        TweenParms parms = new TweenParms().Prop(property, to, isRelative).Ease(ease).Delay(delay);

        if (onComplete != null)
            parms.OnComplete(onComplete);

        return HOTween.To(target, duration, parms);
    }
}
