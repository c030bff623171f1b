/*
 * Holds the room-creation form: a room-name input seeded with a random "Room N" name and a player
 * limit chosen with a slider. mPhotonSettings reads serverName and maxPlayers through the static
 * instance when it creates the room.
 */
using UnityEngine;

public class mCreateServer : MonoBehaviour
{
	public UIInput serverName;
	public int maxPlayers;
	public UILabel maxPlayersLabel;
	public static mCreateServer instance;

	void Start ()
	{
		instance = this;
		serverName.value = "Room " + Random.Range(0, 999);
	}

	/// <summary>
	/// If the typed name matches a room already in the Photon room list, or is empty, a new random
	/// name replaces it; whichever name results is then passed through BadWordSystem.Replace.
	/// </summary>
	public void OnSubmitServerName()
	{
		string name = serverName.value;
		RoomInfo[] roomInfo = PhotonNetwork.GetRoomList();
		
		for(int i = 0; i < roomInfo.Length; i++)
		{
			if(roomInfo[i].name == name)
			{
				serverName.value = "Room " + Random.Range(0, 999);
				break;
			}
		}

		if(string.IsNullOrEmpty(name))
		{
			serverName.value = "Room " + Random.Range(0, 999);
		}
		serverName.value = BadWordSystem.Replace(serverName.value);
	}

	/// <summary>
	/// Maps the slider position to a limit: exactly 0 gives 4, 0.165 gives 6, 0.35 gives 8, 0.5
	/// gives 10, 0.65 gives 12 and 0.85 gives 14; any other value, such as 1.0 or 0.45, falls
	/// through to 16.
	/// </summary>
	public void SetMaxPlayers()
	{
		if(UIProgressBar.current != null)
		{
			float number = UIProgressBar.current.value;
			int totalNumber = 0;
			if(number != 0)
			{
				if(number < 0.17f && number > 0.16f)
				{
					totalNumber = 6;
				}
				else if(number < 0.4f && number > 0.3f)
				{
					totalNumber = 8;
				}
				else if(number < 0.6 && number > 0.49f)
				{
					totalNumber = 10;
				}
				else if(number < 0.7 && number > 0.6f)
				{
					totalNumber = 12;
				}
				else if(number < 0.9 && number > 0.8f)
				{
					totalNumber = 14;
				}
				else
				{
					totalNumber = 16;
				}
			}
			else
			{
				totalNumber = 4;
			}

			maxPlayersLabel.text = totalNumber.ToString();
			maxPlayers = totalNumber;
		}
	}
}
