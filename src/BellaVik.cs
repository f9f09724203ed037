/*
 * Sends HTTP requests through BestHTTP coroutines and reports each outcome as a BellaVikResponse
 * through one of two events. A BellaVikRequest carries a method, arguments and an id taken from a
 * shared counter, and renders itself as a query string or a JSON body. Send picks the HTTP form
 * and starts the _send coroutine. POST_PLAIN requests are kept in a dictionary by id until a 200
 * or 201 reply carries their id back, so ResendLastPlainPost can send them again. A second path
 * posts wp8Request with HttpWebRequest callbacks and a polling coroutine. BellaVikAssigner links
 * global logic events to this component.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using BestHTTP;
using LitJson;

public class BellaVik : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// _send and PostWP8 raise these events directly, so a handler must be attached before any
	/// request finishes.
	/// </summary>
	public delegate void DBellaVikResponse(BellaVikResponse apiresponse);
	
	public event DBellaVikResponse OnBellaVikResponse;
	public event DBellaVikResponse OnBellaVikPlainResponse;
	/// <summary>
	/// Successive POST_PLAIN timeouts in seconds, read in order through GetTimeout.
	/// </summary>
	private float[] timeoutReceive = { 3f, 4f, 5f, 6f, 7f};
	private int timeoutInd = 0;
	
	public string host;
	public string hostPost;
	
	public class BellaVikRequest 
	{
		/// <summary>
		/// Shared by all requests and seeded once at random from 1 to 9999, so ids rise by one per
		/// constructed request; a seed of 500 gives ids 500, 501, 502.
		/// </summary>
		private static int lastId = UnityEngine.Random.Range(1,10000);
		public string Method  { get; set; }
		public Dictionary<string, object> Args { get; protected set; }
		public long Id { get; set; }
		public enum BellaVikHttpMethod {GET, POST, POST_PLAIN}
		
		public BellaVikHttpMethod HttpMethod; 
		
		public string  StringArgs;
		
		public BellaVikRequest(string method, Dictionary<string, object> args)
		{
			Method = method;
			Args = args;
			Id = BellaVikRequest.lastId;
			BellaVikRequest.lastId++;
		}
		
		public BellaVikRequest(string method, string args)
		{
			Method = method;
			StringArgs = args;
			Id = BellaVikRequest.lastId;
			BellaVikRequest.lastId++;
		}
		
		public BellaVikRequest(string method):this(method, new Dictionary<string, object>())
		{}
		
		/// <summary>
		/// Query string for GET. It adds the id into Args itself, so Args already holding an "id"
		/// key makes Add throw. Values are escaped with Uri.EscapeDataString but keys are not, so
		/// "x y" under key a becomes a=x%20y, and the pairs are joined with &amp;.
		/// </summary>
		public string ToUrlArgs()
		{
			if (Args == null) 
			{
				Args = new Dictionary<string, object>();
			}
			Args.Add("id", Id.ToString());
			List<string> args = new List<string>();
			foreach(var key in Args.Keys)
			{
				args.Add(string.Format("{0}={1}", key, System.Uri.EscapeDataString(Args[key].ToString())));
			}
			
			return string.Join("&", args.ToArray());
		}
		
		/// <summary>
		/// JSON body for POST, built by hand with "id" first and then one member per supported
		/// argument.
		/// </summary>
		public string ToPOST()
		{
			string json = "{";
			json += string.Format("\"id\":{0},", Id);
			List<string> args = new List<string>();
			foreach(var key in Args.Keys)
			{
				// Only int, string, the listed array types and JsonData are written; a value of
				// any other type, or null, is skipped or throws. String values are written as
				// escaped JSON strings.
				if (Args[key].GetType() == typeof(int))
				{
					args.Add(string.Format("\"{0}\":{1}", key, Args[key]));
				}
				if (Args[key].GetType() == typeof(string))
				{
					JsonWriter writer = new JsonWriter();
					writer.Validate = false;
					writer.Write((string)Args[key]);
					args.Add(string.Format("\"{0}\":{1}", key, writer));
				}
				if (Args[key].GetType() == typeof(string[]) || Args[key].GetType() == typeof(int[]) || Args[key].GetType() == typeof(float[]) || Args[key].GetType() == typeof(double[]))
				{
					args.Add(string.Format("\"{0}\":{1}", key, JsonMapper.ToJson(Args[key])));
				}
				if (Args[key].GetType() == typeof(JsonData))
				{
					args.Add(string.Format("\"{0}\":{1}", key, ((JsonData)Args[key]).ToJson()));
				}
			}
			
			json += string.Join(",", args.ToArray());
			json += "}";
			return json;
		}
		
		public string ToPOST(string par)
		{
			string json = "{";
			json += string.Format("\"id\":{0},", Id);
			Debug.Log(" RESULT = " + json + "}");
			return json;
		}
		
	}
	
	/// <summary>
	/// Result is null for responses built from a status code alone, and Id stays 0 when no id is
	/// given.
	/// </summary>
	public class BellaVikResponse
	{
		public BellaVikResponse(string text)
		{
			this.Result = new BellaVikResult(text);
			StatusCode = 200;
		}
		
		public BellaVikResponse(string text, long id)
		{
			this.Result = new BellaVikResult(text);
			Id = id;
			StatusCode = 200;
		}
		
		public BellaVikResponse(int code)
		{
			this.StatusCode = code;
		}
		
		public BellaVikResponse(int code, long id)
		{
			this.StatusCode = code;
			this.Id = id;
		}
		
		public BellaVikResponse(int code, string text)
		{
			this.StatusCode = code;
			this.Result = new BellaVikResult(text);
		}
		
		public long Id { get; protected set; }
		public BellaVikResult Result { get; protected set; }
		public string Error { get; protected set; }
		public int StatusCode { get; protected set; }
		
		public class BellaVikResult
		{
			public BellaVikResult(string result)
			{
				this.Result = result;
			}
			
			public string Result { get; protected set; }
			
			private JsonData _toJson = null;
			/// <summary>
			/// Parses Result on the first call and caches it; a parse that throws leaves the cache
			/// empty, so the next call parses again.
			/// </summary>
			public JsonData ToJson()
			{
				if (_toJson == null)
				{
					_toJson = JsonMapper.ToObject(this.Result);
				}
				return _toJson;
			}
		}
	}
	
	long lastId { get; set; }
	
	/// <summary>
	/// POST_PLAIN requests still waiting for a successful reply, keyed by id; Send adds them and
	/// _send removes them.
	/// </summary>
	Dictionary<long,BellaVikRequest> requests = new Dictionary<long, BellaVikRequest>();
	
	IEnumerator _send (BellaVikRequest apirequest, string url)
	{
		HTTPRequest webrequest;
		if (apirequest.HttpMethod == BellaVikRequest.BellaVikHttpMethod.GET)
		{
			url = url + "?" + apirequest.ToUrlArgs();
			webrequest = new HTTPRequest(new System.Uri(url));
		}
		else if (apirequest.HttpMethod == BellaVikRequest.BellaVikHttpMethod.POST)
		{
			webrequest = new HTTPRequest(new System.Uri(url), HTTPMethods.Post); 
			webrequest.RawData = System.Text.Encoding.UTF8.GetBytes(apirequest.ToPOST());
		}
		else
		{
			// POST_PLAIN ignores the url argument and posts StringArgs to hostPost. Only this form
			// sends an Id header and uses the growing timeout from GetTimeout.
			url = hostPost;
			webrequest = new HTTPRequest(new System.Uri(url), HTTPMethods.Post); 
			webrequest.RawData = System.Text.Encoding.UTF8.GetBytes(apirequest.StringArgs);
			if (apirequest.StringArgs.Length > 0)
			{
				Debug.LogError("Send ID: " + apirequest.Id + " = " + apirequest.StringArgs);
			}
			webrequest.AddHeader("Id",apirequest.Id.ToString());
			webrequest.Timeout = System.TimeSpan.FromSeconds(GetTimeout());
		}
		webrequest.Send();
		
		yield return StartCoroutine(webrequest);
		
		if (webrequest.Exception == null && webrequest.Response != null)
		{
			HTTPResponse webresponse = webrequest.Response;
			long header_id = 0;
			// The id is read back from the request's own Id header. A missing or non-numeric value
			// leaves 0, which is what GET and POST get, since they send no such header.
			long.TryParse(webrequest.GetFirstHeaderValue("Id"), out header_id);
			
			BellaVikResponse apiresponse;
			switch (webresponse.StatusCode) {

			case 200:
			case 201:
				// A success starts the timeout sequence over at its first value.
				timeoutInd = 0;
				apiresponse = new BellaVikResponse(webresponse.DataAsText, header_id);
				// Drops the stored POST_PLAIN request with this id, so it can no longer be resent.
				requests.Remove(apiresponse.Id);
				break;
			default:
				apiresponse = new BellaVikResponse(webresponse.StatusCode , header_id);
				break;
			}                                           
			
			if (apirequest.HttpMethod != BellaVikRequest.BellaVikHttpMethod.POST_PLAIN)
			{
				OnBellaVikResponse(apiresponse);
			}
			else
			{
				OnBellaVikPlainResponse(apiresponse);
			}
		}
		else
		{
			// A transport failure or a missing response is reported as status 500 under the
			// request's own id rather than a header id.
			webrequest.Abort();
			BellaVikResponse apiresponse = new BellaVikResponse(500, apirequest.Id);
			if (apirequest.HttpMethod != BellaVikRequest.BellaVikHttpMethod.POST_PLAIN)
			{
				OnBellaVikResponse(apiresponse);
			}
			else
			{
				OnBellaVikPlainResponse(apiresponse);
			}
		}
	}
	
	public long Send(string url, BellaVikRequest apirequest)
	{
		StartCoroutine (_send (apirequest, url));
		
		return apirequest.Id;
	}
	
	/// <summary>
	/// An unknown method string leaves HttpMethod as it was, which is GET for a new request because
	/// GET is the enum's first member. POST_PLAIN also records the request for resending, and
	/// registering the same request twice makes Dictionary.Add throw.
	/// </summary>
	public long Send(string url, BellaVikRequest apirequest, string method)
	{
		switch (method)
		{
		case "GET":
			apirequest.HttpMethod = BellaVikRequest.BellaVikHttpMethod.GET;
			break;
		case "POST":
			apirequest.HttpMethod = BellaVikRequest.BellaVikHttpMethod.POST;
			break;
		case "POST_PLAIN":
			apirequest.HttpMethod = BellaVikRequest.BellaVikHttpMethod.POST_PLAIN;
			lastId = apirequest.Id;
			requests.Add(apirequest.Id, apirequest);
			break;
		default:
			break;
		}
		
		StartCoroutine (_send(apirequest, url));
		
		return apirequest.Id;
	}
	
	/// <summary>
	/// Returns the current entry and steps forward, clamping at the last one. Calls return 3, 4, 5,
	/// 6, 7, 7, and so on, until a 200 or 201 reply sets the index back to 0.
	/// </summary>
	float  GetTimeout()
	{
		float timeout = timeoutReceive[timeoutInd++];
		if (timeoutInd >= timeoutReceive.Length)
		{
			timeoutInd = timeoutReceive.Length-1;
		}
		return timeout;
	}
	
	/// <summary>
	/// Posts wp8Request as JSON to host without BestHTTP, so wp8Request must be set first. The body
	/// is written in GetRequestStreamCallback, and PostWP8 handles the result.
	/// </summary>
	void WebRequest()
	{
		var request = (HttpWebRequest)System.Net.WebRequest.Create(host);
		request.ContentType = "application/json";
		request.Method = "POST";
		
		// Cleared by GetRequestCallback, or by GetRequestStreamCallback when the request can't be
		// sent, which ends the PostWP8 wait loop.
		isPostProcess = true;
		request.BeginGetRequestStream(new System.AsyncCallback(GetRequestStreamCallback), request);
		
		StartCoroutine("PostWP8");
	}
	
	BellaVikRequest wp8Request;
	HttpWebResponse wp8Response;
	bool isPostProcess = false;
	
	/// <summary>
	/// Writes the JSON body, then asks for the response. Any failure here clears wp8Response, so
	/// PostWP8 reports 500.
	/// </summary>
	void GetRequestStreamCallback(IAsyncResult ar)
	{
		HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
		
		try
		{
			Stream postStream = request.EndGetRequestStream(ar);
			byte[] byteArray = Encoding.UTF8.GetBytes(wp8Request.ToPOST());
			postStream.Write(byteArray, 0, byteArray.Length);
			postStream.Close();
			request.BeginGetResponse(new System.AsyncCallback(GetRequestCallback), request);
		}
		catch (Exception)
		{
			wp8Response = null;
			isPostProcess = false;
		}
	}
	
	/// <summary>
	/// Stores the response, or null on a WebException. Whenever the state is an HttpWebRequest, the
	/// finally block clears isPostProcess so the waiting coroutine can go on.
	/// </summary>
	private void GetRequestCallback(IAsyncResult result)
	{
		var request = result.AsyncState as HttpWebRequest;
		if (request != null)
		{
			try
			{
				var response = (HttpWebResponse)request.EndGetResponse(result);
				Debug.Log("OK!");
				wp8Response = response;
			}
			catch (WebException)
			{
				
				wp8Response = null;
			}
			finally
			{
				isPostProcess = false;
			}
		}
	}
	
	/// <summary>
	/// Polls each frame until the response callback finishes, then raises OnBellaVikResponse with 500
	/// when no response arrived.
	/// </summary>
	System.Collections.IEnumerator PostWP8()
	{
		while (isPostProcess)
		{
			yield return new WaitForEndOfFrame();
		}
		
		BellaVikResponse apiresponse;
		if (wp8Response != null)
		{
			using(var reader = new StreamReader(wp8Response.GetResponseStream()))
			{
				string text = reader.ReadToEnd();
				Debug.Log(text);
				switch ((int)wp8Response.StatusCode) {
				case 200:
				case 201:
					apiresponse = new BellaVikResponse(text);
					break;
				default:
					apiresponse = new BellaVikResponse((int)(wp8Response.StatusCode));
					break;
				}                                           
				OnBellaVikResponse(apiresponse);
			}
		}
		else
		{
			apiresponse = new BellaVikResponse(500);   
			OnBellaVikResponse(apiresponse);
		}
	}
	
	public long Send(string url, string method)
	{
		return Send(url, new BellaVikRequest(method));
	}
	
	/// <summary>
	/// Resends through the two-argument Send, so the stored POST_PLAIN form is kept and the post
	/// goes to hostPost whatever url is. Returns -1 when the id is no longer stored, for example
	/// after a 200 reply removed it.
	/// </summary>
	public long ResendLastPlainPost(string url, long id)
	{
		Debug.LogError("Resend id: " + id);
		if (requests.ContainsKey(id))
		{
			return Send(url, requests[id]);
		}
		return -1;
	}
	
}
/// <summary>
/// Bridges global logic events to this component and sends its results back to the active
/// controller.
/// </summary>
public class BellaVikAssigner : AssignerBase, IAssigner 
{
	protected override void HandleOnGlobalEvent (object sender, ru.evrevex.logic.LogicEventArgs args)
	{
		// Only "on_bellavik_request" events are forwarded, as a "Do" call with the event's
		// arguments.
		if (args.EventName == "on_bellavik_request")
		{
			Do("Do", args.Args);
		}
	}
	
	protected override void HandleOnResult (object sender, ru.evrevex.logic.LogicEventArgs args)
	{
		// Passes the result's arguments, together with its event name, on to Controller.Active.Do.
		Controller.Active.Do(args.Args.Insert(args.EventName, 0));
	}

}
