/*
 * Handles miscellaneous menu buttons: quitting, opening external pages, native sharing, Google
 * Play Games achievements and leaderboards, and a rewarded video. Start writes the build version
 * into a label.
 */
using UnityEngine;
using Prime31;

public class mOthers : MonoBehaviour
{
	public UILabel versionLabel;
	public UILabel logo;
	int clickLogo;

	void Start()
	{
		versionLabel.text = VersionManager.bundleVersion;
	}

	public void OnExit()
	{
		Application.Quit();
	}

	public void OpenVkontakte()
	{
		Application.OpenURL("https://vk.com/examplestudio");
	}

	public void OpenForum()
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER");
	}

	public void OpenFacebook()
	{
		Application.OpenURL("https://twitter.com/ExampleStudio");
	}

	public void Share()
	{
		// Uses the Android native share sheet with localized share text and title.
		EtceteraAndroid.shareWithNativeShareIntent(Localization.Get("ShareText"), "Prop Hunt Portable", Localization.Get("Share"), null);
	}

	public void OnAchievements()
	{
		PlayGameServices.showAchievements();
	}

	public void OnLeaderboard()
	{
		PlayGameServices.showLeaderboards();
	}

	public void OnShowInterstitial()
	{
	}

	public void OnWatchVideo()
	{
		// FinishVideo is passed as the first callback to AdSystem; the coin reward is granted only
		// inside FinishVideo.
		AdSystem.ShowRewardedVideo(FinishVideo, null);
	}

	void FinishVideo()
	{
		// Adds 30 coins to the stored balance; no coin label is refreshed here, so a visible label
		// keeps showing the old balance until it updates itself.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Coins", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Coins") + 30);
	}
}
