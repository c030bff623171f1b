using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Round's messages to one player: a kill is counted on the killer's own phone.
/// </summary>
public class RoundOthers : Photon.MonoBehaviour
{
    public static RoundOthers instance;

    private void Awake()
    {
        instance = this;
    }

    public void UpdateKills(int playerID)
    {
        photonView.RPC("UpdateKillsPhoton", PhotonPlayer.Find(playerID));
    }

    [RPC]
    private void UpdateKillsPhoton()
    {
        ObscuredPrefs.SetInt("Kills", ObscuredPrefs.GetInt("Kills", 0) + 1);
    }
}
