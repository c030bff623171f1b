/*
 * Loads the asset bundle for a chosen map and hands it to AssetBundleSystem, then runs the
 * caller's callback. The bundle is either downloaded from the map's URL with caching or built from
 * a TextAsset shipped with the game, and downloadMaps decides which. OnDownloadMap is the static
 * entry point and relies on Start having set the instance. While a download runs, Update reports
 * the percentage through mSimpleLabel.
 */
using UnityEngine;
using System.Collections;

public class mDownloadMap : MonoBehaviour
{
	/// <summary>
	/// Pairs a map name with embedded bundle bytes; SetMap finds the entry whose mapName equals the
	/// selected map's name.
	/// </summary>
	[System.Serializable]
	public class MapClass
	{
		public string mapName;
		public TextAsset map;
	}

	public Callback function;
	public mSelectMap.MapClass selectMap;
	public MapClass[] mapsList;

	public bool downloadMaps;

	WWW www;
	int progress = 0;
	bool isShowProgress = false;
	string localizeText;

	static mDownloadMap instance;

	void Start()
	{
		instance = this;
	}

	void Update()
	{
		if(isShowProgress)
		{
			progress = (int)(www.progress * 100);
			mSimpleLabel.ShowLabel(localizeText + " " + progress + "%");
		}
	}

	public static void OnDownloadMap(mSelectMap.MapClass map, Callback f)
	{
		instance.selectMap = map;
		instance.function = f;
		if(instance.downloadMaps)
		{
			instance.StartCoroutine( "DownloadMap" );
		}
		else
		{
			instance.SetMap();
		}
	}

	IEnumerator DownloadMap()
	{
		AssetBundleSystem.Unload(true);
		
		string endUrl = string.Empty;
		// On any platform other than Android, "Web" is appended to the map URL, so a separate
		// bundle is fetched for those builds.
		if(Application.platform != RuntimePlatform.Android)
		{
			endUrl = "Web";
		}

		isShowProgress = true;
		localizeText = Localization.Get("DownloadMap");

		// A cached copy is reused when one exists for this URL and version, so raising mapVersion
		// forces a fresh download.
		www = WWW.LoadFromCacheOrDownload( selectMap.mapUrl + endUrl, selectMap.mapVersion);
		yield return www;

		isShowProgress = false;
		
		// On error the callback is not run, so the room create or join step that waits on it never
		// happens.
		if(!string.IsNullOrEmpty(www.error))
		{
			mSimpleLabel.ShowLabel( www.error, 2f, "Menu" );
		}
		else
		{
			AssetBundleSystem.OnSetBundle( www.assetBundle );
			function();
		}
		www.Dispose();
	}

	void SetMap()
	{
		AssetBundleSystem.Unload(true);
		// The bundle bytes are read from the matching embedded TextAsset and turned into a bundle
		// synchronously, with no progress display.
		byte[] map = OnSelectMap().map.bytes;
		AssetBundle bundle = AssetBundle.CreateFromMemoryImmediate( map );
		AssetBundleSystem.OnSetBundle( bundle );
		function();
	}
	

	MapClass OnSelectMap()
	{
		for(int i = 0; i < mapsList.Length; i++)
		{
			if(mapsList[i].mapName == selectMap.mapName)
			{
				return mapsList[i];
			}
		}
		return null;
	}

	public delegate void Callback();
}
