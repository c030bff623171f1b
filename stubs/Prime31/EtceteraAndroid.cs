// Stand-in for Prime31's Etcetera plugin (Android): the toast and the share sheet print what they would show.
using UnityEngine;

public static class EtceteraAndroid
{
    public static void showToast(string text, bool useShortDuration) { Debug.Log("Toast: " + text); }

    public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string imagePath)
    {
        Debug.Log("Share: " + chooserTitle + ": " + subject + ": " + text);
    }
}
