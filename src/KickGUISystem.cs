/*
 * Lists the other players in the room as labels the local player can pick to start a kick vote.
 * The local player may start at most one vote per round. Each time the object is enabled, the
 * current labels go back to the pool and the list is rebuilt from PhotonNetwork.playerList. Each
 * label is named after its player's ID, so the selection handler can look the player up.
 */
using UnityEngine;
using System.Collections.Generic;

public class KickGUISystem : MonoBehaviour 
{
    public GameObject target;
    public int nextVoiteRound = 0;
    public Transform parent;
    public List<GameObject> labels;
    public List<GameObject> pool = new List<GameObject>();

    private void OnEnable()
    {
        ClearList();

        CreatePlayerList();
    }

    private void CreatePlayerList()
    {
        PhotonPlayer[] players = PhotonNetwork.playerList;

        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].ID != PhotonNetwork.player.ID)
            {
                GameObject label;
                if (pool.Count != 0)
                {
                    label = pool[pool.Count - 1];
                    pool.RemoveAt(pool.Count - 1);
                }
                else
                {
                    label = (GameObject)Instantiate(target, Vector3.zero, Quaternion.identity);
                }

                label.transform.parent = parent;
                label.transform.localScale = Vector3.one;
                // Rows are spaced 35 units apart from y = 160 by index in playerList, so the local
                // player's slot stays empty. For example, index 0 sits at 160 and index 2 at 90.
                label.transform.localPosition = Vector3.up * (160 - 35 * i);

                label.SetActive(true);
                label.GetComponent<UILabel>().text = players[i].name;
                label.name = players[i].ID.ToString();

                labels.Add(label);
            }
        }
    }

    private void ClearList()
    {
        for (int i = 0; i < labels.Count; i++)
        {
            labels[i].SetActive(false);
            pool.Add(labels[i]);
        }
        labels.Clear();
    }

    /// <summary>
    /// id is a label name, which is the player's ID as set in CreatePlayerList. A vote starts only
    /// when the room round is past nextVoiteRound. Starting one records the current round, so the
    /// next vote is allowed from the following round on.
    /// </summary>
    public void OnSelectKick(string id)
    {
        if(RoomCustomPropertiesStatic.GetRound(PhotonNetwork.room) > nextVoiteRound)
        {
            PhotonPlayer player = PhotonPlayer.Find(int.Parse(id));
            // The player has left since the list was built, so the list is rebuilt and no vote
            // starts.
            if (player == null)
            {
                ClearList();
                CreatePlayerList();
                return;
            }

            nextVoiteRound = RoomCustomPropertiesStatic.GetRound(PhotonNetwork.room);
            KickSystem.instance.StartKickPlayer(player);
        }
        else
        {
            EtceteraAndroid.showToast(Localization.Get("KickNextRound"), true);
        }
    }
}
