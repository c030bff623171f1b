// Stand-in for NGUI's UIDragDropItem (moved by OnDrag, OnDragDropEnd on release) and UIScrollView (SetDragAmount does nothing).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans;
    bool mDragged;

    protected virtual void Start()
    {
        mTrans = transform;
    }

    protected virtual void OnDragDropEnd()
    {
    }

    void OnDrag(Vector2 delta)
    {
        mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
        mDragged = true;
    }

    void OnPress(bool pressed)
    {
        if (!pressed && mDragged)
        {
            mDragged = false;
            OnDragDropEnd();
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}
