/*
 * Downloads Unity asset bundles through the WWW cache and keeps each one that loads in a list
 * keyed by name. It reports progress, completion, sprite loading and errors through events.
 * GetAsset builds an AssetInfo and starts the _GetAsset coroutine. That coroutine returns an
 * already listed entry at once, or waits for Caching.ready, downloads, stores the bundle and
 * raises OnAssetLoaded. While a download sits in the shared www field, Update reports its progress
 * and errors each frame until Clear sets destroing. Start creates the list, so it must run before
 * Find or GetAsset.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class BundleCollector
{
	public static BundleManager bundleManager = null;
}

public class BundleManager : MonoBehaviour
{	
	/// <summary>
	/// Record for one bundle: Find looks it up by Name, and Url and Version are passed to
	/// LoadFromCacheOrDownload.
	/// </summary>
	public class AssetInfo
	{
		public string Name {
			get;
			set;
		}
		public AssetBundle Bundle {
			get;
			set;
 		}
		public string Url {
			get;
			set;
		}
		public int Version {
			get;
			set;
		}
	}

	public delegate void DAssetLoadProgress(BundleManager manager, float percent);
	public delegate void DAssetLoadResult(BundleManager manager, AssetInfo info);
	public delegate void DBundleException(BundleManager manager, string message);
	public delegate void DGameObjectLoadResult(BundleManager manager, UnityEngine.Object[] gobject);

	public event DAssetLoadProgress OnAssetLoadProgress;
	public event DAssetLoadResult OnAssetLoaded;
	public event DGameObjectLoadResult OnGameObjectLoaded;
	public event DBundleException OnError;

	/// <summary>
	/// Shared by every manager: _GetAsset stores each downloaded bundle here, and Start unloads it,
	/// with its loaded objects, when a manager starts.
	/// </summary>
	public static AssetBundle CurrentBundle { get; set; }
	public static int CurrentVersion { get; set; }
	public static string CurrentName { get; set; }
	public static string CurrentObj { get { return CurrentName; } }
	public static string CurrentUrl { 
		get {
			return "http://" + MainSettings.hostBundles + "/bundles/" + CurrentName + ".unity3d";
		}
	}

	/// <summary>
	/// Holds only bundles that loaded as non-null; Find scans it in order and returns the first
	/// name match.
	/// </summary>
	List<AssetInfo> loaded_assets;

	void Start ()
	{
		Debug.Log(CurrentBundle);
		if (CurrentBundle != null) {
			CurrentBundle.Unload(true);
		}
		Debug.Log ("Create");
		OnAssetLoadProgress += delegate(BundleManager manager, float percent) {
			// Content progress bar
			Debug.Log("Loading ... " + percent);
		};
		loaded_assets = new List<AssetInfo>();
	}
	
	public void Unload(string name, bool unloadAllLoadedObject)
	{
		AssetInfo info = Find(name);
		if (info != null) {
			// With false, the entry stays listed, so Find and _GetAsset keep returning it after
			// its bundle is unloaded.
			if (unloadAllLoadedObject) {
				loaded_assets.Remove(info);
			}
			info.Bundle.Unload(unloadAllLoadedObject);
		}
	}

	IEnumerator _GetGameObject(AssetInfo info)
	{	
		Debug.Log("Get game Object ... " + info.Name + " : " + info.Bundle);
		// Loads every Sprite in the bundle, and the array is passed to OnGameObjectLoaded a frame
		// later.
		UnityEngine.Object[] objs = info.Bundle.LoadAll(typeof(Sprite));
		yield return objs;
		OnGameObjectLoaded(this, objs);
	}

	public void SendError(string message)
	{
		OnError(this, message);
	}

	public void GetGameObject(string name)
	{
		AssetInfo info = Find(name);
		StartCoroutine("_GetGameObject", info);	
	}

	public void GetGameObject(AssetInfo info)
	{
		StartCoroutine("_GetGameObject", info);	
	}

	/// <summary>
	/// The in-flight download, which Update polls for progress; it is reset to null once the bundle
	/// is taken.
	/// </summary>
	WWW www = null;

	AssetBundleRequest request = null;

	IEnumerator _GetAsset(AssetInfo info)
	{
		Debug.Log("Getting Asset");
		// A name already in the list skips the download, even when the url or version differs.
		AssetInfo _info = Find(info.Name);
		if (_info != null) {
			OnAssetLoaded(this, _info);
			yield return true;
		} else {
			Debug.Log(info.Url);
			
			while (!Caching.ready) {
				yield return null;
			}
			// If the cached copy for this url has a different version, it is downloaded again.
			www = WWW.LoadFromCacheOrDownload(info.Url, info.Version);
			yield return www;

			OnAssetLoadProgress(this, 1);
			if (www.error != null && www.error != string.Empty) {
				OnError(this, www.error);
			}

			Debug.Log("WWW: " + www.error);
			int ee = 0;
			try {
				ee  = ee + 1;
				AssetBundle bundle = www.assetBundle;
				CurrentBundle = bundle;
				Debug.Log(bundle);
				if (bundle == null) {
					ee = ee + 100;
				}
				ee = ee + 1;
				info.Bundle = bundle;
				ee = ee + 1;
				if (bundle != null) {
					loaded_assets.Add(info);
				}
				ee = ee + 1;
			} catch (Exception e) {
				OnError(this, "Exception:" + e.Message + ":" + ee);
			}
			www = null;
			// Fires even after an error, so info.Bundle may be null here.
			OnAssetLoaded(this, info);
		}
	}

	public void GetAsset(string name, string url, int version)
	{	
		AssetInfo info = new AssetInfo();
		info.Name = name;
		info.Bundle = null;
		info.Url = url;
		info.Version = version;

		Debug.Log("Url:" + CurrentUrl);
		Debug.Log("Name:" + CurrentName);
		Debug.Log("Version:" + CurrentVersion);
		Debug.Log("GameObject:" + CurrentVersion);

		StartCoroutine("_GetAsset", info);
	}

	public AssetInfo Find(string name)
	{
		foreach (AssetInfo info in loaded_assets) {
			if (info.Name == name) {
				return info;			
			}
		}
		return null;
	}
		
	bool destroing = false;

	public void Clear()
	{
		// Stops Update's reporting. The list is kept, so Find still returns entries whose bundles
		// are now unloaded.
		destroing = true;
		foreach (AssetInfo info in loaded_assets) {
			Debug.Log("Delete " + info.Name + " ...");
			info.Bundle.Unload(true);
		}
	}

	void Update ()
	{
		if (!destroing) {
			if (www != null) {
				if (!www.isDone) {
					OnAssetLoadProgress(this, www.progress);		
				}
				// Raises OnError on every frame while the error is set, in addition to the single
				// report in _GetAsset.
				if (www.error != string.Empty && www.error != null) {
					OnError(this, www.error);
				}
			}
		}
	}
}
