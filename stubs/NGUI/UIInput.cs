// Stand-in for NGUI's UIInput (value, selection, submit) and UICamera (the selected object, input focus).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public string value = "";
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    bool mSelected;
    public bool isSelected
    {
        get { return mSelected; }
        set
        {
            mSelected = value;
            if (value)
                UICamera.selectedObject = gameObject;
            else if (UICamera.selectedObject == gameObject)
                UICamera.selectedObject = null;
        }
    }

    public void Submit()
    {
        UIInput before = current;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = before;
    }
}

public class UICamera : MonoBehaviour
{
    static GameObject mSelected;

    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
                return;
            GameObject before = mSelected;
            mSelected = value;
            UIInput input = before != null ? before.GetComponent<UIInput>() : null;
            if (input != null)
                input.isSelected = false;
            input = value != null ? value.GetComponent<UIInput>() : null;
            if (input != null)
                input.isSelected = true;
        }
    }

    public static bool inputHasFocus
    {
        get { return mSelected != null && mSelected.GetComponent<UIInput>() != null; }
    }
}
