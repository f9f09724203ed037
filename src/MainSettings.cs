/*
 * Holds game-wide settings, both as inspector fields on the instance and as static values read
 * elsewhere. Awake computes the device id, resolves the server host by DNS, keeps the screen awake
 * and loads Russian or English text based on the system language. Start applies the camera size
 * and copies the analytics component and the bundle version into statics. Those statics therefore
 * hold their defaults until Start has run.
 */
using UnityEngine;
using System.Net;


public class MainSettings : MonoBehaviour 
{
	#region FIELDS
	public int BUNDLE_VERSION = 0;
	public bool ChangeCamera = false;
	public string nameGame = string.Empty;
	public float sizeCamera = 1;
	
	public const string salt = "SALT_PLACEHOLDER";

	private static string deviceId = string.Empty;

	public static int BundleVersion;
    public static string gameProducer = string.Empty;

	public static bool gamePause = false;
	public static int SendTimeout = 2500;
	
	public static float defaultCardMoveTime = 0.3f;
	public static float extraCardMoveTime = 0.15f;
	
	public static string CURRENT_CANVAS = string.Empty;
	// Содержит основные настройки
	public static string HOST = "203.0.113.10";
	public static int PVP_PORT = 10490;
	
	public static string IP = "203.0.113.10";
	public static int INFO_PORT = 10490;

	public static int FEEDBACK_PORT = 10280;

	public static string bundlesAssetsPrefix = "1";
	public static string hostBundles = "203.0.113.20:7080";

	public static GoogleAnalyticsV4 GA;

	public static string DeviceId 
	{
		get{
			return deviceId;
		}
	}
	
	public GoogleAnalyticsV4 googleAnalytics;
	#endregion

	#region MONO
	protected void Awake()
	{
		MainSettings.SetDevId ();
		
		MainSettings.setHost ();
		Debug.Log ("new ip host " + MainSettings.HOST);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Debug.LogError(Application.systemLanguage);
		if (Application.systemLanguage == SystemLanguage.Russian) {
			TextManager.LoadLanguage ("russian");
		} else {
			TextManager.LoadLanguage ("english");
		}
	}

	public static void setHost(){
		// Dns.GetHostEntry blocks until the lookup finishes and throws if it fails. The first
		// returned address replaces the defaults of both HOST and IP.
		MainSettings.HOST = Dns.GetHostEntry ("game-billing.example").AddressList [0].ToString ();
		MainSettings.IP = Dns.GetHostEntry ("game-billing.example").AddressList [0].ToString ();
	}

	public static void SetDevId()
	{
		// The id is computed once per run, and being static it survives later instances and repeat
		// calls.
		if (MainSettings.DeviceId.Length == 0) 
		{
			// Concatenates the device's unique identifier, model and name and hashes the result,
			// so the id changes if any of the three changes.
			deviceId = GetMD5 (SystemInfo.deviceUniqueIdentifier + SystemInfo.deviceModel + SystemInfo.deviceName);
		}
	}

	// Use this for initialization
	protected void Start ()
	{
		
		if(ChangeCamera)
			Camera.main.orthographicSize = sizeCamera;

		GA = googleAnalytics;

		// Copies the inspector value into the static, which stays 0 until this runs.
		BundleVersion = BUNDLE_VERSION;
	
	}
	#endregion


	public static string GetMD5(string text)
	{
		return AFJsonRpc.GetMD5(text);
	}
}
