/*
 * Holds static address strings for the game's remote resources: two update-text files, the normal
 * and test map lists, the version file, the account scripts, the store page and the ads info. They
 * are public static fields rather than constants, so any code can reassign them at runtime.
 */
using UnityEngine;

public class URLStorage : MonoBehaviour
{
	#region Check Updatess

	public static string updateRus			= "https://files.example/PropHunt/UpdatesRus.txt";
	public static string updateEng			= "https://files.example/PropHunt/UpdatesEng.txt";

	#endregion

	#region JsonMaps for loading all maps

	public static string jsonMaps			= "https://files.example/PropHunt/JsonMaps.json";
	public static string jsonMapsTest		= "https://files.example/PropHunt/JsonMapsTest.json";

	#endregion

	#region Version of game


	public static string version			= "https://files.example/PropHunt/Version.txt";

	#endregion

	#region Accounts System url's

	/// <summary>
	/// These paths already contain percent-encoded spaces, so they are used exactly as written.
	/// </summary>
	public static string loginRegister		= "https://accounts.example/Prop%20Hunt%20Portable/Accounts%20System/LoginRegister.php";
	public static string securityDBsettings	= "https://accounts.example/Prop%20Hunt%20Portable/Accounts%20System/SecurityDBsettings.php";
	public static string setGetVariable		= "https://accounts.example/Prop%20Hunt%20Portable/Accounts%20System/SetGetVariable.php";

	#endregion

	#region Google Market Links

	/// <summary>
	/// The market scheme opens the Google Play app on Android rather than a web page.
	/// </summary>
	public static string googlePlay			= "market://details?id=com.telmelia.prophuntportable";

	#endregion

	#region Ads Public Info

	public static string adsInfo			= "https://files.example/PropHunt/AdsSystem.txt";

	#endregion

}
