/*
 * Carries one message across a scene load. SendMessage stores the text on a persistent object
 * created on demand, and a later call overwrites it. When scene index 1 loads, the text is shown
 * as a Menu label for 3 s, starting 0.3 s after the load.
 */
using UnityEngine;

public class SendMessageToMenu : MonoBehaviour
{
    private bool isSendMessageText;
    private string sendMessageText;

    private static SendMessageToMenu instance;

    private void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);
    }

    private static void CreateObject()
    {

        // AddComponent runs Awake at once, which sets instance, so SendMessage can use it on the
        // next line.
        if (instance == null)
        {
            GameObject o = new GameObject("SendMessageToMenu");

            o.AddComponent<SendMessageToMenu>();
        }
    }

    public static void SendMessage(string text)
    {
        CreateObject();

        instance.isSendMessageText = true;
        instance.sendMessageText = text;
    }

    private void OnLevelWasLoaded(int level)
    {
        //Menu
        if (level == 1 && isSendMessageText)
        {
            Invoke("SendMessageData", 0.3f);
        }
    }

    private void SendMessageData()
    {
        mSimpleLabel.ShowLabel(sendMessageText, 3, "Menu");
        isSendMessageText = false;
    }
}
