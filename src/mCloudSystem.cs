/*
 * Backs up the player's progress to a Google Play Games saved snapshot and restores it. OnSaveData
 * reads coins, kills, skill levels, the chosen skin and twelve skin-purchase flags from
 * ObscuredPrefs, writes them as JSON text and saves the UTF-8 bytes under one fixed snapshot name.
 * OnLoadData requests that same snapshot, and the success handler parses the JSON and writes each
 * value back into ObscuredPrefs. Results arrive through GPGManager events, which are subscribed
 * only while the component is enabled, and each handler updates the status label shown during the
 * request.
 */
using Prime31;
using UnityEngine;
using Boomlagoon.JSON;
using System.Text;

public class mCloudSystem : MonoBehaviour
{

	/// <summary>
	/// Handlers are attached here and detached in OnDisable, so a disabled component stops
	/// receiving snapshot callbacks; both methods must list the same four events or a handler would
	/// stay attached or be added twice.
	/// </summary>
	void OnEnable()
	{
		GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
		GPGManager.loadSnapshotFailedEvent += loadSnapshotFailedEvent;
		GPGManager.saveSnapshotSucceededEvent += saveSnapshotSucceededEvent;
		GPGManager.saveSnapshotFailedEvent += saveSnapshotFailedEvent;
	}
	void OnDisable()
	{
		GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceededEvent;
		GPGManager.loadSnapshotFailedEvent -= loadSnapshotFailedEvent;
		GPGManager.saveSnapshotSucceededEvent -= saveSnapshotSucceededEvent;
		GPGManager.saveSnapshotFailedEvent -= saveSnapshotFailedEvent;
	}
	/// <summary>
	/// The Cloud panel opens only when already signed in; otherwise sign-in starts, and nothing
	/// here reopens the panel afterwards, so the player presses again.
	/// </summary>
	public void OnCloudClick()
	{
		if(PlayGameServices.isSignedIn())
		{
			mPanelSystem.Show("Cloud");
		}
		else
		{
			PlayGameServices.authenticate();
		}
	}

	/// <summary>
	/// Only shows the loading label and starts the request; the data arrive later in
	/// loadSnapshotSucceededEvent, or an error arrives in loadSnapshotFailedEvent.
	/// </summary>
	public void OnLoadData()
	{
		mSimpleLabel.ShowLabel(Localization.Get("Loading..."));
		PlayGameServices.loadSnapshot( "PropHuntPortable" );
	}

	public void OnSaveData()
	{
		// Every key written here must match the key read back in loadSnapshotSucceededEvent; a key
		// renamed on one side only breaks the round trip for that value.
		JSONObject root = new JSONObject();
		// TimeSave is stored but is not read back on load.
		root.Add("TimeSave", System.DateTime.Now.ToString("MM/dd/yyyy H:mm:ss") );
		root.Add("Coins", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Coins", 0) );
		root.Add("Kills", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Kills", 0));

		root.Add("HealthSkillHunter", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HealthSkillHunter", 0));
		root.Add("SpeedSkillHunter", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SpeedSkillHunter", 0));
		root.Add("JumpSkillHunter", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("JumpSkillHunter", 0));
		root.Add("DamageSkillHunter", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DamageSkillHunter", 0));
		root.Add("SelectSkin", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SelectSkin", 0));
		// i runs from 1 to 12, so BuySkin1 through BuySkin12 are saved; the load loop uses the
		// same bounds.
		for(int i = 1; i < 13; i++)
		{
			root.Add("BuySkin" + i, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("BuySkin"+i, false));
		}

		root.Add("HealthSkillProps", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HealthSkillProps", 0));
		root.Add("SpeedSkillProps", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SpeedSkillProps", 0));
		root.Add("JumpSkillProps", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("JumpSkillProps", 0));

		string rootString = root.ToString();

		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		byte[] buffer = encoding.GetBytes( rootString );

		// The MostRecentlyModified policy means that when two devices hold conflicting snapshots,
		// the more recently modified one is kept.
		PlayGameServices.saveSnapshot( "PropHuntPortable", true, buffer, string.Empty, GPGSnapshotConflictPolicy.MostRecentlyModified );
	}

	void loadSnapshotSucceededEvent( GPGSnapshot snapshot )
	{
		mSimpleLabel.HideLabel("Account");

		string root = System.Text.Encoding.Default.GetString(snapshot.snapshotData);
		print (root);

		// An empty snapshot decodes to an empty string and is skipped, which leaves all local
		// prefs untouched.
		if(!string.IsNullOrEmpty(root))
		{
			JSONObject jsonRoot = JSONObject.Parse(root);

			// A null parse result likewise overwrites nothing.
			if(jsonRoot != null)
			{
				// JSON numbers come back as doubles and the cast truncates them to int.
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Coins", (int)jsonRoot.GetNumber("Coins") );
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Kills", (int)jsonRoot.GetNumber("Kills"));
				
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HealthSkillHunter", (int)jsonRoot.GetNumber("HealthSkillHunter"));
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SpeedSkillHunter", (int)jsonRoot.GetNumber("SpeedSkillHunter"));
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("JumpSkillHunter", (int)jsonRoot.GetNumber("JumpSkillHunter"));
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("DamageSkillHunter", (int)jsonRoot.GetNumber("DamageSkillHunter"));
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SelectSkin", (int)jsonRoot.GetNumber("SelectSkin"));
				for(int i = 1; i < 13; i++)
				{
					// Skin flags are written only when their key is present, so a skin bought
					// locally but absent from the snapshot stays bought; the numeric values above
					// and below are overwritten without such a check.
					if(jsonRoot.ContainsKey("BuySkin"+i))
					{
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("BuySkin"+i, jsonRoot.GetBoolean("BuySkin"+i));
					}
				}

				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HealthSkillProps", (int)jsonRoot.GetNumber("HealthSkillProps"));
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SpeedSkillProps", (int)jsonRoot.GetNumber("SpeedSkillProps"));
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("JumpSkillProps", (int)jsonRoot.GetNumber("JumpSkillProps"));
			}
		}
	}


	/// <summary>
	/// A failure shows the error text for 2 seconds, passing the same "Account" argument that the
	/// success handlers give to HideLabel.
	/// </summary>
	void loadSnapshotFailedEvent( string error )
	{
		mSimpleLabel.ShowLabel("Error: " + error, 2f, "Account");
	}

	void saveSnapshotSucceededEvent()
	{
		mSimpleLabel.HideLabel("Account");
	}


	void saveSnapshotFailedEvent( string error )
	{
		mSimpleLabel.ShowLabel("Error: " + error, 2f, "Account");
	}
}
