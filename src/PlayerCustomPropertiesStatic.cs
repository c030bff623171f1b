/*
 * Extension methods that keep a player's team, ping and death count in Photon custom properties
 * under the keys "team", "ping" and "deaths". Each setter sends a Hashtable holding only the keys
 * it changes, and each getter falls back to a default (Team.None or 0) when its key is absent.
 */
using UnityEngine;
using System.Collections;

static class PlayerCustomPropertiesStatic {
	
	#region Set/Get, Create, Delete, Update insformation player for PhotonCustomProperties

	/// <summary>
	/// Set the Team player
	/// </summary>
	/// <param name="player">Player</param>
	/// <param name="team">Team value e.g. Team.None</param>
	public static void SetTeam(this PhotonPlayer player, RoundSystem.Team team)
	{
		ExitGames.Client.Photon.Hashtable setTeam = new ExitGames.Client.Photon.Hashtable();
		setTeam["team"] = team;
		player.SetCustomProperties(setTeam); 
	}
	
	/// <summary>
	/// Get the Team player
	/// </summary>
	/// <param name="player">Player</param>
	/// <returns>Returning value Team e.g. Team.None</returns>
	public static RoundSystem.Team GetTeam(this PhotonPlayer player)
	{
		object temp;
		// The stored value is unboxed as int and then cast to Team.
		if(player.customProperties.TryGetValue("team", out temp))
			return (RoundSystem.Team)((int)temp);
		else
			return RoundSystem.Team.None;
	}

	public static void UpdatePing(this PhotonPlayer player)
	{
		ExitGames.Client.Photon.Hashtable setPing = new ExitGames.Client.Photon.Hashtable();
		// The stored value is always the local client's ping, whichever player is passed.
		setPing["ping"] = PhotonNetwork.GetPing();
		player.SetCustomProperties(setPing); 
	}

	public static int GetPing(this PhotonPlayer player)
	{
		object temp;
		if(player.customProperties.TryGetValue("ping", out temp))
			return ((int)temp);
		else
			return 0;
	}

	public static void SetDeaths(this PhotonPlayer player, int deaths)
	{
		ExitGames.Client.Photon.Hashtable setDeaths = new ExitGames.Client.Photon.Hashtable();
		setDeaths["deaths"] = deaths;
		player.SetCustomProperties(setDeaths); 
	}

	public static int GetDeaths(this PhotonPlayer player)
	{
		object temp;
		if(player.customProperties.TryGetValue("deaths", out temp))
			return ((int)temp);
		else
			return 0;
	}

	/// <summary>
	/// Read-modify-write on the cached properties: a stored 2 becomes 3, and a missing key becomes
	/// 1.
	/// </summary>
	public static void UpdateDeaths(this PhotonPlayer player)
	{
		int tempDeaths = 0;
		object temp;
		if(player.customProperties.TryGetValue("deaths", out temp))
		{
			tempDeaths = (int)temp;
		}
		tempDeaths += 1;
		ExitGames.Client.Photon.Hashtable setDeaths = new ExitGames.Client.Photon.Hashtable();
		setDeaths["deaths"] = tempDeaths;
		player.SetCustomProperties(setDeaths);
	}

	/// <summary>
	/// Delete all custom properties for player
	/// </summary>
	/// <param name="player">Player</param>
	public static void DeleteAll(this PhotonPlayer player)
	{
		// Resets team and deaths to defaults instead of removing the keys; ping is left as it is.
		ExitGames.Client.Photon.Hashtable setAll = new ExitGames.Client.Photon.Hashtable();
		setAll["team"] = RoundSystem.Team.None;
		setAll["deaths"] = 0;
		player.SetCustomProperties(setAll); 
	}

	#endregion
}
