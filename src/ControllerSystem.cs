/*
 * Keeps one networked player's active rig (hunter, prop or spectate camera) in step on every
 * client. The public Set* and DeactiveAll calls send Photon RPCs to all players or to one target,
 * and the RPC bodies toggle the local objects and record the choice in activeController. The
 * owning copy also drives the NGUIRoundSystem panels and the first-person controller, while other
 * copies only toggle and place the plain GameObjects. When a player joins, the owning copy sends
 * its current prop or hunter pose as JSON so the newcomer's copy can switch on and move into
 * place, and SetMove forwards a move flag to whichever rig is active.
 */
using UnityEngine;

public class ControllerSystem : Photon.MonoBehaviour 
{
	public enum ActiveControllerEnum
	{
		None,
		SpectateCamera,
		Hunter,
		Prop
	}

	/// <summary>
	/// Written only by the RPC handlers and SetActiveSpectateCamera; OnLoadLevel and SetMove read
	/// it to pick what to send or which rig to drive.
	/// </summary>
	public ActiveControllerEnum activeController;
	
	public GameObject hunter;
	public GameObject prop;
	public GameObject spectateCamera;

	public HunterController hunterController;
	public PropController propController;
	public SpectateCamera spectateCameraController;

	public bool isMine;

	/// <summary>
	/// Assigned only by the copy whose view is owned locally, so it refers to this client's own
	/// player.
	/// </summary>
	public static ControllerSystem instance;

	#region Unity Methods

	void Awake()
	{
		isMine = photonView.isMine;
		name = photonView.owner.name;
		if(isMine)
			instance = this;
	}

	void Start()
	{
		// Registers this view ID with ControllersList a tenth of a second after Start rather than
		// at once.
		vp_Timer.In (0.1f, delegate() 
		{
			ControllersList.instance.AddController(photonView.viewID);
		});
	}

	#endregion

	#region Actived Controllers for player

	public void SetActiveHunter(bool isHunter, Vector3 positionHunter)
	{
		photonView.RPC("SetActiveHunterPhoton", PhotonTargets.All, isHunter, positionHunter);
	}

	/// <summary>
	/// Sending to one target changes only that client's copy, so other clients keep their current
	/// activeController.
	/// </summary>
	public void SetActiveHunter(bool isHunter, Vector3 positionHunter, PhotonPlayer target)
	{
		photonView.RPC("SetActiveHunterPhoton", target, isHunter, positionHunter);
	}

	[RPC]
	void SetActiveHunterPhoton(bool isHunter, Vector3 positionHunter)
	{
		// The owner shows the hunter UI and moves its first-person controller, while remote copies
		// show and place the hunter model instead.
		if(isMine)
		{
			NGUIRoundSystem.instance.hunterController.SetActive(isHunter);
			hunterController.m_FPController.ActivateGameObject(isHunter);
			hunterController.m_FPController.SetPosition(positionHunter);
		}
		else
		{
			hunter.SetActive(isHunter);
			hunter.transform.position = positionHunter;
		}
		
		// Passing false sets None rather than restoring any earlier rig.
		if(isHunter)
			activeController = ActiveControllerEnum.Hunter;
		else
			activeController = ActiveControllerEnum.None;
	}

	public void SetActiveProp(bool isProp, Vector3 positionProp)
	{
		photonView.RPC("SetActivePropPhoton", PhotonTargets.All, isProp, positionProp);
	}

	public void SetActiveProp(bool isProp, Vector3 positionProp, PhotonPlayer target)
	{
		photonView.RPC("SetActivePropPhoton", target, isProp, positionProp);
	}

	[RPC]
	void SetActivePropPhoton(bool isProp, Vector3 positionProp)
	{
		if(isProp)
			activeController = ActiveControllerEnum.Prop;
		else
			activeController = ActiveControllerEnum.None;
		
		// Unlike the hunter, the prop object is toggled and placed on every copy, including the
		// owner's.
		prop.SetActive(isProp);
		prop.transform.position = positionProp;

		if(isMine)
		{
			NGUIRoundSystem.instance.propController.SetActive(isProp);
		}
	}

	/// <summary>
	/// Runs only locally, with no RPC, and sets SpectateCamera even when isCamera is false.
	/// </summary>
	public void SetActiveSpectateCamera(bool isCamera, Vector3 position, Vector3 rotation)
	{
		activeController = ActiveControllerEnum.SpectateCamera;

		// False hides the spectate UI panel, and true calls OnActive on the camera controller
		// instead.
		if(!isCamera)
			NGUIRoundSystem.instance.spectateCameraController.SetActive(false);

		else
			spectateCameraController.OnActive();

		spectateCamera.SetActive(isCamera);
		spectateCamera.transform.localPosition = position;
		spectateCamera.transform.localEulerAngles = rotation;
	}

	/// <summary>
	/// The camera and the hunter and spectate panels are cleared locally first; the RPC then hides
	/// hunter and prop on all clients, and the owner hides its prop panel inside it.
	/// </summary>
	public void DeactiveAll()
	{
		spectateCamera.SetActive(false);

		if(isMine)
		{
			NGUIRoundSystem.instance.spectateCameraController.SetActive(false);
			NGUIRoundSystem.instance.hunterController.SetActive(false);
		}

		photonView.RPC("DeactiveAllPhoton", PhotonTargets.All);
	}

