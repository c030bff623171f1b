using UnityEngine;
using UnionAssets.FLE;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Отвечает за контроль над предметом, владельцем которого является игрок.
/// Смена предмета, перемещение предмета, смена обзора камеры.
/// </summary>
public class PropController : Photon.MonoBehaviour
{
	/// <summary>
	/// Start assigns this on every controller while connected, so it refers to the one whose Start
	/// ran last.
	/// </summary>
	public static PropController instance;//Переменная для доступа к скрипту.
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt health = 100;//Значение текущего здоровья.
	public float lerpSpeed = 5;//Интерполяция, если синхронизация PhotonView равна Unreliable On Change.
	public bool isMine;//Является ли автором предмета данный игрок.
	public bool isMove;//Может ли передвигаться игрок.
	/// <summary>
	/// Start always resets this to false. When it is true, RPCs are replaced by direct local calls.
	/// </summary>
	public bool isEditor;//Запускается ли игра в эмуляторе.

	[System.Serializable]
	public class DefaultPropClass
	{
		public string name;
		
		public GameObject gameObject;//Стандартно выбранный предмет.
		public Rigidbody rigidbody;//Физика данного предмета.
		public Transform transform;//Позиция в пространстве данного предмета.
		public Transform propPoint;//Позиция для камеры.
		public Vector2 damage;//Урон данного предмета.
		public Vector3 defaultRotation;//Стандартная позиция данного предмета.
	}

	[System.Serializable]
	public class SelectPropClass
	{
		public string name;//Имя данного предмета.

		public GameObject gameObject;//Выбранный предмет.
		public Transform transform;//Позиция в пространстве выбранного предмета.
		public Rigidbody rigidbody;//Физика выбранного предмета.
		public Vector2 damage;//Урон выбранного предмета.
		public Vector3 defaultRotation;//Стандартная позиция выбранного предмета.
	}

	[System.Serializable]
	public class CameraClass
	{
		public Transform camera;//Камера.
		public Transform propParent;//Родитель масива предметов.
		public Transform propPoint;//Позиция для камеры.
		public Vector3 propPointPosition;//Позиция для камеры.
		public LayerMask layerMask;//Маска слоя для камеры.
		/// <summary>
		/// Yaw and pitch in degrees, accumulated from mouse input each LateUpdate.
		/// </summary>
		public float x = 0f;
		public float y = 0f;
		/// <summary>
		/// Working distance for the current frame. It is clamped and shortened by hits, so distance
		/// itself is never changed in this class.
		/// </summary>
		public float lastDistance = 0;
		public float distance = 5; //Начальное расстояние до объекта.
		public float xSpeed = 120f; //Скорость Х.
		public float ySpeed = 120f; //Скорость У.
		public float yMinLimit = -20f; //Минимальная граница У.
		public float yMaxLimit = 80f; //Максимальная граница У.
		public float distanceMin = .5f; //Минимальное расстояние до объекта.
		public float distanceMax = 15f; //Максимальное расстояние до объекта.
	}

	[System.Serializable]
	public class ControllerClass
	{
		public bool grounded;//На земле ли игрок.

		public float maxSpeed = 7; //Макс скорость.
		public float force = 8; //Сила перемещения рекомендуетс кратна maxSpeed.
		public float jumpSpeed = 5; //Сила прыжка.
		public float jumpDistance = 0.6f; //Регулировка прыжков чтобы не прыгал в игру или от стен.
	}

	/// <summary>
	/// One cached prop instance per name. OnCreateProp adds entries and this class never removes
	/// them.
	/// </summary>
	[System.Serializable]
	public class PropsListClass
	{
		public string name; //Название предмета.

		public GameObject prop;
		public Rigidbody propRigidbody;
		public Transform propTransform;
		public Vector2 damage; //Урон соотвествующего предмета.
	}
	public DefaultPropClass defaultProp;
	public SelectPropClass selectProp;
	public CameraClass cameraSettings;
	public ControllerClass controllerSettings;
	private System.Collections.Generic.List<PropsListClass> propsList = new System.Collections.Generic.List<PropsListClass>();

