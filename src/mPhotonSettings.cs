/*
 * Drives the menu's Photon connection and room flow. OnConnectToPhoton connects to the region and
 * app ID picked in mSelectRegion and mSelectServer, and reconnects only when that choice has
 * changed; Photon callbacks then refresh the room list or report errors. OnCreateRoom and
 * OnJoinRoom run once the map bundle is ready, and OnJoinedRoom loads the scene named after
 * selectMap, so selectMap must be set before either call.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;

public class mPhotonSettings : MonoBehaviour
{
	/// <summary>
	/// -1 means no current connection, so any choice differs from it and the next OnConnectToPhoton
	/// connects.
	/// </summary>
	public int selectServer = -1;
	public int selectRegion = -1;
	public string[] selectServerID;
	public string[] regions;
	public mSelectMap.MapClass selectMap;
	public static mPhotonSettings instance;

	void Awake()
	{
		instance = this;
		PhotonNetwork.automaticallySyncScene = true;
	}

	public void OnConnectToPhoton()
	{
		// If the region and server match the current connection, no reconnect happens and the
		// PlayGame panel opens directly.
		if(selectRegion != mSelectRegion.instance.selectRegion ||
		   mSelectServer.instance.selectServer != selectServer)
		{
			if(PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			selectRegion = mSelectRegion.instance.selectRegion;
			selectServer = mSelectServer.instance.selectServer;
			mSimpleLabel.ShowLabel( Localization.Get("Connecting...") );
			
			// The connect runs 0.5 seconds after any Disconnect above, and the selection is read
			// again at that moment, so a change made in the meantime is the one used.
			vp_Timer.In(0.5f, delegate()
			            {
				selectRegion = mSelectRegion.instance.selectRegion;
				selectServer = mSelectServer.instance.selectServer;
				PhotonNetwork.ConnectToMaster(regions[selectRegion], 5055, selectServerID[selectServer], VersionManager.bundleVersion);
			});
			// An interstitial is shown after a random delay between 0 and 1 second.
			vp_Timer.In(Random.value, delegate()
			            {
				AdSystem.ShowInterstitial();
			});
		}
		else
		{
			mPanelSystem.Show("PlayGame");
		}
	}

	void OnConnectedToPhoton()
	{
		mSimpleLabel.HideLabel("PlayGame");
		// The room list is rebuilt one second after connecting rather than right away.
		vp_Timer.In(1f, delegate () {
			mSelectList.UpdateList();
		});
	}

	void OnDisconnectedFromPhoton()
	{
		mSimpleLabel.ShowLabel( Localization.Get("No network connecting"), 2f, "Menu");
		// Resetting to -1 makes the next OnConnectToPhoton reconnect even if the same region and
		// server are chosen again.
		selectRegion = -1;
		selectServer = -1;
	}

	void OnFailedToConnectToPhoton( StatusCode status )
	{
		mSimpleLabel.ShowLabel( status.ToString(), 2f, "Menu" );
	}

	public void OnCreateRoom()
	{
		PhotonNetwork.playerName = ObscuredPrefs.GetString("Nick");
		mSimpleLabel.ShowLabel( Localization.Get("Loading...") );
		selectMap = mSelectMap.instance.selectMap;

		string roomName = mCreateServer.instance.serverName.value;
		int maxplayers = mCreateServer.instance.maxPlayers;

		// Map name, URL and version are stored as room properties; mSelectListRoomButton reads
		// them back so that joiners load the same bundle.
		ExitGames.Client.Photon.Hashtable roomHT = RoomCustomPropertiesStatic.CreateRoomHashtable(PhotonNetwork.room, selectMap.mapName, selectMap.mapUrl, selectMap.mapVersion);
		// Creates a visible, open room with the player limit chosen on the mCreateServer slider.
		PhotonNetwork.CreateRoom(roomName, true, true, maxplayers, roomHT, null);

		if(Prime31.PlayGameServices.isSignedIn())
		{
			Prime31.PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER", true);
		}
	}

	void OnJoinedRoom()
	{
		// Dispatcher listeners are cleared before the level named after the map is loaded.
		DispatcherSystem.ClearEvents();
		Application.LoadLevel( selectMap.mapName );
	}

	public void OnJoinRoom( RoomInfo roomInfo )
	{
		PhotonNetwork.playerName = ObscuredPrefs.GetString("Nick");
		mSimpleLabel.ShowLabel( Localization.Get("Loading...") );
		
		PhotonNetwork.JoinRoom( roomInfo.name );
	}

	void OnPhotonJoinRoomFailed()
	{
		mSimpleLabel.ShowLabel( Localization.Get("The server is full"), 2f, "Menu" );
	}
}
