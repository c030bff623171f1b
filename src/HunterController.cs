/*
 * Runs one networked hunter in a Photon round. The owning client feeds qInput into the vp_FP
 * controller, camera and weapon each frame, and fires centre-screen raycasts that damage props or
 * cost its own health. OnPhotonSerializeView streams transform, animation axes, grounded and fire
 * state; remote copies store them as targets that LerpStream blends toward, and FixedUpdate pushes
 * the current values into the Animator on every copy. Health, move speed, jump force and damage
 * come from ObscuredPrefs skill levels, reset by OnDefaultValue 0.1 s after each enable. Remote
 * copies replay fire sounds and flashes from the streamed fire flag, while footsteps and skins
 * travel by RPC.
 */
using System;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;
using CodeStage.AntiCheat.ObscuredTypes;
using Random = UnityEngine.Random;

public class HunterController : Photon.MonoBehaviour
{
	public CharacterController m_CharacterController;
	public vp_FPPlayerEventHandler m_FPPlayerEventHandler;
	public vp_FPController m_FPController;
	public vp_FPCamera m_FPCamera;
	public vp_FPWeapon m_FPWeapon;
	
	public Animator m_Animator;
	public Transform m_Transform;
	
	public GameObject[] playerSkins;
	public FireClass fireSettings;
	public MuzzleClass muzzleSettings;
	public FootstepClass footstepSettings;
	public SkinsClass skinSettings;
	
	/// <summary>
	/// Shared throttle: Fire on the owner and the remote sound loop in Update both compare it with
	/// fireSettings.fireRate.
	/// </summary>
	float lastFireTime;
	/// <summary>
	/// Set only on a connected owner and passed to SendDamage; offline it stays 0.
	/// </summary>
	int playerID;
	/// <summary>
	/// Stream targets that LerpStream moves toward; SetLerpValue overwrites them together with the
	/// transform.
	/// </summary>
	Vector3 valuePosition;
	Quaternion valueRotation;
	/// <summary>
	/// Animator inputs applied in FixedUpdate: the owner writes them from input, remote copies
	/// blend them toward the next* values.
	/// </summary>
	float valueHorizontal;
	float valueVertical;
	float valueAimLook;
	bool valueGrounded;
	float nextValueHorizontal;
	float nextValueVertical;
	float nextValueAimLook;
	/// <summary>
	/// Owner sets this from the fire key; remote copies receive it from the stream and use it to
	/// replay shots.
	/// </summary>
	bool isFire;
	bool isDead;
	bool isMuzzle;
	int damageSkill;
	
	RoundSystem roundSystem;
	
	public bool isMove = true;
	/// <summary>
	/// Defaults to true so an offline hunter behaves as its owner; Start overwrites it when
	/// connected.
	/// </summary>
	public bool isMine = true;
	public float lerpSpeed = 5f;
	
	
	/// <summary>
	/// Reset to 100 plus 5 per HealthSkillHunter level in OnDefaultValue.
	/// </summary>
	public ObscuredInt health = 100;
	
	void Start ()
	{
		if (PhotonNetwork.connected) {
			isMine = photonView.isMine;
			if (isMine) {
				playerID = PhotonNetwork.player.ID;	
				RoundSystem.instance.player = gameObject;
			}
		}
		else {
			// With offline mode on, the RPC calls below run locally.
			PhotonNetwork.offlineMode = true;
		}
		
		roundSystem = RoundSystem.instance;
		
		if (isMine)
		{
			for(int i = 0; i < playerSkins.Length; i++)
			{
				playerSkins[i].layer = 12;
			}
			
			m_FPController.enabled = true;
			m_FPCamera.gameObject.SetActive(true);
			
			// Sends the saved skin index (default 0) to every client, this one included; SetSkin
			// ignores indices out of range.
			photonView.RPC("SetSkin", PhotonTargets.All, ObscuredPrefs.GetInt("SelectSkin", 0));
		}
		else
		{
			gameObject.layer = 30;
		}
		
		valuePosition = transform.position;
		damageSkill = ObscuredPrefs.GetInt("DamageSkillHunter", 0);
		
		// UpdateOptions reapplies mouse sensitivity, and HunterAttack unlocks movement after
		// OnFirstHunter has locked it.
		DispatcherSystem.AddEventListener("UpdateOptions", OnUpdateOptions);
		DispatcherSystem.AddEventListener("HunterAttack", () => {
			SetMove(true);
		});
	}
	
