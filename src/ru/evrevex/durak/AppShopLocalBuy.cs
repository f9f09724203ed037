/*
 * Buys a catalog item for coins through a server request and resends it while no reply comes.
 * OnEnter sends the first request, and OnUpdate counts down and resends each time the timer
 * expires. Response stops the resends when a JSON-RPC reply arrives and passes it to AnalysisData,
 * which applies the server's balance and marks the item purchased. Transport errors and handled
 * replies end in "appshopready", either directly or through the message state.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.evrevex.logic;

namespace ru.evrevex.durak {
	public class AppShopLocalBuy : DurakUnityLogicAdvanced {
		
		private static Dictionary<string, int> eventsEnter = new Dictionary<string, int>
		{
			{ "on_enter",			1		},
			{ "on_buy_item",		2		},
			{ "on_update",			3		},
		};
		
		private static Dictionary<string, int> eventsExit = new Dictionary<string, int>
		{
			{ "end_bellavik_error",		1		},
			{ "end_jrpc_error",			2		},
			{ "end_response",			10		},
			{ "end_button_clicked",		20		},
		};
		
		float ReqTime = 1f;
		/// <summary>
		/// sentReq is true while a reply is still awaited; ReqCtr counts resends after the first
		/// request.
		/// </summary>
		bool sentReq = false;
		bool gotResp = false;
		int ReqCtr = 0;
		
		private string itemIdName = string.Empty;
		
		public override void OnEnter(params object[] args) {
			sentReq = false;
			ReqCtr = 0;
            Debug.Log(Controller.Active.GetType());

			ItemModel im = (ItemModel)args[0];
			
			Debug.Log(im.ToString());
			
			itemIdName = im.ItemId;
			BuyInLocalShop(im.ItemId);
		}
		
		public override void OnUpdate(params object[] args) {
			
			if (sentReq) {
				if (ReqCtr < 3) {
					// BuyInLocalShop resets ReqTime to 5, so with the first request sent on entry,
					// resends come about 5, 10 and 15 seconds later. The frame after the third
					// resend finds ReqCtr at 3 and shows the connection error.
					ReqTime = ReqTime - Time.deltaTime;
					if (ReqTime <= 0f) {
						ReqCtr++;
						BuyInLocalShop(itemIdName);
					}
				}
				else {
					ParentAdvanced.SetActiveLogic("appshopmessage", "appshopready", TextManager.GetString("INTERNET CONNECTION ERROR"));
				}
			}
		}
		
		private void BuyInLocalShop(string itemId) {
			Debug.LogError("!!! " + ReqCtr);
			sentReq = true;
			ReqTime = 5f;
			Dictionary<string, object> reqdata = new Dictionary<string, object>();
			// The request carries the device UUID, the game name and the product id, and is sent
			// as a POST under buy_local_item.
			reqdata.Add("uuid", AFJsonRpc.UUID);
			reqdata.Add("game", Controller.nameGame);
			reqdata.Add("productId", itemId);
			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", "buy_local_item", reqdata, "POST");
			
		}
		
		public override void Response(params object[] args) {
			Debug.Log((string)args[0]);
			switch ((string)args[0]) {
			case "response_jsonrpc_error":
				ParentAdvanced.SetActiveLogic("appshopmessage", "appshopready", TextManager.GetString("INTERNET CONNECTION ERROR"));
				break;
			case "response_jsonrpc_rpcerror":
				break;
			case "response_jsonrpc":
				// Clearing sentReq before parsing stops the resend timer in OnUpdate.
				sentReq = false;
				AnalysisData((LitJson.JsonData)args[1]);
				break;
			default:
				break;
			}
		}
		
		private void AnalysisData(LitJson.JsonData data) {
			
			int bal = 0;
			
			// Replies whose cmd is not "buy", or whose status is neither OK nor ERR, are ignored
			// and this state stays active.
			if ((string)data["cmd"] == "buy") {
				switch ((string)data["status"]) {
				case "OK":
					// The server's balance replaces the local one instead of being added to it,
					// and the updated catalog is saved before leaving.
					bal = (int)data["balance"];
					string itemid = (string)data["item"];
					
					// обновить информацию о покупке
					Controller.shop.SetItemPurchase(itemid, true);
					
					Debug.Log("BALANCE = " + bal + " ITEM ID = " + itemid);
					Controller.Balance = bal;
					
					RefreshShopData();
					
					// The logged value is 2000 and the action text names a deck, whatever item was
					// bought.
					MainSettings.GA.LogEvent(new EventHitBuilder().
					                                SetEventCategory("Sink").
					                                SetEventAction("Buy deck " + itemid + " 2000").
					                                SetEventLabel("Shop").
					                                SetEventValue(2000));
					
					ParentAdvanced.SetActiveLogic("appshopready");
					break;
				case "ERR":
					string msg = (string)data["msg"];
					

					Debug.Log("BALANCE = " + bal + " MSG = " + msg);
					
					// Except when the message is "device not found", the error reply's balance is
					// read and applied; the server's message text is then shown.
					if (msg != "device not found") {
						bal = (int)data["balance"];
						Controller.Balance = bal;
					}
					
					ParentAdvanced.SetActiveLogic("appshopmessage", "appshopready", msg);
					break;
				}
			}
		}
		
		private void RefreshShopData() {
			Controller.shop.SaveData();
		}
	}
}