	[RPC]
	void DeactiveAllPhoton()
	{
		if(isMine)
		{
			NGUIRoundSystem.instance.propController.SetActive(false);
		}
		hunter.SetActive(false);
		prop.SetActive(false);
		activeController = ActiveControllerEnum.None;
	}

	#endregion

	#region Transmitted information about player for arriving player

	/// <summary>
	/// Fires on every copy, but OnLoadLevel acts only on the owner's copy.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		OnLoadLevel(player);
	}

	void OnLoadLevel(PhotonPlayer player)
	{
		if(isMine)
		{
			print("OnLoadLevel");
			// A prop sends code "0" with the selected prop's pose, name and default rotation, and
			// a hunter sends "1" with its pose and stored skin index (0 if unset); None or
			// SpectateCamera sends nothing.
			if(activeController == ActiveControllerEnum.Prop)
			{
				Boomlagoon.JSON.JSONObject json = new Boomlagoon.JSON.JSONObject();
				json.Add("posX", propController.selectProp.transform.position.x);
				json.Add("posY", propController.selectProp.transform.position.y);
				json.Add("posZ", propController.selectProp.transform.position.z);
				// Rotation travels as the four quaternion components, not Euler angles.
				json.Add("rotX", propController.selectProp.transform.rotation.x);
				json.Add("rotY", propController.selectProp.transform.rotation.y);
				json.Add("rotZ", propController.selectProp.transform.rotation.z);
				json.Add("rotW", propController.selectProp.transform.rotation.w);
				json.Add("name", propController.selectProp.name);
				json.Add("defRotX", propController.selectProp.defaultRotation.x);
				json.Add("defRotY", propController.selectProp.defaultRotation.y);
				json.Add("defRotZ", propController.selectProp.defaultRotation.z);
				photonView.RPC("OnStartSetSettings", player, "0", json.ToString());
			}
			else if(activeController == ActiveControllerEnum.Hunter)
			{
				Boomlagoon.JSON.JSONObject json = new Boomlagoon.JSON.JSONObject();
				json.Add("posX", hunter.transform.position.x);
				json.Add("posY", hunter.transform.position.y);
				json.Add("posZ", hunter.transform.position.z);
				json.Add("rotX", hunter.transform.rotation.x);
				json.Add("rotY", hunter.transform.rotation.y);
				json.Add("rotZ", hunter.transform.rotation.z);
				json.Add("rotW", hunter.transform.rotation.w);
				json.Add("skin", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SelectSkin", 0));
				photonView.RPC("OnStartSetSettings", player, "1", json.ToString());
			}
		}
	}

	[RPC]
	void OnStartSetSettings(string controller, string jsonString)
	{
		print("OnStartSetSettings");
		Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(jsonString);
		// Runs on the joining client; "0" selects the prop branch and any other number the hunter
		// branch, while a non-numeric code makes int.Parse throw.
		if(int.Parse(controller) == 0)
		{
			// The prop is switched on at the origin first, then SetLerpValue carries it to the
			// sent pose.
			SetActivePropPhoton(true, Vector3.zero);
			var newPos = new Vector3((float)json.GetNumber("posX"), (float)json.GetNumber("posY"), (float)json.GetNumber("posZ"));
			var newRot = new Quaternion((float)json.GetNumber("rotX"), (float)json.GetNumber("rotY"), (float)json.GetNumber("rotZ"), (float)json.GetNumber("rotW"));
			var newDefRot = new Vector3((float)json.GetNumber("defRotX"), (float)json.GetNumber("defRotY"), (float)json.GetNumber("defRotZ"));

			propController.SetLerpValue(newPos, newRot, json.GetString("name"), newDefRot);
		}
		else
		{
			// The hunter is activated where it already stands and then lerped to the sent pose.
			SetActiveHunterPhoton(true, hunter.transform.position);
			var newPos = new Vector3((float)json.GetNumber("posX"), (float)json.GetNumber("posY"), (float)json.GetNumber("posZ"));
			var newRot = new Quaternion((float)json.GetNumber("rotX"), (float)json.GetNumber("rotY"), (float)json.GetNumber("rotZ"), (float)json.GetNumber("rotW"));

			hunterController.SetLerpValue(newPos, newRot);
			hunterController.SetSkin((int)json.GetNumber("skin"));
		}
	}

#endregion

#region Move Actived Controller settings

	public void SetMove(bool isMove)
	{
		// With None active the flag is dropped.
		if(activeController == ActiveControllerEnum.Hunter)
		{
			hunterController.SetMove(isMove);
		}
		else if(activeController == ActiveControllerEnum.Prop)
		{
			propController.isMove = isMove;
		}
		else if(activeController == ActiveControllerEnum.SpectateCamera)
		{
			spectateCameraController.isMove = isMove;
		}
	}

	#endregion

}
