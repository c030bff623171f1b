// Stand-in for NGUI's widgets: UIWidget (alpha, size), UILabel (text; height from its line count), UISprite.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public virtual int height { get; set; } = 100;

    float mAlpha = 1f;
    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

public class UILabel : UIWidget
{
    public string text = "";

    public override int height
    {
        get { return (text + "").Split('\n').Length * 20; }
    }
}

public class UISprite : UIWidget
{
}
