/*
 * Shows a single modal message with one button whose action the caller supplies. Showing it hides
 * all menu panels and any visible status label, and the static isShowing flag tells other scripts
 * that a message is up.
 */
using UnityEngine;

public class mMessagePanel : MonoBehaviour
{
	public delegate void Callback();

	public Callback function;
	public GameObject messagePanel;
	public UILabel textLabel;
	public UILabel buttonLabel;
	public static bool isShowing = false;

	static mMessagePanel instance;

	void Awake()
	{
		instance = this;
	}

	public static void ShowMessagePanel(string text, string buttonText, Callback buttonFunction)
	{
		instance.messagePanel.SetActive(true);
		instance.textLabel.text = text;
		instance.buttonLabel.text = buttonText;
		isShowing = true;
		// The callback is kept until a Hide call clears it, so OnButtonClick runs whichever
		// callback was passed last.
		instance.function = buttonFunction;

		mPanelSystem.HideAll();
		
		if(mSimpleLabel.isShowing)
		{
			mSimpleLabel.HideLabel();
		}
	}

	public static void HideMessagePanel()
	{
		instance.messagePanel.SetActive(false);
		isShowing = false;
		instance.function = null;
	}

	/// <summary>
	/// This overload also returns to the named panel through mPanelSystem.Show.
	/// </summary>
	public static void HideMessagePanel(string startNamePanel)
	{
		instance.messagePanel.SetActive(false);
		isShowing = false;
		instance.function = null;
		mPanelSystem.Show(startNamePanel);
	}

	public void OnButtonClick()
	{
		function();
	}
}