	private bool isDead = false;//Умер ли игрок.
	private Vector3 valuePosition;//Значение позиции синхронизации.
	private Quaternion valueRotation;//Значение ротации синхронизации.
	private RoundSystem roundSystem;//Переменная для доступа к скрипту.

	private void Start()
	{
		isEditor = false;
		// When offline, Photon offline mode is switched on so RPC calls still run locally, and
		// isMine keeps its inspector value.
		if (PhotonNetwork.connected)
		{
			isMine = photonView.isMine;
			instance = this;
		}
		else
		{
			PhotonNetwork.offlineMode = true;
		}

		roundSystem = RoundSystem.instance;//Создание сслыки, для повтороного обращения к скрипту.

		// Remote copies are moved only by the stream, so their physics is off and their camera
		// hidden.
		if(!isMine)
		{
			cameraSettings.camera.gameObject.SetActive(false);
			selectProp.rigidbody.isKinematic = true;
		}
		else
		{
			cameraSettings.camera.gameObject.SetActive(true);
		}

		DispatcherSystem.AddEventListener("UpdateOptions",OnUpdateOptions);
	}

	private void OnEnable()
	{
		// Only the owner resets its stats here. OnDefaultValue then spreads the chosen prop to all
		// clients by RPC.
		if(!isEditor && photonView.isMine)
		{
			OnDefaultValue();
		}
	}

	private void Update()
	{
		//Если игрок может перемещаться и он жив.
		if(isMine && !isDead && isMove)
		{
			//Если игрок нажал на кнопку меняющий предмет.
			if (qInput.GetKeyDown("Fire"))
			{
				OnSelectProp();
			}
			//Если игрок нажал на кнопку вращать предмет относительно оси У.
			if (qInput.GetKey("Rotate"))
			{
				// Torque is scaled by frame time, so at 60 fps it is about 8.3 per frame.
				selectProp.rigidbody.AddTorque(0, Time.deltaTime * 500, 0);
			}
			//Если игрок нажал на кнопку возвращения в дефолтное положение.
			if (qInput.GetKeyDown("StandartPosition"))
			{
				if(isEditor)
				{
					OnDefaultRotation();
				}
				else
				{
					// Sent to all so every client applies the default rotation. Only the owner
					// also clears velocity.
					photonView.RPC("OnDefaultRotation",PhotonTargets.All);
				}
			}
			//Если игрок нажал на кнопку прыжка и он находиться на земле.
			if (qInput.GetKeyDown("Jump") && controllerSettings.grounded)
			{
				//Проверка есть ли что под игроком, что бы он не прыгал в игру.
				if (Physics.Raycast(cameraSettings.propPoint.position, Vector3.down, selectProp.transform.collider.bounds.extents.y + 0.1f))
				{
					// The jump needs both the grounded flag from PropGrounded and a ray hit within
					// half the collider height plus 0.1 below the prop point.
					selectProp.rigidbody.AddForce(Vector3.up * controllerSettings.jumpSpeed, ForceMode.Impulse);
				}
			}
		}
		//Если это не локальный объект.
		else if(!isMine)
		{
			//Интерполяция, если синхронизация PhotonView равна Unreliable On Change.
			LerpStream();
		}
	}

	private void FixedUpdate()
	{
		//Если игрок может перемещаться.
		if (isMine && !isDead && isMove)
		{
			//Если игрок нажал на одну из следующих кнопок WASD.
			if (qInput.GetAxis("Horizontal") != 0 || qInput.GetAxis("Vertical") != 0)
			{
				float horizontal = qInput.GetAxis("Horizontal");
				float vertical = qInput.GetAxis("Vertical");

				//Если все нормально то.
				if (horizontal != 0 || vertical != 0)
				{
					//Движение предмета.

					//Получаем курс камеры, что бы двигать по направлению куда мы смотрим.
					Vector3 camForward = Vector3.Scale(cameraSettings.camera.forward, new Vector3(1, 0, 1)).normalized;
					//Находим переменную Y от Input.
					Vector3 moveDirection = (vertical * camForward + horizontal * cameraSettings.camera.right).normalized;

					//Если твердое тело меньше чем макс скорость.
					if (selectProp.rigidbody.velocity.magnitude < controllerSettings.maxSpeed)
					{
						//Добавляем силы предмету.
						selectProp.rigidbody.AddForce(moveDirection * controllerSettings.force);
					}
				}
			}
		}
	}

