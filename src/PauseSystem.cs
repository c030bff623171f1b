using UnityEngine;

/// <summary>
/// Leaves the game for the Menu. OnExit may come from a timer's thread, so the exit itself runs in the next frame.
/// </summary>
public class PauseSystem : MonoBehaviour
{
    public static PauseSystem instance;

    private bool isExit;

    private void Awake()
    {
        instance = this;
    }

    public void OnExit()
    {
        isExit = true;
    }

    private void Update()
    {
        if (isExit)
        {
            isExit = false;
            DispatcherSystem.ClearEvents();
            PhotonNetwork.LeaveRoom();
            Application.LoadLevel("Menu");
        }
    }
}
