using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using ru.evrevex.utils;
using ru.evrevex.logic;
using LitJson;
using BestHTTP;

/// <summary>
/// Af json rpc.
/// </summary>
/// 
public class AFJsonRpc : MonoBehaviour, IGameComponent  {
	
	public string host = "http://203.0.113.86:9010/lb/nardi/";
	public string salt = "SALT_PLACEHOLDER";
	private bool busy = false;
	public static string Salt;
	private string lastRequest = string.Empty;
	private byte[] lastRequestData;
	private static long? id = null;
	public long? Id
	{ 
		get 
		{ 
			if (id == null)
			{
				id = UnityEngine.Random.Range(1,1000);
			}
			return id; 
		}
		set { id = value; }
	}
	public bool Busy { get { return busy; } }
	public int requestCount = 5;
	private int currentRequestCount= 0;
	
	public Queue<AFJsonRpcRequest> requestQueue = new Queue<AFJsonRpcRequest>();
	public Queue<AFDataRequest> requestQueueData = new Queue<AFDataRequest>();

	private float counterTimeRequest = 0;
	private bool activeTimeRequest = false;

	private int retryCount = 0;
	
	public static string uuid = string.Empty;
	public static string UUID { 
		get { return uuid; }
		private set { uuid = value; }
	}
	
	public static string muuid = string.Empty;
	public static string MUUID { 
		get { return muuid; } 
		private set { muuid = value; }
	}

