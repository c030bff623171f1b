using UnityEngine;

/// <summary>
/// Отвечает за то как долго находится предмет на земле, что нельзя прыгнуть в воздухе.
/// </summary>
public class PropGrounded : MonoBehaviour
{
	public int ground;//Количество текущих касаний коллайдера.
	private PropController propController;//Переменная для доступа к скрипту.

	private void Awake()
	{
		// The prop must sit under a root object carrying ControllerSystem, or this lookup fails.
		propController = transform.root.GetComponent<ControllerSystem>().propController;
	}

	private void OnEnable()
	{
		propController.controllerSettings.grounded = false;
		ground = 0;
	}

	private void OnDisable()
	{
		propController.controllerSettings.grounded = false;
		ground = 0;
	}

	//Если что-то коснулось предмета.
	private void OnCollisionEnter(Collision collision)
	{
		// Contacts are counted so that one exit while another contact remains keeps grounded true.
		ground++;
		if (ground > 0)
		{
			propController.controllerSettings.grounded = true;
		}
	}

	//Если что-то перестала касатся предмета.
	private void OnCollisionExit(Collision collision)
	{
		ground--;
		if (ground <= 0)
		{
			propController.controllerSettings.grounded = false;
			ground = 0;
		}
	}
}
