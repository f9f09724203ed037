/*
 * Asks the server, through an "on_bellavik_request" event, to restore this device's local-shop
 * state. While the request is outstanding it resends on a timer in OnUpdate. A "restore" reply
 * updates the ad preference, the purchased flags and the balance, saves the shop and returns to
 * the target logic. Errors show a message through appshopmessage and then return to that target.
 */
using System;
using System.Collections.Generic;
using ru.evrevex.logic;
using LitJson;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class AppShopRestoreLocalBuy : DurakUnityLogicAdvanced, ILogic
	{
		/// <summary>
		/// Seconds left before the next resend; every send resets it.
		/// </summary>
		private float ReqTime = 1;
		private string nameBlock;
		/// <summary>
		/// True while a request is outstanding; it drives the retry timer in OnUpdate.
		/// </summary>
		bool sentReq;
		bool gotResp;

		/// <summary>
		/// Number of resends made since entering this state.
		/// </summary>
		int ReqCtr;
		
		public AppShopRestoreLocalBuy ()
		{
			nameBlock = "appshopready";
		}
		
		public override void OnEnter (params object[] args)
		{
			Debug.Log(Controller.Active.GetType());

			// A target is taken only when at least two arguments arrive; a single argument is
			// ignored and the target becomes "appshopready".
			if(args.Length>1)
			{
				nameBlock = (string)args[0];
			}
			else
			{
				nameBlock = "appshopready";
			}

			sentReq = false;

			ReqCtr = 0;
			RequestToRestoreLocalShop();
		}
		
		private void RequestToRestoreLocalShop()
		{
			Debug.LogError("!!! " + ReqCtr);
			sentReq = true;
			// The initial value of 1 is overwritten here before OnUpdate ever counts it down.
			ReqTime = 5;

			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("uuid", AFJsonRpc.UUID);
			args.Add("game", Controller.nameGame);

			ParentAdvanced.DoGlobalEvent
				(
					this,
					"on_bellavik_request",
					"send_restore_local_buy",
					args,
					"POST"
				);
		}
		
		public override void OnUpdate (params object[] args)
		{
			if(sentReq)
			{
				// Resends happen at about 5, 10 and 15 seconds after the first send, with ReqCtr
				// reaching 1, 2 and 3. On the frame after the third resend the else branch shows
				// the error, so four requests go out in total.
				if(ReqCtr < 3)
				{
					ReqTime -= Time.deltaTime;
					if(ReqTime <= 0)
					{
						ReqCtr += 1;
						RequestToRestoreLocalShop();
					}
				}
				else
				{
					ParentAdvanced.SetActiveLogic("appshopmessage", nameBlock, 
					                              TextManager.GetString("INTERNET CONNECTION ERROR")
					                              );
				}
			}
		}
		
		public override void Response (params object[] args)
		{
			Debug.Log((string)args[0]);
			switch((string)args[0])
			{
			case "response_jsonrpc_error":
				ParentAdvanced.SetActiveLogic("appshopmessage", nameBlock, 
				                              TextManager.GetString("INTERNET CONNECTION ERROR")
				                              );
				break;
			case "response_jsonrpc_rpcerror":
				break;
			case "response_jsonrpc":
				Debug.Log("___++__");
				Debug.Log( (((JsonData)args[1]).ToJson()));
				Debug.Log("***");
				// Clearing the flag stops the retry timer before the reply is processed.
				sentReq = false;
				AnalysisData((JsonData)args[1]);
				break;
			}
		}
		
		private void AnalysisData(JsonData data)
		{
			int balance = 0;

			// Replies whose "cmd" is not "restore" are ignored, which leaves this logic active
			// with no timer running.
			if((string)data["cmd"] == "restore")
			{
				switch((string)data["status"])
				{
				case "OK":
					// Only an explicit "ad": false turns ads off; a missing key or true leaves the
					// preference as it is.
					if(data.Keys.Contains("ad"))
					{
						if((bool)data["ad"] == false)
						{
							PlayerPrefs.SetInt("ads_disable", 1);
							PlayerPrefs.Save();
						}
					}

					balance = (int)(data["balance"]);
					// Ids listed here that are not in the shop are skipped by SetItemPurchase.
					for(int i=0; i < data["items"].Count; i++)
					{
						Controller.shop.SetItemPurchase((string)data["items"][i], true);
					}
					Controller.Balance = balance;
					RefreshShopData();
					ParentAdvanced.SetActiveLogic(nameBlock);
					break;
				case "ERR":
					string msg = (string)data["msg"]; 
					Debug.Log("BALANCE = " + balance +  " MSG = " + msg);
					// For "device not found" the balance is not read, so Controller.Balance keeps
					// its old value.
					if(msg != "device not found")
					{
						balance = (int)(data["balance"]);
						Controller.Balance = balance;
					}
					ParentAdvanced.SetActiveLogic("appshopmessage", nameBlock,
					                              msg
					                              );
					break;
				}
			}
		}
		
		/// <summary>
		/// Persists the purchased flags set above through ItemCollection.SaveData.
		/// </summary>
		private void RefreshShopData()
		{
			Controller.shop.SaveData();
		}
	}
}
