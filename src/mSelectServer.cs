/*
 * Stores which of two servers was chosen, 0 or 1, as an index into mPhotonSettings.selectServerID;
 * it stays -1 until a button is pressed.
 */
using UnityEngine;

public class mSelectServer : MonoBehaviour
{
	public int selectServer = -1;
	
	public static mSelectServer instance;

	void Start()
	{
		instance = this;
	}
	
	public void OnSelectServer01()
	{
		selectServer = 0;
	}
	
	public void OnSelectServer02()
	{
		selectServer = 1;
	}
}