	private void LateUpdate()
	{
		//Если игрок может перемещаться.
		if(isMine && isMove)
		{
			// Copied every frame so the clamp and the hit shortening below never touch the stored
			// distance.
			cameraSettings.lastDistance = cameraSettings.distance;
			// Камера настройки Х управления.
			cameraSettings.x += qInput.GetAxis("Mouse X") * cameraSettings.xSpeed * cameraSettings.lastDistance * 0.02f;
			// Камера настройки У управления.
			cameraSettings.y -= qInput.GetAxis("Mouse Y") * cameraSettings.ySpeed * 0.02f;
			// With the defaults, pitch stays between -20 and 80 degrees.
			cameraSettings.y = ClampAngle(cameraSettings.y, cameraSettings.yMinLimit, cameraSettings.yMaxLimit);
			//Вращение камеры.
			Quaternion rotation = Quaternion.Euler(cameraSettings.y, cameraSettings.x, 0);
			cameraSettings.lastDistance = Mathf.Clamp(cameraSettings.lastDistance, cameraSettings.distanceMin, cameraSettings.distanceMax);
			//Придание позиции камере.
			Vector3 position = rotation * new Vector3(0, 0, -cameraSettings.lastDistance) + (cameraSettings.propPoint.position + cameraSettings.propPointPosition);
			//Создается луч чтобы выяснить позицию камеры, в случае есть ли что-то между игроком и камерой.
			RaycastHit hit;
			//Если луч что-то нашел.
			if (Physics.Linecast(cameraSettings.propPoint.position + cameraSettings.propPointPosition, position + new Vector3(0, 0, 0.2f), out hit, cameraSettings.layerMask))
			{
				//То расстояние между камерой и игроком catch hit.distance - 0.2f.
				cameraSettings.lastDistance = hit.distance - 0.2f;
			}
			// Recomputed with the possibly shortened distance.
			Vector3 position2 = rotation * new Vector3(0, 0, -cameraSettings.lastDistance) + (cameraSettings.propPoint.position + cameraSettings.propPointPosition);
			//Записывается вращение камеры.
			cameraSettings.camera.rotation = rotation;
			//Записывается позицию камеры.
			cameraSettings.camera.position = position2;
		}
	}

