using CodeStage.AntiCheat.ObscuredTypes;
using UnionAssets.FLE;
using UnityEngine;

/// <summary>
/// Отвечает за камеру режима наблюдения за игрой для неактивных игроков.
/// </summary>
public class SpectateCamera : MonoBehaviour
{
	public Vector2 rotation;//Вращение камеры.
	public float moveSpeed = 15f;//Скорость передвижения камеры.
	public float lookSpeedX = 15f;//Скорость просмотра камеры 
	public float lookSpeedY = 15f;//Скорость просмотра камеры 

	public bool isMove = true;//Смогут ли камера передвигаться.
	/// <summary>
	/// False on the first call, so the first activation skips the interstitial and every later one
	/// shows it.
	/// </summary>
	private bool showAds = false;//Показывать ли рекламу.

	private Transform mTransform;//Позиция камеры в пространстве.

	private void Start()
	{
		mTransform = transform;
		OnUpdateOptions();
		DispatcherSystem.AddEventListener("UpdateOptions", OnUpdateOptions);
	}

	//Активация режима наблюдения.
	public void OnActive()
	{
		print("OnActive");
		isMove = false;
		//Показывает рекламу.
		if (showAds)
		{
			vp_Timer.In(2f, () =>
			{
				AdSystem.ShowInterstitial();
			});
		}
		else
		{
			showAds = true;
		}

		//Через 2 секунды, если объект активен, включает управление камерой наблюдения.
		vp_Timer.In(2f, () =>
		{
			// Checked because the object may have been disabled during the two-second delay.
			if (gameObject.activeSelf)
			{
				NGUIRoundSystem.instance.spectateCameraController.SetActive(true);
				isMove = true;
			}
		});
	}

	private void Update()
	{
		//Если камера может перемещаться.
		if (isMove)
		{
			//Установка настроек камеры.
			rotation.x += qInput.GetAxis("Mouse X") * lookSpeedX;
			rotation.y += qInput.GetAxis("Mouse Y") * lookSpeedY;
			// Pitch is limited to straight up and straight down.
			rotation.y = Mathf.Clamp(rotation.y, -90, 90);
			mTransform.localRotation = Quaternion.AngleAxis(rotation.x, Vector3.up);
			mTransform.localRotation *= Quaternion.AngleAxis(rotation.y, Vector3.left);

			//Движение по вертикали.
			mTransform.position += mTransform.forward * moveSpeed * qInput.GetAxis("Vertical") * Time.deltaTime;

			//Движение по горизонтали.
			mTransform.position += mTransform.right * moveSpeed * qInput.GetAxis("Horizontal") * Time.deltaTime;
		}
	}

	void OnUpdateOptions()
	{
		// The default setting of 3 gives a look speed of 9 per unit of mouse axis.
		lookSpeedX = PlayerPrefs.GetInt("Mouse X",3) * 3;
		lookSpeedY = PlayerPrefs.GetInt("Mouse Y",3) * 3;
	}
}
