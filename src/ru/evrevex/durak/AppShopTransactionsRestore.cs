/*
 * Restores store transactions by raising "on_restore_items" and waiting for the result in End.
 * Restored ids mark non-consumable shop items as purchased, and any restored id turns ads off.
 * Success and failure both then hand over to appshoprestorelocalbuy. RequestToRestoreGlobalShop
 * posts a list of receipts to the server; Response and AnalysisData handle that reply, either
 * continuing to the local restore or showing the server's message.
 */
using UnityEngine;
using ru.evrevex.logic;
using LitJson;
using System.Collections.Generic;

namespace ru.evrevex.durak
{
	public class AppShopTransactionsRestore : DurakUnityLogicAdvanced, ILogic
	{
		public AppShopTransactionsRestore ()
		{
		}
		
		public override void OnEnter (params object[] args)
		{
			Debug.Log(Controller.Active.GetType());
			ParentAdvanced.DoGlobalEvent(this, "on_restore_items");
		}
		
		private void RequestToRestoreGlobalShop(List<string> receipts)
		{
			System.Collections.Generic.Dictionary<string, object> args = new System.Collections.Generic.Dictionary<string, object>();
			args.Add("uuid", AFJsonRpc.UUID);
			args.Add("game", Controller.nameGame);
			args.Add("store", "gp");
			// The receipts are sent as an array of strings under the "receipts" key.
			args.Add("receipts", receipts.ToArray());

			ParentAdvanced.DoGlobalEvent
				(
					this,
					"on_bellavik_request",
					"send_restore_receipts",
					args,
					"POST"
				);
		}
		
		public override void End (params object[] args)
		{
			switch((string)args[0])
			{
			case "end_restored_items_ok":
				// The payload is a nested object array whose first element is the List<string> of
				// restored ids.
				args = args[1] as object[];
				// Any restored transaction at all disables ads, whatever the item is.
				if(((List<string>)args[0]).Count > 0)
				{
					PlayerPrefs.SetInt("ads_disable", 1);
					PlayerPrefs.Save();
				}
				for(int i=0; i < ((List<string>)args[0]).Count; i++)
				{
					Debug.Log(((List<string>)args[0])[i]);
					// Ids that are not in the shop return null and are skipped, and only
					// non-consumable items are marked as purchased.
					ItemModel im = Controller.shop.GetItemById(((List<string>)args[0])[i]);
					if(im != null)
					{
						if(im.ItemType == ItemModel.ItemTypes.nonconsumable)
						{
							Controller.shop.SetItemPurchase(im.ItemId, true);
						}
					}
				}
				ParentAdvanced.SetActiveLogic("appshoprestorelocalbuy");
				break;
			case "end_restored_items_fail":
				Debug.Log("Transactions restored fail");
				// A failed restore still continues to the server-side restore.
				ParentAdvanced.SetActiveLogic("appshoprestorelocalbuy");
				break;
			}
		}
		
		public override void Response (params object[] args)
		{
			Debug.Log((string)args[0]);
			switch((string)args[0])
			{
			case "response_jsonrpc_error":
				ParentAdvanced.SetActiveLogic("appshopmessage", "appshopready", 
				                              TextManager.GetString("INTERNET CONNECTION ERROR")
				                              );
				break;
			case "response_jsonrpc_rpcerror":
				break;
			case "response_jsonrpc":
				AnalysisData((JsonData)args[1]);
				break;
			}
		}
		
		private void AnalysisData(JsonData data)
		{
			int balance = 0;

			switch((string)data["status"])
			{
			case "OK":
				ParentAdvanced.SetActiveLogic("appshoprestorelocalbuy");
				break;
			case "ERR":
				string msg = (string)data["msg"]; 
				Debug.Log("BALANCE = " + balance +  " MSG = " + msg);
				// For "device not found" the balance is left unchanged.
				if(msg != "device not found")
				{
					balance = (int)(data["balance"]);
					Controller.Balance = balance;
				}
				ParentAdvanced.SetActiveLogic("appshopmessage", "appshopready",
				                              msg
				                              );
				break;
			}
		}
	}
}
