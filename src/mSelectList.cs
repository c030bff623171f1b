/*
 * Builds the scrollable list of Photon rooms from copies of a template button and shows the global
 * player and room counts. UpdateList is static and relies on Start having set the instance; it
 * destroys the previous buttons before it adds new ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class mSelectList : MonoBehaviour
{
	public List<GameObject> roomList = new List<GameObject>();
	public GameObject roomButton;
	public UIScrollView root;
	public UILabel gamePlayers;

	static mSelectList instance;

	void Start()
	{
		instance = this;
		GetCountOfPlayers();
	}

	void GetCountOfPlayers()
	{
		// Reschedules itself every 2 seconds, so the counts keep refreshing for as long as the
		// timer runs.
		vp_Timer.In(2f, delegate () {
			gamePlayers.text = Localization.Get("InGame") + " " + PhotonNetwork.countOfPlayers + "\n" + Localization.Get("InGame2") + " " + PhotonNetwork.countOfRooms;
			GetCountOfPlayers();
		});
	}

	public void UpdateListClick()
	{
		UpdateList();
	}

	public static void UpdateList()
	{
		instance.ClearList();
		RoomInfo[] roomInfoList = PhotonNetwork.GetRoomList();
		for(int i = 0; i < roomInfoList.Length; i++)
		{
			GameObject button = (GameObject)Instantiate(instance.roomButton);
			button.transform.parent = instance.root.transform;
			button.transform.localScale = Vector3.one;
			button.SetActive(true);
			button.GetComponent<mSelectListRoomButton>().AddRoomInfo(roomInfoList[i]);
			// Buttons are stacked 35 units apart starting at y = 90: the first sits at 90, the
			// second at 55 and the fourth at -15.
			button.transform.localPosition = Vector3.up * (90 - 35 * i);
			instance.roomList.Add(button);
		}
	}

	public void UpdateDragList()
	{
		// Resets the scroll view's drag amount to (0, 0).
		instance.root.SetDragAmount(0, 0, false);
	}

	void ClearList()
	{
		for(int i = 0; i < roomList.Count; i++)
		{
			Destroy(roomList[i]);
		}
		roomList.Clear();
	}
}
