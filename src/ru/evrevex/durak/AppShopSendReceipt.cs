/*
 * Sends queued purchase receipts to the server one at a time, then switches to the logic named in
 * the first argument. When that target is appshoplocalbuy, the item is passed along. On entry the
 * receipt queue is reloaded from PlayerPrefs. Each successful reply removes the head receipt,
 * which also rewrites the saved list, and then sends the next one. A connection error diverts to a
 * message that leads back to appshopready.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;
using LitJson;

namespace ru.evrevex.durak
{
	public class AppShopSendReceipt : DurakUnityLogicAdvanced, ILogic
	{
		private string nameBlock;
		private ItemModel im;
		
		public AppShopSendReceipt ()
		{
			nameBlock = string.Empty;
		}
		public override void OnEnter (params object[] args)
		{
			Debug.Log(Controller.Active.GetType());
			nameBlock = (string)args[0];
			// The item is only assigned when the target is appshoplocalbuy.
			if(nameBlock == "appshoplocalbuy")
			{
				im = (ItemModel)args[1];
			}
			// Building a new collection loads the receipts saved in PlayerPrefs, so receipts saved
			// earlier are sent again.
			Controller.receipts = new ReceiptCollection();
			SendReceipt();
		}
		
		private void SendReceipt()
		{
			Debug.Log("rec count ==> " + Controller.receipts.Count);
			if(Controller.receipts.Count > 0)
			{
				Request();
			}
			else
			{
				Debug.Log(im);
				if(im == null)
				{
					ParentAdvanced.SetActiveLogic(nameBlock);
				}
				else
				{
					ParentAdvanced.SetActiveLogic(nameBlock, im);
				}
			}
		}
		
		private void Request()
		{
			string itemId = Controller.receipts[0].ItemId;

			System.Collections.Generic.Dictionary<string, object> args = new System.Collections.Generic.Dictionary<string, object>();
			string _desc = Controller.receipts[0].Desc;
			args.Add("uuid", AFJsonRpc.UUID);
			args.Add("game", Controller.nameGame);
			args.Add("store", "gp");
			// Desc holds receipt JSON, which is parsed so the server receives an object rather
			// than a quoted string.
			JsonData jsonReceiptData = JsonMapper.ToObject(_desc);
			args.Add("receipt", jsonReceiptData);

			Debug.Log("App shop send receipt on_bellavik_request");
			ParentAdvanced.DoGlobalEvent
				(
					this,
					"on_bellavik_request",
					"send_receipt",
					args,
					"POST"
				);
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
				// An RPC error is ignored: the logic stays active and no further receipt is sent.
				break;
			case "response_jsonrpc":
				// Remove saves the shortened list before the next send, so an acknowledged receipt
				// is not sent again after a restart.
				Controller.receipts.Remove(Controller.receipts[0]);
				SendReceipt();
				break;
			}
		}
	}
}
