/*
 * Shows the stored coin balance with a localized suffix, refreshing when enabled and whenever an
 * UpdateCoinsLabel event is dispatched.
 */
using UnityEngine;

public class mShopCoinsLabel : MonoBehaviour
{
	public UILabel label;

	void Start()
	{
		DispatcherSystem.AddEventListener( "UpdateCoinsLabel", UpdateText );
	}

	void OnEnable()
	{
		UpdateText();
	}

	void UpdateText()
	{
		label.text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Coins", 0) + " " + Localization.Get("Coins");
	}
}
