using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Votes to kick a player: each vote goes to the master, who kicks the player once more than half of the others voted.
/// </summary>
public class KickSystem : Photon.MonoBehaviour
{
    public static KickSystem instance;

    private Dictionary<int, List<int>> votes = new Dictionary<int, List<int>>();

    private void Awake()
    {
        instance = this;
    }

    public void StartKickPlayer(PhotonPlayer player)
    {
        photonView.RPC("OnKickVote", PhotonNetwork.masterClient, player.ID, PhotonNetwork.player.ID);
    }

    [RPC]
    private void OnKickVote(int playerID, int voterID)
    {
        PhotonPlayer player = PhotonPlayer.Find(playerID);
        if (!PhotonNetwork.isMasterClient || player == null)
            return;

        if (!votes.ContainsKey(playerID))
            votes[playerID] = new List<int>();

        if (!votes[playerID].Contains(voterID))
            votes[playerID].Add(voterID);

        if (votes[playerID].Count * 2 > PhotonNetwork.playerList.Length - 1)
        {
            votes.Remove(playerID);
            RoundSystem.instance.OnSendStatusLine("[d01265]" + player.name + " @[-]", false, "Kicked");
            PhotonNetwork.CloseConnection(player);
        }
    }
}
