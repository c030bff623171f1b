/*
 * One row of the room list. AddRoomInfo fills in the name, map and player count from a Photon
 * RoomInfo. Clicking a room that is not full rebuilds the map description from the room's
 * properties, stores it in mPhotonSettings, and joins only after mDownloadMap has the bundle
 * ready.
 */
using UnityEngine;

public class mSelectListRoomButton : MonoBehaviour
{
	public UILabel serverName;
	public UILabel mapName;
	public UILabel maxPlayers;
	public UISprite backgroundSprite;
	private RoomInfo room;

	public void AddRoomInfo(RoomInfo r)
	{
		room = r;
		serverName.text = room.name;
		mapName.text = RoomCustomPropertiesStatic.GetMapName(room);
		maxPlayers.text = room.playerCount.ToString() + "/" + room.maxPlayers.ToString();
	}

	void OnClick()
	{
		// A full room ignores the click; the count dates from the last list refresh, so a join can
		// still end in OnPhotonJoinRoomFailed.
		if(room.playerCount != room.maxPlayers)
		{
			mSelectMap.MapClass map = new mSelectMap.MapClass();
			map.mapName = RoomCustomPropertiesStatic.GetMapName(room);
			map.mapUrl = RoomCustomPropertiesStatic.GetMapUrl(room);
			map.mapVersion = RoomCustomPropertiesStatic.GetMapVersion(room);
			mPhotonSettings.instance.selectMap = map;

			mDownloadMap.OnDownloadMap( map, delegate() {
				mPhotonSettings.instance.OnJoinRoom(room);
			});
		}
	}
}
