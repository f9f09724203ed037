/*
 * Runs a store purchase of one catalog item and applies its reward. OnEnter takes the ItemModel
 * and raises on_buy_item with its id. End receives the outcome: on success it marks the item
 * purchased in Controller.shop, credits coins or tickets and moves to the receipt-sending state,
 * while failure or cancellation returns to "appshopready". im is set only in OnEnter and read by
 * End.
 */
using UnityEngine;
using System.Collections.Generic;
using Unibill;
using Unibill.Impl;
using ru.evrevex.logic;

namespace ru.evrevex.durak {
	public class AppShopGlobalBuy : DurakUnityLogicAdvanced {
		
		private ItemModel im = null;
		
		private static Dictionary<string, int> eventsEnter = new Dictionary<string, int>
		{
			{ "on_enter",				1		},
			{ "on_buy_item",			2		},
		};
		
		private static Dictionary<string, int> eventsExit = new Dictionary<string, int>
		{
			{ "end_purchased_item",		21		},
			{ "end_purchase_cancelled",	22		},
			{ "end_purchase_failed",	23		},
			{ "end_button_clicked",		24		},
		};
		
		public override void OnEnter(params object[] args) {

			Debug.Log(Controller.Active.GetType());
			
			im = (ItemModel)args[0];
			
			Debug.Log(im.ToString());
			
			BuyInGlobalShop(im.ItemId);
		}
		
		private void BuyInGlobalShop(string itemId) {
			ParentAdvanced.DoGlobalEvent(this, "on_buy_item", itemId);
		}
		
		public override void End(params object[] args) {
		
			switch ((string)args[0]) {
			case "end_purchased_item": {
					args = args[1] as object[];

					// The hit uses the item id as the transaction id, the name plus " ANDROID" as
					// the SKU, a quantity of 1 and im.Cost as the price.
					MainSettings.GA.LogItem(new ItemHitBuilder().
					                        SetTransactionID(im.ItemId).
					                        SetName(im.ItemName).
					                        SetSKU(im.ItemName + " ANDROID").
					                        SetCategory("Coins").
					                        SetQuantity(1).
					                        SetPrice(im.Cost));

					Debug.Log(" ->> " + args[0]);
					
					// обновить инфу о покупке
					Controller.shop.SetItemPurchase(im.ItemId, true);

					// Only coins and tickets add a reward; other purchase types are marked
					// purchased but credit nothing.
					switch (im.PurchaseType) {
					case ItemModel.PurchaseTypes.coins:
						Controller.Balance = Controller.Balance + im.Reward;
						break;
					case ItemModel.PurchaseTypes.tickets:
						Controller.Tickets = Controller.Tickets + im.Reward;
						break;
					}
					
					PlayerPrefs.SetInt("ads_disable", 1);
					PlayerPrefs.Save();
					
					ParentAdvanced.SetActiveLogic("appshopsendreceipt", "appshopready");
				}
				break;
			case "end_purchase_failed":
				ParentAdvanced.SetActiveLogic("appshopready");
				
				break;
			case "end_purchase_cancelled": 
				ParentAdvanced.SetActiveLogic("appshopready");
				break;
			case "end_button_clicked": 
				args = (object[])args[1];
				switch ((string)args[0])
				{
				// Escape closes the whole shop and returns to the lobby, not to the shop screen.
				case "escape":
					ParentAdvanced.DoGlobalEvent(this, "on_close_shop");
					ParentAdvanced.DoGlobalEvent(this, "on_btn_disable");
					ParentAdvanced.SetActiveLogic("lobby");
					break;
				}
				break;
			}
		}
		
		private void RefreshShopData() {
			Controller.shop.SaveData();
		}
	}
}
