// Stand-in for NGUI's UIProgressBar and UISlider: a value 0..1; setting it runs onChange with UIProgressBar.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;
    public float value
    {
        get { return mValue; }
        set
        {
            mValue = Mathf.Clamp01(value);
            UIProgressBar before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }
}

public class UISlider : UIProgressBar
{
}
