/*
 * Runs the Hunter versus Prop round cycle over Photon, with the master client making the
 * decisions. The master waits for at least two players. StartRound then picks one random Hunter,
 * bumps the room round counter, stores the start time and calls OnCreatePlayer on all clients,
 * which spawn as Hunter or Prop. PhotonCheckPlayers ends the round when no Prop or no Hunter
 * remains. The StopRound event it broadcasts makes each client call StartRound six seconds later,
 * and that call acts only on the master unless one player is left. roundState is synced through
 * OnPhotonSerializeView.
 */
using Prime31;
using System;
using System.Timers;
using UnionAssets.FLE;
using UnityEngine;


public class RoundSystem : Photon.MonoBehaviour
{
    /// <summary>
    /// Each player's Team lives in their custom properties through PlayerCustomPropertiesStatic.
    /// None marks players not yet given a side in a round.
    /// </summary>
    public enum Team { None, SpectateCamera, Hunter, Prop }

    public GameObject player;

    public RoundState roundState;
    /// <summary>
    /// The states run in order: WaitPlayer until two players are present, StartRound while the next
    /// round is pending, PlayRound during play, and EndRound once the master has stopped a round.
    /// </summary>
    public enum RoundState { WaitPlayer, StartRound, PlayRound, EndRound }
    public GameObject mapCamera;

    public Transform spawnHunter;
    public Transform spawnProp;

    //Singltone
    public static RoundSystem instance;

    private void Start()
    {
        //Singltone
        instance = this;

        mapCamera = GameObject.FindGameObjectWithTag("Map Camera");

        spawnHunter = GameObject.FindGameObjectWithTag("Spawn Hunter").transform;
        spawnProp = GameObject.FindGameObjectWithTag("Spawn Prop").transform;

        //Create Player
        player = PhotonNetwork.Instantiate("Player/Controller", Vector3.zero, Quaternion.identity, 0);

        // The master waits as a Prop, while other clients start as spectators at the Hunter spawn.
        if (PhotonNetwork.isMasterClient)
        {
            roundState = RoundState.WaitPlayer;
            ActivationWaitPlayer();
        }
        else
        {
            OnCreateSpectateCamera(spawnHunter.position, spawnHunter.eulerAngles);

            // If the synced state already reads PlayRound, the joining client shows the running
            // round's timer.
            if (roundState == RoundState.PlayRound)
                NGUIRoundSystem.instance.ShowTimeConnectPlayer();
        }

        DispatcherSystem.AddEventListener("StopRound", EndRound);
    }

    #region Player Connected/Disconetect

    private void ActivationWaitPlayer()
    {
        OnWaitPlayer();
        OnCreateProp();
        mapCamera.SetActive(false);
    }

