// Stand-in for NGUI's tweens: UITweener moves a value to its goal over duration on engine time;
// TweenAlpha (the widget's alpha) and TweenScale (the transform's local scale).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration;
    float mTime;

    protected abstract void OnUpdate(float factor);

    protected void Play(float seconds)
    {
        duration = seconds;
        mTime = 0f;
        enabled = true;
        if (seconds <= 0f)
            Update();
    }

    void Update()
    {
        // Uses scaled engine time here, while NGUI's tweens ignore Time.timeScale unless
        // ignoreTimeScale is turned off.
        mTime += Time.deltaTime;
        float f = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
        OnUpdate(f);
        if (f >= 1f)
            enabled = false;
    }
}

public class TweenAlpha : UITweener
{
    public float from;
    public float to;

    protected override void OnUpdate(float factor)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
            w.alpha = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = go.GetComponent<TweenAlpha>();
        if (t == null)
            t = go.AddComponent<TweenAlpha>();
        UIWidget w = go.GetComponent<UIWidget>();
        t.from = w != null ? w.alpha : 1f;
        t.to = alpha;
        t.Play(duration);
        return t;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = go.GetComponent<TweenScale>();
        if (t == null)
            t = go.AddComponent<TweenScale>();
        t.from = go.transform.localScale;
        t.to = scale;
        t.Play(duration);
        return t;
    }
}
