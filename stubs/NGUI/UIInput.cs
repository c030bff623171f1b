// Stand-in for NGUI's UIInput (value, selection, submit) and UICamera (the selected object, input focus).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = "";
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public bool isSelected
    {
        set
        {
            if (value)
                UICamera.selectedObject = gameObject;
            else if (UICamera.selectedObject == gameObject)
                UICamera.selectedObject = null;
        }
    }

    /// <summary>
    /// Runs onSubmit without setting UIInput.current, which NGUI's Submit sets first.
    /// </summary>
    public void Submit() => EventDelegate.Execute(onSubmit);
}

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject { get; set; }

    public static bool inputHasFocus
    {
        get { return selectedObject != null && selectedObject.GetComponent<UIInput>() != null; }
    }
}