	/// <summary>
	/// Wraps by one turn only outside ±360 and then clamps. For example, 370 becomes 10, then
	/// clamped to min..max.
	/// </summary>
	public float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		return Mathf.Clamp(angle, min, max);
	}

	//Синхронизирует позицию и ротацию.
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		//Если это локальный объект.
		if (stream.isWriting)
		{
			//Отсылаем значение текущей позиции и ротации.
			stream.SendNext(selectProp.transform.position);
			// Must stay second, because receivers read position and then rotation in this order.
			stream.SendNext(selectProp.transform.rotation);
		}

		//Если это не локальный объект.
		else
		{
			//Принимаем значение отосланной текущей позиции и ротации.
			valuePosition = (Vector3)stream.ReceiveNext();
			valueRotation = (Quaternion)stream.ReceiveNext();
		}
	}

	//Интерполяция.
	void LerpStream()
	{
		// Fraction of the gap closed per frame. With lerpSpeed 5 at 60 fps, that is about 8% of
		// the remaining distance.
		float deltaTime = Time.deltaTime * lerpSpeed;

		//Интерполяция позиции.
		selectProp.transform.position = Vector3.Lerp(selectProp.transform.position, valuePosition, deltaTime);

		//Интерполяция ротации.
		selectProp.transform.rotation = Quaternion.Lerp(selectProp.transform.rotation, valueRotation, deltaTime);
	}

	//Возвращает предмет в стандартную позицию.
	[RPC]
	void OnDefaultRotation()
	{
		//Если это локальный объект.
		if (isMine)
		{
			//Обнуление вращения и скорости предмета.
			selectProp.rigidbody.velocity = Vector3.zero;
			selectProp.rigidbody.angularVelocity = Vector3.zero;
		}

		//Передаем значения стандартного вращения.
		selectProp.transform.localEulerAngles = selectProp.defaultRotation;
	}
	
	//Выбор предмета.
	private void OnSelectProp()
	{
		//Создание луча по направлению где стоит камера, чтобы когда мы будем находится напротив предмета изменить его на наш.
		Ray ray = cameraSettings.camera.camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
		// Only colliders within 8 units along the screen-centre ray are considered.
		RaycastHit[] hits = Physics.RaycastAll(ray, 8);
		// RaycastAll returns hits in no set order, so they are sorted to take the nearest
		// PropScene.
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));//Ближайший предмет первым.

		for (int i = 0; i < hits.Length; i++)
		{
			//Если луз коснулся предмета, который находится на сцене.
			if (hits[i].collider.CompareTag("PropScene"))
			{
				//Передача параметров по сети.
				PropScene propScene = hits[i].transform.GetComponent<PropScene>();
				string nameProp = propScene.nameProp;

				//Если имя предмета равно выбранному предмету, то выходим из функции.
				if (nameProp == selectProp.name)
				{
					// Looking at a prop with the same name as the current one does nothing.
					return;
				}

				if(isEditor)
				{
					OnCreateProp(nameProp, propScene.defaultRotation);
				}
				else
				{
					photonView.RPC("OnCreateProp", PhotonTargets.All, nameProp, propScene.defaultRotation);
				}
				// Only the nearest PropScene hit is used.
				return;
			}
		}
	}

	//Создание или активации предмета.
	[RPC]
	void OnCreateProp(string nameProp, Vector3 defaultRotation)
	{
		bool isCreate = false;

		// Set before the search so both the reuse path and the create path keep the new name and
		// rotation.
		selectProp.defaultRotation = defaultRotation;
		selectProp.name = nameProp;

		//Поиск имя предмета, если предмет был уже создан то мы активируем его.
		for (int i = 0; i < propsList.Count; i++)
		{
			if (propsList[i].name == nameProp)
			{
				isCreate = true;
				// The old prop is hidden and kept in propsList for reuse rather than destroyed.
				selectProp.gameObject.SetActive(false);
				// Placed one unit above the previous prop's local position.
				propsList[i].propTransform.localPosition = selectProp.transform.localPosition + Vector3.up;
				propsList[i].propTransform.localEulerAngles = defaultRotation;
				propsList[i].prop.SetActive(true);

				//Заполняем параметры выбраного предмета, информацией которую мы нашли в пользовательском списке.
				selectProp.gameObject = propsList[i].prop;
				selectProp.rigidbody = propsList[i].propRigidbody;
				// Physics runs only on the owner, and remote copies follow the stream.
				selectProp.rigidbody.isKinematic = !isMine;
				selectProp.transform = propsList[i].propTransform;
				selectProp.damage = propsList[i].damage;
				cameraSettings.propPoint = selectProp.transform.FindChild("PropPoint");
				break;
			}
		}

		//Если предмет не был найден, то мы его создаем.
		if(!isCreate)
		{
			//Поиск индекса предмета, относительно переданного имени.
			int number = PropSelectArraySystem.instance.GetProp(nameProp);

			//Если предмет был найден.
			if (number != -1)
			{
				//Создаем вспомогательный класс предметов, куда будет заполняться данные и заносится в пользовательский список.
				PropsListClass tempClass = new PropsListClass();

				//Задаем информацию полученную от класса PropSelectArraySystem.
				tempClass.name = PropSelectArraySystem.instance.propArray[number].name;
				// Created at the world origin. Its real position is set after parenting below.
				tempClass.prop = (GameObject)Instantiate(PropSelectArraySystem.instance.propArray[number].prop, Vector3.zero, Quaternion.Euler(defaultRotation));
				tempClass.prop.name = tempClass.name;
				tempClass.damage = PropSelectArraySystem.instance.propArray[number].damage;

				//Заполняем информацией по созданному предмету.
				tempClass.propRigidbody = tempClass.prop.rigidbody;
				tempClass.propTransform = tempClass.prop.transform;
				cameraSettings.propPoint = tempClass.propTransform.FindChild("PropPoint");

				//Создаем предмет.
				tempClass.prop.transform.parent = cameraSettings.propParent;
				// Set after parenting so the offset is relative to propParent.
				tempClass.propTransform.localPosition = selectProp.transform.localPosition + Vector3.up;
				tempClass.prop.tag = "Player Prop";
				// Tag and layer are set on the root object only, not on its children.
				tempClass.prop.layer = 10;
				// Cached by name so a later switch to the same prop reactivates it instead of
				// creating another.
				propsList.Add(tempClass);

				//Задаем информацию.
				selectProp.gameObject.SetActive(false);
				selectProp.gameObject = tempClass.prop;
				selectProp.gameObject.SetActive(true);
				selectProp.rigidbody = tempClass.propRigidbody;
				selectProp.transform = tempClass.propTransform;
				selectProp.damage = tempClass.damage;
				// Added only when a prop is first created, so each cached prop keeps its own
				// contact counter.
				selectProp.gameObject.AddComponent<PropGrounded>();

				//Если предмет создал не локальный объект, то мы устанавливаем, что бы к предмету не применялась гравитация.
				if (!isMine)
				{
					selectProp.rigidbody.isKinematic = true;
				}
			}
		}
	}

	//Функция генерации урона для предмета владельца.
	public void SendDamage(int playerID, int damage)
	{
		//Генерация урона.
		int tempDamage = DamageRandom(selectProp.damage) + damage;
		// The owner rolls the damage once and every client subtracts the same total. Arguments go
		// as damage, then player ID, matching Damage.
		photonView.RPC("Damage", PhotonTargets.All, tempDamage, playerID);
	}

	//Функция генерации урона для триггера.
	public void SendDamageTrigger()
	{
		//Генерация урона.
		health = -1000;
		// A player ID of -1 marks damage with no killer.
		photonView.RPC("Damage", PhotonTargets.All, -1000, -1);
	}

	//Высчитывает урон.
	[RPC]
	void Damage(int damage, int playerID)
	{
		//Если игрок жив.
		if (!isDead)
		{
			//Вычитаем урон.
			health -= damage;
			// Clamped at 0 so the death check below can compare exactly.
			health = Mathf.Max(health, 0);

			//Если игрок является локальным объектом.
			if (isMine)
			{
				//Передаем надпись здоровья текущего пользователя.
				NGUIRoundSystem.instance.healthLabel.text = health.ToString();
			}

			//Если здоровье меньше или равно 0 то решаем кто будет активен.
			if ((int)health == 0)
			{
				//Если игрок является локальным объектом.
				if (isMine)
				{
					//Если идет раунд.
					if (roundSystem.roundState == RoundSystem.RoundState.PlayRound)
					{
						//Если игрок умирает:
						//Отключаем объект со сцены.
						photonView.RPC("SetActive", PhotonTargets.All, false);

						//Задаем объект как не активим и передаем состояние смерти.
						ControllerSystem.instance.activeController = ControllerSystem.ActiveControllerEnum.None;
						// From here on, further Damage calls are ignored until OnDefaultValue
						// clears isDead.
						isDead = true;

						//Если был урон с другого пользователя то мы передаем сообщение кто убил и увеличиваем ему количество убийств, так же выводим нашу смерть.
						if (playerID != -1)
						{
							PhotonPlayer player = PhotonPlayer.Find(playerID);
							// The bracketed hex values and [-] are NGUI colour tags around each
							// name.
							roundSystem.OnSendStatusLine("[0DC4E0]" + player.name + "[-] @ [d01265]" + PhotonNetwork.playerName + "[-]", false, "kill");
							RoundOthers.instance.UpdateKills(playerID);
						}
						else
						{
							//Отдаем строку убийства без убийцами.
							roundSystem.OnSendStatusLine(PhotonNetwork.playerName + " @", false, "died");
						}

						//Передаем команду сменить команду текущего пользователя.
						PlayerCustomPropertiesStatic.SetTeam(PhotonNetwork.player, RoundSystem.Team.Hunter);
						//Проверка количество игроков если было меньше или равно 1 то заканчиваем раунд.
						roundSystem.CheckPlayers();
						//Выводим нашу смерть в таблицу лидеров.
						PlayerCustomPropertiesStatic.UpdateDeaths(PhotonNetwork.player);
						//Показываем рекламу через 0.5 секунды.
						vp_Timer.In(0.5f, () =>
						{
							AdSystem.ShowInterstitial();
						});
						//Выключаем предмет и включаем охотника.
						vp_Timer.In(2f, () =>
						{
							// Runs 2 s after death, after the ad timer has fired.
							ControllerSystem.instance.SetActiveProp(false, Vector3.zero);
							ControllerSystem.instance.SetActiveHunter(true, RoundSystem.instance.spawnHunter.position);
							NGUIRoundSystem.instance.teamLabel.text = "Hunter";
						});
					}
					else
					{
						// Outside PlayRound, reaching 0 health only moves the prop back to the
						// spawn point, and isDead stays false.
						selectProp.transform.position = roundSystem.spawnProp.position;
					}
				}
			}
		}
	}

	//Функция генерации урона.
	int DamageRandom(Vector2 damage)
	{
		// The float Range includes both ends. With damage (10, 20) the result is 10 to 19, and 20
		// only on an exact top roll.
		return Mathf.FloorToInt(Random.Range(damage.x, damage.y));
	}

	//Установка активного состояния.
	[RPC]
	void SetActive(bool active)
	{
		// Kinematic is set on every client, including the owner.
		selectProp.rigidbody.isKinematic = true;
		selectProp.gameObject.SetActive(active);
	}

	//В случае смерти меняет параметры от уровня навыка.
	void OnDefaultValue()
	{
		// Skill levels come from saved prefs. Level 2 gives health 110, maxSpeed 13.2 and
		// jumpSpeed 4.4.
		health = 100 + 5 * ObscuredPrefs.GetInt("HealthSkillProps", 0);
		controllerSettings.maxSpeed = 12 + 0.6f * ObscuredPrefs.GetInt("SpeedSkillProps", 0);
		controllerSettings.jumpSpeed = 4 + 0.2f * ObscuredPrefs.GetInt("JumpSkillProps", 0);

		//При смерти клиент берет значения из случайного имени контролера PropController.
		if (isMine)
		{
			//Производит выбор стандартного предмета.
			photonView.RPC("OnCreateProp", PhotonTargets.All, PropSelectArraySystem.instance.GetRandomName(), Vector3.zero);
			//Устанавливает применение физики.
			selectProp.rigidbody.isKinematic = false;
		}

		//Устанавливает предмет в стандартную позицию.
		selectProp.transform.eulerAngles = Vector3.zero;
		// A local position of zero puts the prop at propParent's origin.
		selectProp.transform.localPosition = Vector3.zero;
		isDead = false;

		//Деактивация всех предметов для создания игрока.
		for (int i = 0; i < propsList.Count; i++)
		{
			// Hides every cached prop, then re-shows only the selected one below.
			propsList[i].prop.SetActive(false);
		}

		//Устанавливает активное состояние объекта.
		selectProp.gameObject.SetActive(true);

		//Для игрока устанавливает отображения здоровья.
		if (isMine)
		{
			NGUIRoundSystem.instance.healthLabel.text = health.ToString();
		}
	}

	//Если спаун произошел в то время когда игрок был уже создан.
	public void SetLerpValue(Vector3 pos, Quaternion rot, string nameprop, Vector3 defRot)
	{
		// Both the transform and the lerp targets are set, so the remote copy jumps to the
		// position instead of gliding from the old one.
		selectProp.transform.position = pos;
		selectProp.transform.rotation = rot;
		valuePosition = pos;
		valueRotation = rot;

		//Если имя предмета остался стандартным то подобная функция не будет сделана.
		if(nameprop != defaultProp.name)
		{
			// Called directly, not by RPC, because only this client needs to build the prop.
			OnCreateProp(nameprop, defRot);
		}
	}

	private void OnUpdateOptions(CEvent c)
	{
		// The default setting of 3 gives 120, the field's starting value.
		cameraSettings.xSpeed = PlayerPrefs.GetInt("Mouse X",3) * 40;
		cameraSettings.ySpeed = PlayerPrefs.GetInt("Mouse Y",3) * 40;
	}
}
