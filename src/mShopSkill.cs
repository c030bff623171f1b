/*
 * One upgrade row in the shop. The pref named by prefsName holds the bought level, and coins lists
 * the price of each next level, so its length is the maximum level. OnEnable refreshes the price
 * and progress, and Buy spends coins, raises the level and notifies the coin labels.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class mShopSkill : MonoBehaviour
{
	public bool delete;
	public string prefsName;
	public ObscuredInt[] coins;
	public UILabel labelCoins;
	public UILabel labelPercent;

	public GameObject buyButton;

	public int selectLevel = 0;

	void Start()
	{
	}

	void OnEnable()
	{
		UpdateSettings();
	}

	void UpdateSettings()
	{
		selectLevel = ObscuredPrefs.GetInt(prefsName, 0);

		// Below the maximum, for example level 2 of 5, the row shows coins[2] as the price and
		// 2/5; at the maximum, the buy button and price are hidden and 5/5 is shown.
		if(selectLevel != coins.Length)
		{
			labelCoins.text = coins[selectLevel] + " " + Localization.Get("Coins");
			labelPercent.text = selectLevel.ToString() + "/" + coins.Length.ToString();
		}
		else
		{
			buyButton.SetActive(false);
			labelCoins.gameObject.SetActive(false);
			labelPercent.text = coins.Length.ToString() + "/" + coins.Length.ToString();
		}
	}
	
	public void Buy()
	{
		// Buys only when the balance covers the price; otherwise nothing changes and no message is
		// shown.
		if(ObscuredPrefs.GetInt("Coins", 0) >= coins[selectLevel])
		{
			ObscuredPrefs.SetInt("Coins", ObscuredPrefs.GetInt("Coins") - coins[selectLevel]);
			ObscuredPrefs.SetInt(prefsName, ObscuredPrefs.GetInt(prefsName, 0) + 1);
			DispatcherSystem.Dispatch( "UpdateCoinsLabel" );
			UpdateSettings();
		}
	}
}