    /// <summary>
    /// Repeats the local "Waiting players" line every 4 s for as long as the state stays
    /// WaitPlayer.
    /// </summary>
    private void OnWaitPlayer()
    {
        OnSendStatusLine(Localization.Get("Waiting players"), true, string.Empty);
        vp_Timer.In(4, delegate ()
        {
            if (roundState == RoundState.WaitPlayer)
                OnWaitPlayer();
        });
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Each client replaces the "@" with the localized text for the key in the third
            // argument, in PhotonSendStatusLine.
            OnSendStatusLine("[00dd2f]" + player.name + " @[-]", false, "Сonnect game");

            // The state moves to StartRound at once, so players joining during the 4 s delay do
            // not schedule a second start.
            if (roundState == RoundState.WaitPlayer && PhotonNetwork.playerList.Length >= 2)
            {
                roundState = RoundState.StartRound;
                vp_Timer.In(4, delegate ()
                {
                    StartRound();
                }
            );
            }
        }
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            OnSendStatusLine("[d01265]" + player.name + " " + Localization.Get("Disconnect") + "[-]", true, string.Empty);
            if (roundState == RoundState.PlayRound)
                CheckPlayers();
        }
    }

    #endregion

    #region Start Rounds

    private void StartRound()
    {
        // Runs on any client through EndRound. With one player left, that client goes back to
        // waiting as a Prop and hides health and time.
        if (PhotonNetwork.playerList.Length <= 1)
        {
            PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.player, Team.None);
            roundState = RoundState.WaitPlayer;
            ActivationWaitPlayer();
            NGUIRoundSystem.instance.healthLabel.gameObject.SetActive(false);
            NGUIRoundSystem.instance.timeLabel.gameObject.SetActive(false);
            return;
        }

        if (PhotonNetwork.isMasterClient)
        {
            //Set Team to All player
            PhotonPlayer[] players = PhotonNetwork.playerList;
            foreach (PhotonPlayer item in players)
                PlayerCustomPropertiesStatic.SetTeam(item, Team.None);

            //Set Team random player
            int randomPlayer = UnityEngine.Random.Range(0, PhotonNetwork.playerList.Length);
            PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.playerList[randomPlayer], Team.Hunter);

            //Set Game State
            roundState = RoundState.PlayRound;
            RoomCustomPropertiesStatic.UpdateRound(PhotonNetwork.room);
            // Each client's NGUIRoundSystem counts down from this stored time.
            RoomCustomPropertiesStatic.SetStartTimeRound(PhotonNetwork.room, (float)PhotonNetwork.time);

            //Active Screen Play Round and Create Player
            photonView.RPC("OnCreatePlayer", PhotonTargets.All);
        }
    }
    #endregion

    /// <summary>
    /// Runs on every client at round start. It resets the HUD, starts the countdown and spawns the
    /// local player as Hunter if chosen. Otherwise it spawns a Prop, which changes the team from
    /// None to Prop.
    /// </summary>
    [RPC]
    private void OnCreatePlayer()
    {
        NGUIRoundSystem.instance.SetActiveCameraAds(false);
        DispatcherSystem.Dispatch("StartRound");
        NGUIRoundSystem.instance.StartRound();
        NGUIRoundSystem.instance.SetActiveHealthAndTime(true);

        if (PlayerCustomPropertiesStatic.GetTeam(PhotonNetwork.player) == Team.Hunter)
            OnCreateHunter();
        else
            OnCreateProp();

        mapCamera.SetActive(false);

        if (PhotonNetwork.isMasterClient)
        {
            // One second after spawning, the master checks whether either side is already empty.
            vp_Timer.In(1f, delegate ()
            {
                CheckPlayers();
            });
        }
    }

    public void OnCreateHunter()
    {
        ControllerSystem.instance.DeactiveAll();
        // Each Hunter is placed up to one unit off the spawn point on x and z.
        ControllerSystem.instance.SetActiveHunter(true, spawnHunter.position + new Vector3(UnityEngine.Random.value, 0, UnityEngine.Random.value));
        ControllerSystem.instance.hunterController.OnFirstHunter();
        PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.player, Team.Hunter);
        NGUIRoundSystem.instance.teamLabel.text = "Hunter";
    }

    public void OnCreateProp()
    {
        ControllerSystem.instance.DeactiveAll();
        ControllerSystem.instance.SetActiveProp(true, spawnProp.position);
        PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.player, Team.Prop);
        NGUIRoundSystem.instance.teamLabel.text = "Prop";
    }

    public void OnCreateSpectateCamera(Vector3 pos, Vector3 rot)
    {
        mapCamera.SetActive(false);

        ControllerSystem.instance.SetActiveSpectateCamera(true, pos, rot);
        PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.player, Team.SpectateCamera);
        NGUIRoundSystem.instance.teamLabel.text = "Camera";
    }

    /// <summary>
    /// A local line appears only on this client. Otherwise the text and a localization key go to
    /// all clients by RPC.
    /// </summary>
    public void OnSendStatusLine(string text, bool isLocal, string localize)
    {
        if (isLocal)
        {
            StatusGUISystem.instance.OnNewLine(text);
        }
        else
        {
            photonView.RPC("PhotonSendStatusLine", PhotonTargets.All, text, localize);
        }
    }

    [RPC]
    private void PhotonSendStatusLine(string text, string localize)
    {
        // With a key, every "@" in the text is replaced by that key's localized string on the
        // receiving client. For example, "Name @" with the key "died" becomes the name followed by
        // that client's localized text.
        if (string.IsNullOrEmpty(localize))
        {
            StatusGUISystem.instance.OnNewLine(text);
        }
        else
        {
            string replace = Localization.Get(localize);

            text = text.Replace("@", replace);

            StatusGUISystem.instance.OnNewLine(text);
        }
    }

    /// <summary>
    /// The dead Hunter becomes a spectator at the given pose. CheckPlayers then sees the changed
    /// team when it checks whether any Hunter remains.
    /// </summary>
    public void DeadHunter(Vector3 pos, Vector3 rot)
    {
        PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.player, Team.SpectateCamera);
        OnCreateSpectateCamera(pos, rot);

        OnSendStatusLine("[0DC4E0]" + PhotonNetwork.player.name + "[-] @", false, "died");

        CheckPlayers();
    }

    /// <summary>
    /// Non-master clients forward the check to the master by RPC, and PhotonCheckPlayers ignores it
    /// anywhere else.
    /// </summary>
    public void CheckPlayers()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonCheckPlayers();
        }
        else
        {
            photonView.RPC("PhotonCheckPlayers", PhotonNetwork.masterClient);
        }
    }

    [RPC]
    public void PhotonCheckPlayers()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Both flags start true and are cleared once a Hunter or Prop is found, so true means
            // none of that team is left. Props are checked first: with no Prop left, the Hunter
            // wins even if no Hunter remains either.
            bool hunter = true;

            bool prop = true;

            PhotonPlayer[] players = PhotonNetwork.playerList;

            for (int i = 0; i < players.Length; i++)
                if (PlayerCustomPropertiesStatic.GetTeam(players[i]) == Team.Hunter)
                {
                    hunter = false;
                    break;
                }

            for (int i = 0; i < players.Length; i++)
                if (PlayerCustomPropertiesStatic.GetTeam(players[i]) == Team.Prop)
                {
                    prop = false;
                    break;
                }

            if (prop) HunterWin();
            else if (hunter) PropWin();
        }
    }

    public void HunterWin()
    {
        OnSendStatusLine("@", false, "Hunter Win");
        StopRound();
    }

    public void PropWin()
    {
        OnSendStatusLine("@", false, "Prop Win");
        StopRound();
    }

    public void StopRound()
    {
        // Only the master broadcasts. The StopRound event then reaches every client's EndRound and
        // NGUIRoundSystem.StopTime through the dispatcher.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("PhotonStopRound", PhotonTargets.All);
            roundState = RoundState.EndRound;
        }
    }

    [RPC]
    public void PhotonStopRound()
    {
        DispatcherSystem.Dispatch("StopRound");
    }

    /// <summary>
    /// The writing side sends roundState on each serialization. Readers overwrite their copy,
    /// including any value they set locally.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(roundState);
        }
        else
        {
            roundState = (RoundState)stream.ReceiveNext();
        }
    }//OnPhotonSerialize()

    #region Chat
    public void OnChat(string text)
    {
        string line = string.Empty;

        // The prefix marks the sender's team with a color tag and a letter: H for Hunter, P for
        // Prop and D for any other team.
        if(PlayerCustomPropertiesStatic.GetTeam(PhotonNetwork.player) == Team.Hunter)
            line += "[0DC4E0][H]";
        else if (PlayerCustomPropertiesStatic.GetTeam(PhotonNetwork.player) == Team.Prop)
            line += "[d01265][P]";
        else
            line += "[ffdc08][D]";

        line += " " + PhotonNetwork.playerName + ":[-] " + text;

        // The sender formats the line once, and every client, the sender included, shows it
        // through ChatSystem.
        photonView.RPC("OnChatPhoton", PhotonTargets.All, line);

        Prime31.PlayGameServices.incrementAchievement("YOUR_ACHIEVEMENT_ID", 1);
    }

    [RPC]
    private void OnChatPhoton(string text)
    {
        ChatSystem.instance.OnNewLine(text);
    }
    #endregion

    /// <summary>
    /// Every client sets the state to StartRound and calls StartRound 6 s later.
    /// </summary>
    private void EndRound()
    {
        roundState = RoundState.StartRound;

        vp_Timer.In(6, delegate ()
        {
            StartRound();
        }
    );
    }

    private bool isPause;
    private Timer pauseTimer;
    /// <summary>
    /// The first pause change starts a single 10 s System.Timers.Timer. When it fires, it reads the
    /// latest pause state; if still paused, it leaves the match and flushes pending Photon commands
    /// at once. Pause changes while the timer runs only update isPause.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        isPause = pauseStatus;

        if (pauseTimer == null)
        {
            pauseTimer = new Timer();
            pauseTimer.Elapsed += delegate (System.Object a, ElapsedEventArgs b)
            {
                pauseTimer.Stop();
                pauseTimer = null;

                if (isPause)
                {
                    PauseSystem.instance.OnExit();
                    PhotonNetwork.networkingPeer.SendOutgoingCommands();
                }
            };
            pauseTimer.Interval = 10000;
            pauseTimer.Enabled = true;
        }
    }
}
