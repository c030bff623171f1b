using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Скрипт qInput является имитационным масивом Input.
/// </summary>
public class qInput : MonoBehaviour
{
	/// <summary>
	/// pressed is the held state set by callers. pressing is the previous frame's copy, used to
	/// detect edges.
	/// </summary>
	[System.Serializable]
	public class InputClass
	{
		public string name;
		public bool pressDown;
		public bool pressed;
		public bool pressing;
		public bool pressUp;
	}

	[System.Serializable]
	public class AxesClass
	{
		public string name;
		public float value;
	}
	private List<AxesClass> axes = new List<AxesClass>();
	private List<InputClass> inputs = new List<InputClass>();

	/// <summary>
	/// Guards CreateObject so only one qInput object is made. Every static method calls
	/// CreateObject first.
	/// </summary>
	private static bool isCreateObject;
	private static qInput instance;

	private void Awake()
	{
		// AddComponent runs Awake at once, so instance is ready as soon as CreateObject returns.
		instance = this;
		// Kept across scene loads because isCreateObject stays true and no second object would be
		// made.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Turns held flags into one-frame edges. pressDown is true only in the frame pressed first
	/// becomes true, and pressUp only in the frame it becomes false.
	/// </summary>
	private void Update()
	{
		for (int i = 0; i < inputs.Count; i++)
		{
			inputs[i].pressDown = false;
			inputs[i].pressUp = false;
			if (inputs[i].pressed)
			{
				if (!inputs[i].pressing)
				{
					inputs[i].pressing = true;
					inputs[i].pressDown = true;
				}
			}
			else if (inputs[i].pressing)
			{
				inputs[i].pressing = false;
				inputs[i].pressUp = true;
			}
		}
	}

	private static void CreateObject()
	{
		//Cоздает объект.
		if (!isCreateObject)
		{
			GameObject inputObject = new GameObject("qInput");
			inputObject.AddComponent<qInput>();
			isCreateObject = true;

			//Если платформа не Android, то заполняем массив стандартными значениями.
			if(Application.platform != RuntimePlatform.Android)
			{
				qInputSetDefault.SetDefault();
			}
		}
	}

	//Возвращает номер объекта который состоит в масиве Inputs.
	private int FindInput(string name)
	{
		// Linear search by name, where the first match wins.
		for(int i = 0; i < inputs.Count; i++)
		{
			if(inputs[i].name == name)
			{
				return i;
			}
		}
		//Если ничего не найдено возвращает -1.
		return -1;
	}

	//Возвращает номер объекта который состоит в масиве Axes.
	private int FindAxes(string name)
	{
		for(int i = 0; i < axes.Count; i++)
		{
			if(axes[i].name == name)
			{
				return i;
			}
		}
		//Если ничего не найдено возвращает -1.
		return -1;
	}

	//Устанавливает состояние кнопки в состояние нажатия с последующим отключением.
	public static void SetKeyDown(string name)
	{
		CreateObject();
		// Unknown names are added on first use, so the list grows with each new name.
		int number = instance.FindInput(name);
		//Если объект не найден создает его и устанавливает состояние.
		if(number == -1)
		{
			InputClass temp = new InputClass();
			temp.name = name;
			temp.pressDown = true;
			instance.inputs.Add(temp);
		}
		//Если объект был найден устанавливает состояние.
		else
		{
			instance.inputs[number].pressDown = true;
		}
	}

	//Устанавливает состояние кнопки в состояние нажатия.
	public static void SetKey(string name)
	{
		CreateObject();
		int number = instance.FindInput(name);
		//Если объект не найден создает его и устанавливает состояние.
		if(number == -1)
		{
			InputClass temp = new InputClass();
			temp.name = name;
			temp.pressed = true;
			instance.inputs.Add(temp);
		}
		//Если объект был найден устанавливает состояние.
		else
		{
			instance.inputs[number].pressed = true;
		}
	}

	//Устанавливает состояние кнопки в состояние отпускания.
	public static void SetKeyUp(string name)
	{
		CreateObject();
		int number = instance.FindInput(name);
		//Если объект не найден создает его и устанавливает состояние.
		if(number == -1)
		{
			InputClass temp = new InputClass();
			temp.name = name;
			temp.pressUp = true;
			instance.inputs.Add(temp);
		}
		//Если объект был найден устанавливает состояние.
		else
		{
			instance.inputs[number].pressed = false;
		}
	}

	//Устанавливает состояние axis.
	public static void SetAxis(string name, float value)
	{
		CreateObject();
		int number = instance.FindAxes(name);
		//Если объект не найден создает его и устанавливает состояние.
		if(number == -1)
		{
			AxesClass temp = new AxesClass();
			temp.name = name;
			temp.value = value;
			instance.axes.Add(temp);
		}
		//Если объект был найден устанавливает состояние.
		else
		{
			instance.axes[number].value = value;
		}
	}

	//Возвращает состояние кнопки в состоянии нажатия с последующим отключением.
	public static bool GetKeyDown(string name)
	{
		CreateObject();
		// Unknown names return false without adding an entry.
		int number = instance.FindInput(name);
		//Если объект был найден возвращает состояние кнопки.
		if(number != -1)
		{
			return instance.inputs[number].pressDown;
		}
		//Если объект не найден возвращает false.
		return false;
	}

	//Возвращает состояние кнопки в состоянии нажатия.
	public static bool GetKey(string name)
	{
		CreateObject();
		int number = instance.FindInput(name);
		//Если объект был найден возвращает состояние кнопки.
		if(number != -1)
		{
			return instance.inputs[number].pressed;
		}
		//Если объект не найден возвращает false.
		return false;
	}

	//Возвращает состояние кнопки в состоянии отпускания.
	public static bool GetKeyUp(string name)
	{
		CreateObject();
		int number = instance.FindInput(name);
		//Если объект был найден возвращает состояние кнопки.
		if(number != -1)
		{
			return instance.inputs[number].pressUp;
		}
		//Если объект не найден возвращает false.
		return false;
	}

	//Возвращает состояние axis.
	public static float GetAxis(string name)
	{
		CreateObject();
		// Unknown axes read as 0, so movement code treats them as no input.
		int number = instance.FindAxes(name);
		//Если объект был найден возвращает состояние кнопки.
		if(number != -1)
		{
			return instance.axes[number].value;
		}
		//Если объект не найден возвращает 0.
		return 0;
	}
}
