// Stand-in for the ad service: prints the ads it would show; a rewarded video counts as played to the end.
using UnityEngine;

public static class AdSystem
{
    public static void ShowInterstitial() { Debug.Log("Interstitial ad"); }

    public static void ShowRewardedVideo(System.Action onFinish, System.Action onFail)
    {
        Debug.Log("Rewarded video ad");
        if (onFinish != null)
            onFinish();
    }
}