	#region KIT
	
	void Update ()
	{
		// A flash stays visible for muzzleSettings.time (0.01 s by default) after timeLast; the
		// owner shows the muzzle transform, remote copies show muzzleSkin.
		if (isMuzzle && muzzleSettings.timeLast + muzzleSettings.time < Time.time)
		{
			isMuzzle = false;
			if (isMine) {
				muzzleSettings.muzzle.gameObject.SetActive(false);	
			}
			else {
				muzzleSettings.muzzleSkin.SetActive(false);
			}
		}
		
		// While the owner's movement is locked, nothing here runs, but FixedUpdate keeps applying
		// the last animator values.
		if (isMove && isMine) {
			InputMove();
			InputJump();
			InputFire();
			InputLook();
			
			AnimatorValue();
		}
		else if (!isMine) {
			
			LerpStream();	
			
			// Remote copies never raycast; they only replay sound and flash at fireRate while the
			// streamed flag is set, so a rate of 0.25 gives about four per second.
			if (isFire && lastFireTime + fireSettings.fireRate < Time.time )
			{
				lastFireTime = Time.time;	
				OnFireSound();
			}
		}
	}
	
	/// <summary>
	/// The footstep callback is attached only for the owner, or when offline, and OnDisable
	/// detaches it under the same test, so repeated enables don't stack it.
	/// </summary>
	void OnEnable ()
	{
		if (PhotonNetwork.connected) {
			if (photonView.isMine) {
				m_FPCamera.BobStepCallback += OnFootstep;
			}
		}
		else {
			m_FPCamera.BobStepCallback += OnFootstep;
		}
		
		OnDefaultValue();
	}
	
	void OnDisable ()
	{
		if (PhotonNetwork.connected) {
			if (photonView.isMine) {
				m_FPCamera.BobStepCallback -= OnFootstep;
			}
		}
		else {
			m_FPCamera.BobStepCallback -= OnFootstep;
		}
	}
	
	void FixedUpdate ()
	{
		m_Animator.SetFloat ("Horizontal", valueHorizontal);
		m_Animator.SetFloat ("Vertical", valueVertical);
		m_Animator.SetFloat ("AimLook", valueAimLook);
		m_Animator.SetBool ("Grounded", valueGrounded);
	}
	#endregion
	
	#region Input
	void InputMove ()
	{	
		m_FPPlayerEventHandler.InputMoveVector.Set(new Vector2(qInput.GetAxis("Horizontal"), qInput.GetAxis("Vertical")));
	}
	
	void InputFire ()
	{
		// Outside PlayRound the flag is cleared, so streamed copies stop their fire loop too.
		if (roundSystem.roundState == RoundSystem.RoundState.PlayRound)
		{
			isFire = qInput.GetKey("Fire");
			
			if (isFire && !isDead)
			{
				Fire();
			}
		}
		else
		{
			isFire = false;	
		}
	}
	
	void InputJump ()
	{	
		if (qInput.GetKey("Jump"))
			m_FPPlayerEventHandler.Jump.TryStart();
		else
			m_FPPlayerEventHandler.Jump.Stop();
	}
	
	void InputLook ()
	{	
		m_FPCamera.m_MouseMove.x = qInput.GetAxis("Mouse X");
		m_FPCamera.m_MouseMove.y = qInput.GetAxis("Mouse Y");
	}
	
	void AnimatorValue ()
	{
		valueHorizontal = qInput.GetAxis ("Horizontal");
		valueVertical = qInput.GetAxis ("Vertical");
		// Pitch is negated and divided by 90, so -45 gives 0.5 and 90 gives -1.
		valueAimLook = -m_FPCamera.Pitch/90;
		valueGrounded = m_CharacterController.isGrounded;
	}
	#endregion
	
