/*
 * Drives the round HUD: a wait countdown, then the round countdown. Both are measured from the
 * round start time stored in the room properties against Photon's shared clock. When the wait
 * ends, it dispatches HunterAttack and switches to the round timer. When the round timer runs out,
 * only the master client declares a prop win through RoundSystem. A StopRound event halts both
 * timers. It also positions the time label for the banner state and flashes the hit sprite.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class NGUIRoundSystem : MonoBehaviour 
{
    //Time
    [Header("Time")]
    public float roundTime = 255;
    public float waitTime = 15;
    private bool enableRoundTime;
    private bool enableWaitTime;
    private float photonStartTimeRound;

    //Display
    [Header("Display")]
    public UILabel healthLabel;
    public UILabel timeLabel;
    public UILabel teamLabel;
    public GameObject waitSprite;

    //Controller (For change skin)
    [Header("Controllers")]
    public GameObject hunterController; 
    public GameObject propController;
    public GameObject spectateCameraController;

    //Other
    [Header("Others")]
    public bool isShowSimpleBanner;
    public UILabel playerNameLabel;
    public UISprite hitSprite;
    public Holoville.HOTween.Tweener hitSpriteTweener;

    //Singltone
    public static NGUIRoundSystem instance;
    private void Awake()
    {
        instance = this;
    }

	private void Start () 
    {
        DispatcherSystem.AddEventListener("StopRound", StopTime);
	}
	
	private void Update () 
    {
        if (enableRoundTime)
        {
            // Both countdowns start from the same time, so the round timer includes the wait. With
            // the defaults of 255 and 15, the label reads 4:00 when the wait ends and 0:00 at 255
            // s after the start.
            float tRound = photonStartTimeRound + roundTime - (float)PhotonNetwork.time;
            int tSecondsR = Mathf.FloorToInt(tRound % 60);
            int tMinutesR = Mathf.FloorToInt(tRound / 60);
            timeLabel.text = tMinutesR.ToString("0") + ":" + tSecondsR.ToString("00");
            // The 0.5 s margin ends the round while the label shows 0:00 rather than waiting for a
            // negative value. Non-master clients just stop counting.
            if (tRound <= 0.5f)
            {
                enableRoundTime = false;
                if(PhotonNetwork.isMasterClient)
                    RoundSystem.instance.PropWin();
            }
        }

        if (enableWaitTime)
        {
            float tWait = photonStartTimeRound + waitTime - (float)PhotonNetwork.time;
            int tSecondsW = Mathf.FloorToInt(tWait % 60);
            // Only seconds are shown, in the form 0:ss.
            timeLabel.text = "0:" + tSecondsW.ToString("00");
            if (tWait <= 0.5f)
            {
                enableWaitTime = false;
                enableRoundTime = true;
                waitSprite.SetActive(false);

                DispatcherSystem.Dispatch("HunterAttack");
            }
        }
	}

    public void StartRound()
    {
        // Reads the start time written by RoundSystem.StartRound, so it relies on the master
        // client having set it first.
        photonStartTimeRound = RoomCustomPropertiesStatic.GetStartTimeRound(PhotonNetwork.room);

        enableWaitTime = true;

        //Set team label
        teamLabel.text = PlayerCustomPropertiesStatic.GetTeam(PhotonNetwork.player).ToString();

        // The team is compared by its enum name, as written into teamLabel above. Hunters get the
        // wait sprite and an interstitial 1–2 s later; props do neither.
        if (teamLabel.text == "Hunter") 
        {
            vp_Timer.In(Random.value + 1, delegate()
            {
                AdSystem.ShowInterstitial();
            }
        );
            waitSprite.SetActive(true);
        }
        else
        {
            waitSprite.SetActive(false);
        }
    }

    public void SetActiveHealthAndTime(bool active)
    {
        timeLabel.gameObject.SetActive(active);
        healthLabel.gameObject.SetActive(active);
    }

    private void StopTime()
    {
        enableRoundTime = false;
        if (enableWaitTime)
        {
            enableWaitTime = false;
            waitSprite.SetActive(false);
        }
    }

    /// <summary>
    /// For a client that joins mid-round, this restarts the wait countdown from the room's start
    /// time. If the wait is already over, the next Update switches straight to the round timer and
    /// dispatches HunterAttack.
    /// </summary>
    public void ShowTimeConnectPlayer()
    {
        photonStartTimeRound = RoomCustomPropertiesStatic.GetStartTimeRound(PhotonNetwork.room);

        enableWaitTime = true;

        timeLabel.gameObject.SetActive(true);
    }

    public void SetActiveCameraAds(bool showBanner)
    {
        //If developer and VIP
        if (ObscuredPrefs.GetBool("IsDeveloper") && ObscuredPrefs.GetBool("IsVIP")) return;

        isShowSimpleBanner = showBanner;

        if (showBanner)
            timeLabel.transform.localPosition = new Vector3(0f, -95f, 0f);
        else
            timeLabel.transform.localPosition = new Vector3(0f, -138f, 0f);
    }

    /// <summary>
    /// Goes through the static instance, so the scene's NGUIRoundSystem must have run Awake. Any
    /// running fade is killed first, so repeated hits restart the 1 s fade from full alpha.
    /// </summary>
    public static void HitProps()
    {
        if (instance.hitSpriteTweener != null)
            instance.hitSpriteTweener.Kill();
        instance.hitSprite.alpha = 1f;
        instance.hitSpriteTweener = Holoville.HOTween.HOTween.To(instance.hitSprite, 1, "alpha", 0);
    }
}
