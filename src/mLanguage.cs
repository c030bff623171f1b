/*
 * Picks and toggles the UI language between Russian and English, and shows RUS or ENG on a label.
 * On the first run the choice follows the device language; after that, the saved Language pref is
 * used.
 */
using UnityEngine;

public class mLanguage : MonoBehaviour
{
	public UILabel label;
	
	void Start ()
	{
		// Key "1" marks that the first-run choice has been made; it is set once below and never
		// cleared here.
		if(PlayerPrefs.HasKey("1"))
		{
			Localization.language = PlayerPrefs.GetString("Language");
		}
		else
		{
			if(Application.systemLanguage == SystemLanguage.Russian)
			{
				Localization.language = "Russia";
			}
			else
			{
				Localization.language = "English";
			}
			PlayerPrefs.SetInt("1", 1);
		}
		
		if(Localization.language == "Russia")
		{
			label.text = "RUS";
		}
		else
		{
			label.text = "ENG";
		}
		
		// Saving here also stores the default that was chosen on the first run.
		PlayerPrefs.SetString("Language", Localization.language);
	}
	
	void OnClick()
	{
		if(Localization.language == "Russia")
		{
			Localization.language = "English";
			label.text = "ENG";
		}
		else
		{
			Localization.language = "Russia";
			label.text = "RUS";
		}
		
		PlayerPrefs.SetString("Language", Localization.language);
	}
	
	void OnLocalize()
	{
		DispatcherSystem.Dispatch( "OnLocalize" );
	}
}
