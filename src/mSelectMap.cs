/*
 * Loads the list of playable maps from JSON, taken either from a Resources asset or from a URL,
 * fills maps and creates one label per map. Choosing a map by name stores it in selectMap, loads
 * its bundle through mDownloadMap and creates the room once that finishes. In builds that are not
 * test versions, the test list and cache clearing are forced off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Boomlagoon.JSON;

public class mSelectMap : MonoBehaviour
{
	[System.Serializable]
	public class MapClass
	{
		public string mapName;
		public string mapUrl;
		public int mapVersion;
	}

	public List<MapClass> maps = new List<MapClass>();
	public bool downloadMaps;
	public bool isLoadTestList;
	public bool clearCache;
	public MapClass selectMap;
	public UILabel label;
	public Transform labelRoot;
	public JSONArray jsonArray;

	bool isLoaded;
	public static mSelectMap instance;

	void Start()
	{
		instance = this;
		if(!VersionManager.testVersion)
		{
			isLoadTestList = false;
			clearCache = false;
		}

		if(clearCache)
		{
			// Clears Unity's asset bundle cache, so every map downloads again.
			Caching.CleanCache();
		}
	}

	public void GetMaps()
	{
		// isLoaded is set only after parsing completes, so a failed download can be retried by
		// calling GetMaps again, while a successful load is never repeated.
		if(!isLoaded)
		{
			if(downloadMaps)
			{
				StartCoroutine("DownloadJson");
			}
			else
			{
				GetJson ();
			}
		}
	}

	void GetJson()
	{
		TextAsset assetJson = (TextAsset)Resources.Load("JsonMaps", typeof(TextAsset));
		jsonArray = JSONArray.Parse( assetJson.text );
		CreateJson();
	}

	IEnumerator DownloadJson()
	{
		string url = isLoadTestList ? URLStorage.jsonMapsTest : URLStorage.jsonMaps;

		WWW www = new WWW( url );
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error))
		{
			mSimpleLabel.ShowLabel( www.error, 2f, "Menu" );
			yield break;
		}

		jsonArray = JSONArray.Parse( www.text );

		CreateJson();
	}

	void CreateJson()
	{
		for(int i = 0; i < jsonArray.Length; i++)
		{
			// Each inner array is a flat run of name, URL and version triples; for example
			// ["A","u",3,"B","v",1] yields two maps, so its length must be a multiple of 3.
			for(int j = 0; j < jsonArray[i].Array.Length; j+=3)
			{
				MapClass newMap = new MapClass();
				newMap.mapName = jsonArray[i].Array[j].Str;
				newMap.mapUrl = jsonArray[i].Array[j+1].Str;
				newMap.mapVersion = (int)jsonArray[i].Array[j+2].Number;

				maps.Add( newMap );
			}
		}

		isLoaded = true;
		CreateLabels();
	}

	void CreateLabels()
	{
		for(int i = 0; i < maps.Count; i++)
		{
			// Each label is a copy of the template, and its GameObject name is set to the map
			// name.
			GameObject labelChild = (GameObject)Instantiate(label.gameObject, Vector3.zero, Quaternion.identity);
			labelChild.GetComponent<UILabel>().text = maps[i].mapName;
			labelChild.transform.parent = labelRoot;
			labelChild.transform.localScale = Vector3.one;
			labelChild.name = maps[i].mapName;
			// Labels are stacked 35 units apart starting at y = 120.
			labelChild.transform.localPosition = Vector3.up * (120 - 35 * i);
			labelChild.SetActive(true);
		}
	}

	public void OnSelectMap(string mapName)
	{
		for(int i = 0; i < maps.Count; i++)
		{
			// If no name matches, selectMap keeps its previous value and that map is loaded.
			if(maps[i].mapName == mapName)
			{
				selectMap = maps[i];
				break;
			}
		}

		mDownloadMap.OnDownloadMap( selectMap, delegate() {
			mPhotonSettings.instance.OnCreateRoom();
		});
	}
}
