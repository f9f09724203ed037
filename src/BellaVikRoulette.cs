/*
 * Sends HTTP requests through the BellaVik component and turns its responses into events. Do maps
 * a command name to an endpoint URL and sends a request for it. Start subscribes to BellaVik's two
 * response events and routes each response by status code. JSON responses come back out through
 * OnResult as "response_jsonrpc", "response_jsonrpc_rpcerror" or "response_jsonrpc_error". Plain
 * responses go to OnJsonRpcPlainResponse or OnJsonRpcPlainError, together with the request id.
 * DoPostPlain and ResendMsgById work with raw payloads sent to a host given by the caller.
 */
using UnityEngine;
using System;

using ru.evrevex.logic;
using ru.evrevex.utils;

/// <summary>
/// Start fetches the BellaVik itself, so the required component must sit on the same GameObject.
/// </summary>
[RequireComponent(typeof(BellaVik))]
public class BellaVikRoulette : GameComponentBase
{
	public BellaVik bellaVik;
	
	public delegate void DBellaVikHttpError(Int32 statusCode, Exception error);
	public event DBellaVikHttpError OnHttpError;
	
	public delegate void DBellaVikJsonRpcResponse(LitJson.JsonData data);
	public event DBellaVikJsonRpcResponse OnJsonRpcError, OnJsonRpcResponse;
	public delegate void DBellaVikJsonRpcPlainResponse(String data, Int64 id);
	public event DBellaVikJsonRpcPlainResponse OnJsonRpcPlainResponse;
	public delegate void DBellaVikJsonRpcPlainError(Int32 statusCode, Exception error, Int64 id);
	public event DBellaVikJsonRpcPlainError OnJsonRpcPlainError;
	
	public override event DLogicEvent OnResult;

	void Start()
	{
		bellaVik = GetComponent<BellaVik>();
		
		// Each of these three handlers forwards to OnResult only when something subscribes to it,
		// so the events are never invoked as null.
		OnHttpError += (Int32 statusCode, Exception error) => {
			if (null != OnResult) OnResult(this, new ru.evrevex.logic.LogicEventArgs("response_jsonrpc_error", statusCode, error));
		};
		OnJsonRpcError += (LitJson.JsonData data) => {
			if (null != OnResult) OnResult(this, new ru.evrevex.logic.LogicEventArgs("response_jsonrpc_rpcerror", data));
		};
		OnJsonRpcResponse += (LitJson.JsonData data) => {
			if (null != OnResult) OnResult(this, new ru.evrevex.logic.LogicEventArgs("response_jsonrpc", data));
		};

		// The status code is compared as a string. Only 200 and 201 count as success; any other
		// code reaches OnHttpError with a null exception.
		bellaVik.OnBellaVikResponse += (BellaVik.BellaVikResponse apiresponse) => {
			Debug.Log(apiresponse.StatusCode);
			switch(apiresponse.StatusCode.ToString()) {
				case "200":
				case "201":
				    // This try also covers the handlers invoked below. An exception from parsing
				    // or from a subscriber is reported through OnHttpError with the fixed status
				    // 10000 and the exception.
				    try {
						Debug.Log(" +++ " + apiresponse.Result.Result);
						LitJson.JsonData jsonResponse = apiresponse.Result.ToJson();
						bool isError = false;
						try {
							// A missing "error" key throws here, and that is treated as a successful
							// response; a non-null error that is not an empty string is an RPC error.
							LitJson.JsonData error = jsonResponse["error"];
							isError = null != error && !(error.IsString && String.Empty == (String)error);
						}
						catch {}
						// Both events have a handler attached in this method, so invoking them
						// directly cannot hit a null delegate.
						if(isError) {	OnJsonRpcError(jsonResponse);	}
						else {	OnJsonRpcResponse(jsonResponse);	}
					}
					catch (Exception e) {	OnHttpError(10000, e);	}
					break;
				default:
					OnHttpError(apiresponse.StatusCode, null);
					break;
			}
		};
		
		// Here the inner catch swallows any exception raised while invoking
		// OnJsonRpcPlainResponse. The outer catch, with status 10000, is reached only if reading
		// the result itself throws.
		bellaVik.OnBellaVikPlainResponse += (BellaVik.BellaVikResponse apiresponse) => {
			switch(apiresponse.StatusCode.ToString()) {
				case "200":
				case "201":
				    try {
						String data = apiresponse.Result.Result;
						try {	OnJsonRpcPlainResponse(data, apiresponse.Id);	}
						catch {}
					}
					catch (Exception e) {	OnJsonRpcPlainError(10000, e, apiresponse.Id);	}
					break;
				default:
					Debug.Log(apiresponse.StatusCode);
					OnJsonRpcPlainError(apiresponse.StatusCode, new System.Exception(), apiresponse.Id);
					break;
			}
		};
	}
	
	public void Do(params object[] args) {
		args = args[0] as object[];
		String baseUrl = MainSettings.IP + ":" + MainSettings.INFO_PORT;
		String apiSlot = String.Empty;
		switch((String)args[0]) {
			case "send_receipt": apiSlot = "http://" + baseUrl + "/store/receipt/"; break;
			case "buy_local_item": apiSlot = "http://" + baseUrl + "/store/buy/"; break;
			case "send_restore_local_buy": apiSlot = "http://" + baseUrl + "/store/restore/"; break;
			case "send_restore_receipts": apiSlot = "http://" + baseUrl + "/store/restore_receipts/"; break;
			case "send_randomorg": apiSlot = "http://api.random.org/json-rpc/1/invoke"; break;			
			
			// These four commands share one endpoint and differ only in the command name carried
			// by the request.
			case "get_medal_rewards": case "get_bonus": case "lobby_info": case "unbind":
				apiSlot = "http://" + baseUrl + "/billing/durak/"; break;
			// Feedback goes to FEEDBACK_PORT on the same IP rather than to INFO_PORT.
			case "send_feedback": apiSlot = "http://" + MainSettings.IP + ":" + MainSettings.FEEDBACK_PORT + "/feedback/new/durak/"; break;
			
			case "import": apiSlot = "http://" + baseUrl + "/friends/durak/"; break;
		}
		
		if(2 < args.Length) {
			bellaVik.Send(apiSlot, new BellaVik.BellaVikRequest((String)args[0], (System.Collections.Generic.Dictionary<string, object>)args[1]), (String)args[2]);
		}
		else {
			bellaVik.Send(apiSlot, new BellaVik.BellaVikRequest((String)args[0]), (String)args[1]);
		}
	}
	
	/// <summary>
	/// This overwrites both host fields on the shared BellaVik, so later requests on this component
	/// start from the new host.
	/// </summary>
	public void DoPostPlain(String host, String payload, String method) {
		bellaVik.host = host;
		bellaVik.hostPost = host;
		bellaVik.Send(host, new BellaVik.BellaVikRequest(method, payload), method);
	}
	
	/// <summary>
	/// Passes host and id straight to BellaVik.ResendLastPlainPost. The id matches the Id carried
	/// by plain responses and errors.
	/// </summary>
	public void ResendMsgById(String host, Int64 id) {
		bellaVik.ResendLastPlainPost(host, id);
	}
}