	#region Multiplayer
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// The ReceiveNext order must match this SendNext order exactly. On receipt, grounded and
		// fire apply directly, while position, rotation and axes only become lerp targets.
		if (stream.isWriting) {
			stream.SendNext (m_Transform.position);
			stream.SendNext (m_Transform.rotation);
			stream.SendNext (valueHorizontal);
			stream.SendNext (valueVertical);
			stream.SendNext (valueAimLook);
			stream.SendNext (valueGrounded);
			stream.SendNext (isFire);
		} else {
			valuePosition = (Vector3)stream.ReceiveNext ();
			valueRotation = (Quaternion)stream.ReceiveNext ();
			nextValueHorizontal = (float)stream.ReceiveNext ();
			nextValueVertical = (float)stream.ReceiveNext ();
			nextValueAimLook = (float)stream.ReceiveNext ();
			valueGrounded = (bool)stream.ReceiveNext ();
			isFire = (bool)stream.ReceiveNext ();
		}
	}
	
	void LerpStream ()
	{
		// At 60 fps with lerpSpeed 5 the factor is about 0.083, closing roughly 8% of the
		// remaining gap each frame.
		float lerp = Time.deltaTime*lerpSpeed;
	
		m_Transform.position = Vector3.Lerp (m_Transform.position, valuePosition, lerp);
		m_Transform.rotation = Quaternion.Lerp (m_Transform.rotation, valueRotation, lerp);
		valueHorizontal = Mathf.Lerp (valueHorizontal, nextValueHorizontal, lerp);
		valueVertical = Mathf.Lerp (valueVertical, nextValueVertical, lerp);
		valueAimLook = Mathf.Lerp (valueAimLook, nextValueAimLook, lerp);
	}
	#endregion
	
	#region Fire
	void Fire ()
	{
		if ((lastFireTime + fireSettings.fireRate) < Time.time)
		{
			lastFireTime = Time.time;
			
			ApplyRecoil ();
			
			OnFireSound();
			
			Ray ray = m_FPCamera.camera.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0f));
			// RaycastAll returns hits unordered, so they are sorted by distance, and only the
			// nearest two are examined.
			var hits = Physics.RaycastAll (ray).OrderBy (h => h.distance).ToArray ();
			
			if (hits.Length == 1) {
				switch (hits [0].collider.tag)
				{
				// Hitting scenery costs the shooter 5 health; with no skill, 100 health lasts 20
				// such shots before OnDead.
				case "PropScene":
					health -= 5;
					NGUIRoundSystem.instance.healthLabel.text = health.ToString();
					
					if (health <= 0)
					{
						OnDead ();
					}
					break;
				case "Player Prop":
					// Damage goes to the prop controller on the hit object's root, tagged with
					// this shooter's ID and damage skill.
					hits [0].transform.root.GetComponent<ControllerSystem> ().propController.SendDamage (playerID, damageSkill);
					NGUIRoundSystem.HitProps();
					break;
				}
			}
			else if (hits.Length > 1) {
				
				switch (hits [0].collider.tag)
				{
				case "PropScene":
					health -= 5;
					NGUIRoundSystem.instance.healthLabel.text = health.ToString();
					
					if (health <= 0)
					{
						OnDead ();
					}
					break;
				case "Player Prop":
					hits [0].transform.root.GetComponent<ControllerSystem> ().propController.SendDamage (playerID, damageSkill);
					NGUIRoundSystem.HitProps();
					break;
				}
				
				// The second-nearest hit is also damaged if it is a player prop, whatever the
				// first hit was.
				if (hits [1].collider.CompareTag ("Player Prop"))
				{
					hits [1].transform.root.GetComponent<ControllerSystem> ().propController.SendDamage (playerID, damageSkill);
					NGUIRoundSystem.HitProps();
				}
			}
		}
	}
	
	void OnFireSound ()
	{
		fireSettings.source.PlayOneShot(fireSettings.fireSounds[Random.Range(0, fireSettings.fireSounds.Length)]);	

		// Random.value above 0.2 shows a flash on about 80% of shots, with a random roll on the
		// owner's muzzle.
		if(Random.value > 0.2f)
		{
			if (isMine)
			{
				muzzleSettings.muzzle.localEulerAngles = new Vector3(muzzleSettings.muzzle.localEulerAngles.x, muzzleSettings.muzzle.localEulerAngles.y, Random.value*360f);
				muzzleSettings.muzzle.gameObject.SetActive(true);
				isMuzzle = true;
				muzzleSettings.timeLast = Time.time;
			}
			else {
				muzzleSettings.muzzleSkin.SetActive(true);
				isMuzzle = true;
				muzzleSettings.timeLast = Time.time;
			}
		}
	}
	
	void ApplyRecoil ()
	{
		// Springs are reset before the new force is added, so each shot starts its recoil from the
		// reset state.
		m_FPWeapon.ResetSprings (fireSettings.MotionPositionReset, fireSettings.MotionRotationReset, fireSettings.MotionPositionPause, fireSettings.MotionRotationPause);
		
		if (fireSettings.MotionRotationRecoil.z == 0)
		{
			m_FPWeapon.AddForce2 (fireSettings.MotionPositionRecoil, fireSettings.MotionRotationRecoil);
			
			if (fireSettings.MotionPositionRecoilCameraFactor != 0)
			{
				m_FPCamera.AddForce2 (fireSettings.MotionPositionRecoil *fireSettings.MotionPositionRecoilCameraFactor);
			}
		}
		else
		{
			// Scaling by (1,1,0) drops z; a roll of random sign between z*deadZone and z replaces
			// it, e.g. z 10 with dead zone 0.5 gives 5 to 10 either way.
			m_FPWeapon.AddForce2 (fireSettings.MotionPositionRecoil, Vector3.Scale (fireSettings.MotionRotationRecoil, Vector3.one + Vector3.back) + (Random.value < 0.5f ? Vector3.forward : Vector3.back) * Random.Range (fireSettings.MotionRotationRecoil.z * fireSettings.MotionRotationRecoilDeadZone, fireSettings.MotionRotationRecoil.z));
			
			if (fireSettings.MotionPositionRecoilCameraFactor != 0)
			{
				m_FPCamera.AddForce2 (fireSettings.MotionPositionRecoil * fireSettings.MotionPositionRecoilCameraFactor);
			}
			
			if (fireSettings.MotionRotationRecoilCameraFactor != 0)
			{
				// The camera roll draws its own random magnitude and sign, independent of the
				// weapon roll.
				m_FPCamera.AddRollForce (Random.Range (fireSettings.MotionRotationRecoil.z * fireSettings.MotionRotationRecoilDeadZone, fireSettings.MotionRotationRecoil.z) * fireSettings.MotionRotationRecoilCameraFactor * (Random.value < 0.5f ? 1f : -1f));
			}
		}
	}
	#endregion
	
	#region Footstep
	void OnFootstep ()
	{
		// Triggered by camera bob steps on the owner and sent to all clients, so every copy plays
		// the step.
		photonView.RPC("Footstep", PhotonTargets.All);
	}
	
	[RPC]
	void Footstep ()
	{
		// The owner checks grounding locally; remote copies play without that check.
		if (isMine)
		{
			if (m_CharacterController.isGrounded) {
				footstepSettings.source.pitch = Random.Range (footstepSettings.pitch.x, footstepSettings.pitch.y);
				footstepSettings.source.clip = footstepSettings.sounds [Random.Range (0, footstepSettings.sounds.Length)];
				footstepSettings.source.Play ();
			}	
		}
		else {
			footstepSettings.source.pitch = Random.Range (footstepSettings.pitch.x, footstepSettings.pitch.y);
			footstepSettings.source.clip = footstepSettings.sounds [Random.Range (0, footstepSettings.sounds.Length)];
			footstepSettings.source.Play ();
		}
	}
	#endregion
	
	#region Hit
	public void OnDead()
	{ 
		// Only the owner dies locally: isDead blocks Fire until OnDefaultValue clears it, the
		// death is reported and counted, and the hunter is deactivated.
		if (isMine)
		{
			isDead = true;
			
			RoundSystem.instance.DeadHunter(m_Transform.localPosition, m_Transform.localEulerAngles);
			PlayerCustomPropertiesStatic.UpdateDeaths(PhotonNetwork.player);
			
			ControllerSystem.instance.SetActiveHunter(false, Vector3.zero);
		}
	}
	#endregion
	
	/// <summary>
	/// Zeroes the animation axes and locks input until the HunterAttack event calls SetMove(true).
	/// </summary>
	public void OnFirstHunter()
	{
		valueHorizontal = 0f;
		valueVertical = 0f;
		
		SetMove(false);	
	}
	
	#region DefaultValue
	void OnDefaultValue()
	{
		// Delayed 0.1 s after enable; all reset happens inside the timer.
		vp_Timer.In(0.1f, () => {
			if (photonView.isMine)
			{
				OnUpdateOptions();
				
				// E.g. skill levels of 4 health, 10 speed and 10 jump give 120 health, 0.27
				// acceleration and 0.165 jump force.
				health = 100 + (5 * ObscuredPrefs.GetInt("HealthSkillHunter", 0));
				m_FPController.MotorAcceleration = 0.18f + (0.009f * ObscuredPrefs.GetInt("SpeedSkillHunter", 0));
				m_FPController.MotorJumpForce = 0.11f + (0.0055f * ObscuredPrefs.GetInt("JumpSkillHunter", 0));
				
				isFire = false;
				isDead = false;
				isMuzzle = false;
	
				if (isMine) {
					NGUIRoundSystem.instance.healthLabel.text = health.ToString();
				}
				muzzleSettings.muzzle.gameObject.SetActive(false);
				muzzleSettings.muzzleSkin.SetActive(false);
			}
		});
	}
	#endregion
	
	#region Custom
	/// <summary>
	/// Snaps the transform and the lerp targets together, so LerpStream does not pull a remote copy
	/// back to its old spot.
	/// </summary>
	public void SetLerpValue (Vector3 pos, Quaternion rot)
	{
		m_Transform.position = pos;
		m_Transform.rotation = rot;
		
		valuePosition = pos;
		valueRotation = rot;
	}
	
	public void SetMove (bool move)
	{
		isMove = move;
		
		// Update stops writing input while movement is locked, so fire, mouse and move inputs are
		// zeroed here to keep the controller from replaying the last values.
		if (!isMove){
			isFire = false;
			m_FPCamera.m_MouseMove = Vector2.zero;
			m_FPPlayerEventHandler.InputMoveVector.Set(Vector2.zero);
		}
	}
	
	void OnUpdateOptions ()
	{
		Vector2 mouse = Vector2.zero;
		// The stored level (default 3) is doubled, giving a sensitivity of 6 per axis by default.
		mouse.x = PlayerPrefs.GetInt("Mouse X", 3)*2;
		mouse.y = PlayerPrefs.GetInt("Mouse Y", 3)*2;
		
		m_FPCamera.MouseSensitivity = mouse;
	}
	
	[RPC]
	public void SetSkin(int skin)
	{
		// The index arrives by RPC, so a null array or out-of-range index is dropped.
		if (skinSettings.skinsModel == null || skin < 0 || skin >= skinSettings.skinsModel.Length)
		{
			return;
		}
		
		skinSettings.model.material = skinSettings.skinsModel[skin];
	}
	#endregion
	
	#region Class
	/// <summary>
	/// Recoil and rate settings read by Fire and ApplyRecoil; fireRate is the minimum number of
	/// seconds between shots.
	/// </summary>
	[Serializable]
	public class FireClass
	{
		public AudioClip[] fireSounds;
		public AudioSource source;
		
		public float fireRate = 0.25f;
		
		public Vector3 MotionPositionRecoil = new Vector3(0f, 0f, -0.035f);
		public Vector3 MotionRotationRecoil = new Vector3(-10f, 0f, 0f);
		public float MotionRotationRecoilDeadZone = 0.5f;
		public float MotionPositionReset = 0.5f;
		public float MotionRotationReset = 0.5f;
		public float MotionPositionPause = 1.0f;
		public float MotionRotationPause = 1.0f;
		public float MotionDryFireRecoil = -0.1f;
		public float MotionRotationRecoilCameraFactor;
		public float MotionPositionRecoilCameraFactor;
		public float MotionRecoilDelay;
	}
	
	[Serializable]
	public class MuzzleClass
	{
		public Transform muzzle;
		public GameObject muzzleSkin;
		public float timeLast;
		public float time = 0.01f;
	}
	
	[Serializable]
	public class FootstepClass{
		public AudioClip[] sounds;
		public AudioSource source;
		
		/// <summary>
		/// Footstep pitch is drawn between x (minimum) and y (maximum).
		/// </summary>
		public Vector2 pitch = new Vector2(1f, 1.5f);
	}
	
	[Serializable]
	public class SkinsClass{
		public Material[] skinsModel;
		public Renderer model;
	}
	#endregion
}
