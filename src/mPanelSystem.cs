/*
 * Switches which menu panel is visible. Show turns on the panels root, turns off every panel, then
 * turns on the first panel whose GameObject name matches, or defaultPanel when none does. HideAll
 * only turns off the root and leaves each panel's own state as it was.
 */
using UnityEngine;

public class mPanelSystem : MonoBehaviour
{
	public GameObject panelsRoot;
	public GameObject defaultPanel;
	public GameObject[] panels;

	static mPanelSystem instance;

	void Awake()
	{
		instance = this;
	}

	public static void HideAll()
	{
		instance.panelsRoot.SetActive(false);
	}

	public static void Show(string startNamePanel)
	{
		bool isFinded = false;

		instance.panelsRoot.SetActive(true);

		for(int i = 0; i < instance.panels.Length; i++)
		{
			instance.panels[i].SetActive(false);
		}

		for(int i = 0; i < instance.panels.Length; i++)
		{
			if(instance.panels[i].name == startNamePanel)
			{
				instance.panels[i].SetActive(true);
				isFinded = true;
				break;
			}
		}

		if(!isFinded)
		{
			instance.defaultPanel.SetActive(true);
		}
	}
}
