/*
 * Shows a single message label and hides every panel while it is up. It can hide the label again
 * after a delay and then show a named panel. Awake must have set instance before any static call.
 */
using UnityEngine;

public class mSimpleLabel : MonoBehaviour
{
	public GameObject simpleLabel;
	public UILabel textLabel;
	public static bool isShowing = false;

	static mSimpleLabel instance;
	int showNumber;

	void Awake()
	{
		instance = this;
	}

	public static void ShowLabel(string text)
	{
		instance.showNumber++;
		instance.simpleLabel.SetActive(true);
		instance.textLabel.text = text;
		isShowing = true;

		mPanelSystem.HideAll();
	}

	public static void ShowLabel(string text, float time, string startNamePanel)
	{
		ShowLabel(text);
		int number = instance.showNumber;
		vp_Timer.In(time, delegate() {
			// showNumber rises on every show and hide, so a timer whose label has since been
			// replaced or hidden does nothing.
			if(instance != null && instance.showNumber == number)
			{
				HideLabel(startNamePanel);
			}
		});
	}

	public static void HideLabel()
	{
		instance.showNumber++;
		instance.simpleLabel.SetActive(false);
		isShowing = false;
	}

	public static void HideLabel(string startNamePanel)
	{
		HideLabel();
		mPanelSystem.Show(startNamePanel);
	}
}