	public static string GetMD5(string text){
		MD5 md5 = MD5.Create();
		byte[] bytes = md5.ComputeHash(Encoding.Default.GetBytes(text));
		
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < bytes.Length; i++)
		{
			sb.Append(bytes[i].ToString("x2"));		
		}
		return sb.ToString();
	}

	#region AFJsonRpcRequest
	
	public class AFJsonRpcRequest
	{
		public string Method { get; set; }
		public object[] Args { get; set; }
		public int Tid { get; set; }
		public void SetArgs(params object[] args)
		{
			Args = args;
		}
	}

	public class AFDataRequest
	{
		public object[] Args { get; set; }
	}

	#endregion
	
	#region UnityWebRequest Events
	
	public delegate void DUniWebHttpError(int statusCode, System.Exception error);
	private event DUniWebHttpError OnHttpError;
	
	public delegate void DUniWebJsonRpcResponse(JsonData data);
	private event DUniWebJsonRpcResponse OnJsonRpcError;
	private event DUniWebJsonRpcResponse OnJsonRpcResponse;
	private event DUniWebJsonRpcResponse OnJsonRpcUpdateInfo;
	
	#endregion
	
	#region AFJsonRpc Events

	public event DLogicEvent OnResult;	
	
	#endregion

	void Awake()
	{
		string ANDROID_ID = string.Empty;
		
		#if UNITY_ANDROID  && !UNITY_EDITOR
		try{
			AndroidJavaClass  uPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = uPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject  contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
		    ANDROID_ID = secure.CallStatic<string>("getString", contentResolver, "android_id");	
		}
		catch(System.Exception){ 
		}
		#endif
		
		UUID = GetMD5(SystemInfo.deviceUniqueIdentifier + SystemInfo.deviceModel + SystemInfo.deviceName);
		if (ANDROID_ID.Length > 0)
		{
			UUID = UUID + ":" + ANDROID_ID;
		}
	}
	private string GetMacWiFiAndroid()
	{
		string mac = string.Empty;
		
		using(AndroidJavaObject upObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    	    .GetStatic<AndroidJavaObject>("currentActivity"))
		{
		    AndroidJavaObject wifiService = upObj.Call<AndroidJavaObject>("getSystemService", "wifi");
		    AndroidJavaObject wifiInfo = wifiService.Call<AndroidJavaObject>("getConnectionInfo");
	        mac = wifiInfo.Call<string>("getMacAddress");
		}
		Debug.Log(mac);
		return mac;
	}
	
	void Start () {
		OnHttpError += (statusCode, error) => 
		{ 
			busy = false;
			if (OnResult != null)
			{
				OnResult(this, new LogicEventArgs("response_jsonrpc_error", statusCode, error));
			}
		};
	
		OnJsonRpcError += (data) => 
		{ 
			if (OnResult != null) 
			{
				OnResult(this, new LogicEventArgs("response_jsonrpc_rpcerror", data));
			}
		};
	
		OnJsonRpcResponse += (data) => 
		{
			busy = false; 
			if (OnResult != null) 
			{ 
				OnResult(this, new LogicEventArgs("response_jsonrpc", data));
			}
		};

		OnJsonRpcUpdateInfo += (data) => 
		{
			busy = false; 
			if (OnResult != null) 
			{ 
				OnResult(this, new LogicEventArgs("response_get_update_info", data));
			}
		};

		AFJsonRpc.Salt = salt;
	}

	private string getJsonRpcRequest(string method, params object[] args)
	{
		string request = "{" + string.Format(
												@"
""jsonrpc"" : ""2.0"",
""method"" : ""{0}"",
""params"" : {1},
""id"" : {2}
",
												method, JsonMapper.ToJson(args), Id) + "}";
		if (Id != null) {
			Id++;
		}
		Debug.LogError(request);
		return request;
	}

	private byte[] getDataRequest(params object[] args) 
	{
		RequestParams prms = (RequestParams)args[0];
		byte[] buffer = new byte[0];
		Debug.LogError(U.ToString(buffer));
		return buffer;
	}
	#region UnityWebRequest

	IEnumerator webRequest(string json)
	{
		try
		{
			return _webRequest(json);
		}
		catch (AfJsonRpcException exp)
		{
			Debug.LogError("JSON Exception found");
			retryCount++;
			if (retryCount<5)
			{
				StartCoroutine(webRequest(json));
			}
			else{
				OnJsonRpcError(exp.JsonData);
			}
		}
		catch (System.Exception exp)
		{
			Debug.LogError("System Exception found:"+exp.Message);
			retryCount++;
			if (retryCount<5)
			{
				StartCoroutine(webRequest(json));
			}
			else
			{
				OnHttpError(10000, exp);

				JsonData err_data = JsonMapper.ToObject(@"{ ""error"": ""httperror"", ""id"": -1, ""result"": """" }");
				OnJsonRpcError(err_data);
			}
		}
		return null;
	}

	IEnumerator webDataRequest(byte[] data)
	{
		try
		{
			return _webDataRequest(data);
		}
		catch (AfJsonRpcException exp)
		{
			Debug.LogError("JSON Exception found");
			retryCount++;
			if (retryCount<5)
			{
				StartCoroutine(webDataRequest(data));
			}
			else{
				OnJsonRpcError(exp.JsonData);
			}
		}
		catch (System.Exception exp)
		{
			Debug.LogError("System Exception found:"+exp.Message);
			retryCount++;
			if (retryCount<5)
			{
				StartCoroutine(webDataRequest(data));
			}
			else
			{
				OnHttpError(10000, exp);

				JsonData err_data = JsonMapper.ToObject(@"{ ""error"": ""httperror"", ""id"": -1, ""result"": """" }");
				OnJsonRpcError(err_data);
			}
		}
		return null;
	}


	private string responseResult = string.Empty;
	private string exceptionResult = string.Empty;
	private string urlUpdate = string.Empty;
	
	IEnumerator GetRequest()
	{
		responseResult = null;
		exceptionResult = null;
		var request = (HttpWebRequest)System.Net.WebRequest.Create(urlUpdate);
		request.BeginGetResponse(new AsyncCallback(GetRequestCallback), request);
		
		float timeoutLimit = 10.0f;
		while (responseResult== null && exceptionResult == null)
		{
			yield return new WaitForEndOfFrame();
			if ((timeoutLimit -= Time.deltaTime) < 0)
			{
				exceptionResult = "Exception timeout responce";
			}
		}

		if (responseResult == null)
		{
			OnHttpError(11111, new System.SystemException(exceptionResult));
		}
		else
		{
			JsonData data = JsonMapper.ToObject(responseResult);
			OnJsonRpcUpdateInfo(data);
		}
	}

	void GetRequestCallback(IAsyncResult result)
	{
		var request = result.AsyncState as HttpWebRequest;
		if (request != null)
		{
			try
			{
				var response = request.EndGetResponse(result);
				Debug.Log("OK!");
				using (var reader = new StreamReader(response.GetResponseStream()))
				{
					var text = reader.ReadToEnd();
					Debug.Log(text);
					responseResult = text;
				}
			}
			catch (WebException exc)
			{
				Debug.Log("FAIL!");
				exceptionResult = exc.Message;
			}
		}
	}

	IEnumerator getRequest()
	{
		currentRequestCount++;
		float maxTimeout = MainSettings.SendTimeout/1000.0f;
		HTTPRequest request;
		try 
		{
			request = new HTTPRequest(new System.Uri(urlUpdate));
			request.Timeout = System.TimeSpan.FromSeconds(maxTimeout);
			request.Send();
		} 
		catch (System.Exception exp)
		{
			Debug.LogError(exp.Message);
			OnHttpError(11111, exp);
			yield break;
		}
		
		activeTimeRequest = true;
		counterTimeRequest = 0;
		
		yield return StartCoroutine(request);
		
		activeTimeRequest = false;
		counterTimeRequest = 0;
		
		if (request.Exception != null)
		{
			if (currentRequestCount < requestCount) {
				StartCoroutine("getRequest");
			}
			else {
				OnHttpError(10001, request.Exception);
			}
		}
		else
		{
			try 
			{
				HTTPResponse response = request.Response;
				Debug.Log(response.DataAsText);
				JsonData data = JsonMapper.ToObject(response.DataAsText);
				OnJsonRpcUpdateInfo(data);
			}
			catch(System.Exception exp)
			{
				Debug.LogError(exp.Message + " .....>>>>> ");
				JsonData err_data = JsonMapper.ToObject(@"{ ""error"": ""httperror"", ""id"": -1, ""result"": """" }");
				OnJsonRpcError(err_data);
			}
		}
	}
	#endregion
	
	#region AFJsonRpc

	public void RetryLastRequest()
	{
		WebRequest(lastRequest);
	}
	
	public void JsonRpcRequest(AFJsonRpcRequest request)
	{
		if (requestQueue.Count == 0)
		{
			WebRequest(getJsonRpcRequest(request.Method, request.Args));
		}
		else
		{
			requestQueue.Enqueue(request);
		}
	}

	public void DataRequest(AFDataRequest request)
	{
		if (requestQueueData.Count == 0)
		{
			WebRequestData(getDataRequest(request.Args));
		}
		else
		{
			requestQueueData.Enqueue(request);
		}
	}
	
	public void WebRequest(string json)
	{
		currentRequestCount = 0;
		lastRequest = json;
		retryCount = 0;
		StartCoroutine("webRequest", json);
	}

	public void WebRequestData(byte[] data)
	{
		currentRequestCount = 0;
		lastRequestData = data;
		retryCount = 0;
		StartCoroutine("webDataRequest", data);
	}
	
	private IEnumerator _webRequest(string json)
	{
		busy = true;
		currentRequestCount++;
		float maxTimeout = MainSettings.SendTimeout/1000.0f;

		HTTPRequest request;
		try 
		{
			request = new HTTPRequest(new System.Uri(host), HTTPMethods.Post);
			request.RawData = Encoding.UTF8.GetBytes(json);
			request.AddHeader("Content-Type", "application/json");
	
			request.Timeout = System.TimeSpan.FromSeconds(maxTimeout);
			request.Send();
		} 
		catch (System.Exception exp)
		{
			Debug.LogError(exp.Message);
			OnHttpError(10002, exp);
			yield break;
		}

		activeTimeRequest = true;
		counterTimeRequest = 0;
		
		yield return StartCoroutine(request);
		
		activeTimeRequest = false;
		counterTimeRequest = 0;
		
		if (request.Exception != null)
		{
			if (currentRequestCount < requestCount) {
				StartCoroutine("webRequest", json);
			}
			else {
				OnHttpError(10001, request.Exception);
			}
		}
		else
		{
			HTTPResponse response = request.Response;
			if (response == null)
			{
				OnHttpError(10001, null);
			}
			else if (response.StatusCode > 299)
			{
				OnHttpError(response.StatusCode, null);
			}
			else
			{
				try
				{
					JsonData data = JsonMapper.ToObject(response.DataAsText);
					RaiseJsonRpcResult(data);
				}
				catch (System.Exception exp)
				{
					OnHttpError(10000, exp);
					JsonData err_data = JsonMapper.ToObject(@"{ ""error"": ""httperror"", ""id"": -1, ""result"": """" }");
					OnJsonRpcError(err_data);
				}
				Debug.Log( response.DataAsText );
			}
		}
	}

	// A reply whose "error" is present and not null is an RPC error; any other reply is a response.
	private void RaiseJsonRpcResult(JsonData data)
	{
		if (data != null && data.IsObject && data.ContainsKey("error") && data["error"] != null)
		{
			Debug.LogError(data["error"].ToString());
			OnJsonRpcError(data);
		}
		else
		{
			OnJsonRpcResponse(data);
		}
	}

	private IEnumerator _webDataRequest(byte[] data)
	{
		busy = true;
		currentRequestCount++;
		float maxTimeout = MainSettings.SendTimeout/1000.0f;
		HTTPRequest request;
		try 
		{
			request = new HTTPRequest(new System.Uri(host), HTTPMethods.Post);
			request.RawData = data;
			
			request.AddHeader("Content-Type", "application/json");
			
			request.Timeout = System.TimeSpan.FromSeconds(maxTimeout);
			request.Send();
		} 
		catch (System.Exception exp)
		{
			Debug.LogError(exp.Message);
			OnHttpError(10002, exp);
			yield break;
		}
		
		activeTimeRequest = true;
		counterTimeRequest = 0;
		
		yield return StartCoroutine(request);
		
		activeTimeRequest = false;
		counterTimeRequest = 0;
		
		if (request.Exception != null)
		{
			if (currentRequestCount < requestCount) {
				StartCoroutine("webDataRequest", data);
			}
			else {
				OnHttpError(10001, request.Exception);
			}
		}
		else
		{
			HTTPResponse response = request.Response;
			if (response == null)
			{
				OnHttpError(10001, null);
			}
			else if (response.StatusCode > 299)
			{
				OnHttpError(response.StatusCode, null);
			}
			else
			{
				try
				{
					JsonData dataj = JsonMapper.ToObject(response.DataAsText);
					RaiseJsonRpcResult(dataj);
				}
				catch (System.Exception exp)
				{
					OnHttpError(10000, exp);
					JsonData err_data = JsonMapper.ToObject(@"{ ""error"": ""httperror"", ""id"": -1, ""result"": """" }");
					OnJsonRpcError(err_data);
				}
				Debug.Log( response.DataAsText );
			}
		}
	}

	
	#endregion
	
	#region MonoBehaviour

	void Update () { 
		if (activeTimeRequest) {
			counterTimeRequest += Time.deltaTime;
		}
		
		if (busy == false) {
			if (requestQueue.Count > 0) {
				JsonRpcRequest(requestQueue.Dequeue());
			}	
		}

	}
	#endregion

	#region IGameComponent implementation

	public void Show (params object[] args)
	{
	}
	
	public void Hide (params object[] args)
	{
	}

	public void Do (params object[] args)
	{
		this.JsonRpcRequest(new AFJsonRpcRequest() 
		                    { 
								Method = (string)args[0],
								Args = args.Copy(1)
							}
		);
	}

	public void DoHost (params object[] args)
	{
		host = args[1] as string;
		this.JsonRpcRequest(new AFJsonRpcRequest() 
		                    { 
								Method = (string)args[0],
								Args = args.Copy(2)
							}
		);
	}

	public void DoData (params object[] args)
	{
		host = args[1] as string;
		this.DataRequest(new AFDataRequest() 
		                    { 
								Args = args.Copy(2)
							}
		);
	}

	public void Get (params object[] args)
	{
		currentRequestCount = 0;
		retryCount = 0;
		urlUpdate = FormUrl(args);
		StartCoroutine("getRequest");
	}

	public void GetHost (params object[] args)
	{
		currentRequestCount = 0;
		retryCount = 0;
		if (args.Length == 1) {
			host = "http://"+MainSettings.IP+":"+MainSettings.INFO_PORT+"/lb/durak/";
			urlUpdate = FormUrl(args);
		}
		else if (args.Length == 2)
		{
			host = args[1] as string;
			urlUpdate = FormUrl(args[0] as RequestParams);
		}
		StartCoroutine("getRequest");
	}
	
	private string FormUrl(object[] prms)
	{
		return FormUrl((RequestParams)prms[0]);
	}
	
	private string FormUrl(RequestParams prms)
	{
		string arg = prms.ToString();
		string[] urls = arg.Split('&');
		System.Array.Sort(urls);
		string toSortArg = string.Join(string.Empty, urls)+salt;
		string url = host+"?"+arg+"&sig="+GetMD5(toSortArg);
		Debug.LogError(url);
		return url;
	}

	public bool IsShow { 
		get { return true; } 
		set {  }
	}

	#endregion


}
