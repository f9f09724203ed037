/*
 * On its first Update, asks the BundleManager on the same GameObject for one bundle by name, url
 * and version. When the bundle arrives, it requests that bundle's sprites by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestLoad : MonoBehaviour 
{
	BundleManager manager;
	
	public int version = 1;
	
	public string url = "file:///Users/developer/src/Motostrelki.unity3d";
	
	public string bundlename = "MotostrelkiObj";
	
	bool first_update;

	public GameObject cloudObj;

	BundleManager.AssetInfo info;

	void Start()
	{
		// Unity runs every Start before any Update, so the manager's list exists before GetAsset
		// is called.
		manager = GetComponent<BundleManager>();
		
		manager.OnAssetLoaded += HandleManagerOnAssetLoaded;
		manager.OnGameObjectLoaded += HandleManagerOnGameObjectLoaded;
		manager.OnAssetLoadProgress += HandleManagerOnAssetLoadProgress;
		// An empty handler, so raising OnError finds a subscriber.
		manager.OnError += delegate(BundleManager m, string Message) {
		};
	}

	void HandleManagerOnAssetLoadProgress (BundleManager manager, float percent)
	{
	}

	GameObject obj; 

	bool startLoadObj;

	void HandleManagerOnGameObjectLoaded (BundleManager manager, UnityEngine.Object[] gobject)
	{
	}

	public Image card;

	void HandleManagerOnAssetLoaded (BundleManager manager, BundleManager.AssetInfo info)
	{
		Debug.Log("----- on asset load -----" + info.ToString());
		this.info = info;
		// Looks the bundle up by name, so it finds it only if the bundle loaded non-null and was
		// listed.
		manager.GetGameObject(info.Name);
	}

	void Update()
	{
		// first_update makes sure the request is sent only once.
		if (!first_update) {
			first_update = true;
			Debug.Log("GetAsset");
			manager.GetAsset(bundlename, url, version);	
		}
	}

	void OnDisable()
	{
		// If only this component is disabled, the handlers stay subscribed; they are removed, and
		// obj destroyed, only when the GameObject is inactive.
		if (gameObject.active) {
			Debug.Log("Script was disabled");
		} else {	
			DestroyImmediate(obj, true);
			manager.OnAssetLoaded -= HandleManagerOnAssetLoaded;
			manager.OnGameObjectLoaded -= HandleManagerOnGameObjectLoaded;
			manager.OnAssetLoadProgress -= HandleManagerOnAssetLoadProgress;
		}
	}
}
