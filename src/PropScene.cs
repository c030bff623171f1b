using UnityEngine;

/// <summary>
/// Отвечает за класс предметов сцены.
/// </summary>
public class PropScene : MonoBehaviour
{
	/// <summary>
	/// Compared with the selected prop's name. Equal names mean no swap happens.
	/// </summary>
	public string nameProp;//Имя данного предмета.
	public Vector3 defaultRotation;//Стандартный вращения.
}
