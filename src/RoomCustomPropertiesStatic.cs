using UnityEngine;
using System.Collections;

static class RoomCustomPropertiesStatic
{
	#region Set/Get, Create, Delete, Update information round for PhotonCustomProperties

	/// <summary>
	/// Writes the same "counterRound" key that GetRound and UpdateRound read.
	/// </summary>
	public static void SetRound(this Room room, int round)
	{
		ExitGames.Client.Photon.Hashtable setRound = new ExitGames.Client.Photon.Hashtable();
		setRound["counterRound"] = round;
		room.SetCustomProperties(setRound); 
	}

	/// <summary>
	/// Get the Count Rounds
	/// </summary>
	/// <param name="room">Room info</param>
	/// <returns>Returning value count Round e.g. 3</returns>
	public static int GetRound(this Room room)
	{
		object temp;
		if(room.customProperties.TryGetValue("counterRound", out temp))
			return ((int)temp);
		else
			return 0;
	}

	/// <summary>
	/// This method is +1
	/// </summary>
	/// <param name="room">Room</param>
	public static void UpdateRound(this Room room)
	{
		int tempRound = 0;
		object temp;
		if(room.customProperties.TryGetValue("counterRound", out temp))
		{
			tempRound = (int)temp;
		}
		// Counts up from the locally cached value. A missing key gives 1, and 3 gives 4.
		tempRound += 1;
		ExitGames.Client.Photon.Hashtable setRound = new ExitGames.Client.Photon.Hashtable();
		setRound["counterRound"] = tempRound;
		room.SetCustomProperties(setRound);
	}

	/// <summary>
	/// Get the Nam of Map
	/// </summary>
	/// <param name="room">Room info</param>
	/// <returns>Returning value Map Name e.g. Map (10)</returns>
	public static string GetMapName(this RoomInfo room)
	{
		object temp;
		if(room.customProperties.TryGetValue("mapName", out temp))
			return ((string)temp);
		else
			return string.Empty;
	}

	/// <summary>
	/// Get the Url to download last Map
	/// </summary>
	/// <param name="room">Room info</param>
	/// <returns>Returning value URL e.g. www.google.com</returns>
	public static string GetMapUrl(this RoomInfo room)
	{
		object temp;
		if(room.customProperties.TryGetValue("mapUrl", out temp))
			return ((string)temp);
		else
			return string.Empty;
	}

	/// <summary>
	/// Get the Version of Map
	/// </summary>
	/// <param name="room">Room info</param>
	/// <returns>Returning value Map version e.g. 1</returns>
	public static int GetMapVersion(this RoomInfo room)
	{
		object temp;
		if(room.customProperties.TryGetValue("mapVersion", out temp))
			return ((int)temp);
		else
			return 0;
	}

	/// <summary>
	/// Create Hashtable with the map settings of the room
	/// </summary>
	/// <param name="mapName">Name of Map</param>
	/// <param name="url">Link for download Map</param>
	/// <param name="version">Version of Map</param>
	/// <returns>Return Hastable with map name, url and version</returns>
	public static ExitGames.Client.Photon.Hashtable CreateRoomHashtable(this RoomInfo room, string mapName, string url, int version)
	{
		ExitGames.Client.Photon.Hashtable roomCustom = new ExitGames.Client.Photon.Hashtable();
		roomCustom["mapName"] = mapName;
		roomCustom["mapUrl"] = url;
		roomCustom["mapVersion"] = version;
		return roomCustom;
	}

	/// <summary>
	/// Set the start time round
	/// </summary>
	/// <param name="room">Room</param>
	/// <param name="startTime">Time now</param>
	public static void SetStartTimeRound(this Room room, float startTime)
	{
		ExitGames.Client.Photon.Hashtable setTime = new ExitGames.Client.Photon.Hashtable();
		setTime["startTime"] = startTime;
		room.SetCustomProperties(setTime); 
	}

	/// <summary>
	/// Get the start time round
	/// </summary>
	/// <param name="room">Room info</param>
	/// <returns>Returning value time start time e.g. 0.0023f</returns>
	public static float GetStartTimeRound(this Room room)
	{
		object temp;
		if(room.customProperties.TryGetValue("startTime", out temp))
			return ((float)temp);
		else
			return 0f;
	}

	#endregion
}
