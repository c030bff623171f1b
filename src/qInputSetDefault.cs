using UnityEngine;

/// <summary>
/// The desktop's defaults for qInput: the keyboard and mouse are copied into qInput every frame.
/// </summary>
public class qInputSetDefault : MonoBehaviour
{
    private static string[] axes = { "Horizontal", "Vertical", "Mouse X", "Mouse Y" };
    private static string[] buttons = { "Fire", "Jump", "Rotate", "StandartPosition", "Chat" };

    public static void SetDefault()
    {
        GameObject.Find("qInput").AddComponent<qInputSetDefault>();
    }

    private void Update()
    {
        foreach (string axis in axes)
            qInput.SetAxis(axis, Input.GetAxis(axis));

        //Only the changes are copied, so that the touch buttons keep their own state.
        foreach (string button in buttons)
        {
            if (Input.GetButtonDown(button))
                qInput.SetKey(button);
            else if (Input.GetButtonUp(button))
                qInput.SetKeyUp(button);
        }
    }
}
