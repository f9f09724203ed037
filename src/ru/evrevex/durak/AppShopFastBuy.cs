/*
 * Offers one coin pack sized to how many coins the player lacks for a given cost. OnEnter rebuilds
 * a fixed list of four packs, records the cost and the state to return to, and requests the
 * fastbuy canvas. The canvas-activated reply triggers Show, which picks the pack and stores its
 * position in indexBuy. A later purchase reply credits items[indexBuy], so indexBuy must not
 * change between Show and that reply. Each button or purchase outcome leaves for nameBlock, either
 * directly or through the receipt-sending state.
 */
using UnityEngine;
using System.Collections.Generic;
using Unibill;
using Unibill.Impl;
using ru.evrevex.logic;

namespace ru.evrevex.durak {
	public class AppShopFastBuy : DurakUnityLogicAdvanced {
		
		private static Dictionary<string, int> eventsEnter = new Dictionary<string, int>
		{
			{ "on_enter",						1		},
			{ "on_buy_item",				2		},
		};
		
		private static Dictionary<string, int> eventsExit = new Dictionary<string, int>
		{
			{ "end_purchased_item",				21		},
			{ "end_purchase_cancelled",			22		},
			{ "end_purchase_failed",			23		},
		};

		/// <summary>
		/// State to reactivate when the dialog closes. It is reset to "appshopready" on each entry
		/// unless a second argument names another.
		/// </summary>
		string nameBlock = "appshopready";
		
		/// <summary>
		/// Indexes 0 to 3 hold rewards 2000, 5500, 12000 and 27000 with costs 2, 5, 10 and 20; Show
		/// relies on that order.
		/// </summary>
		ItemCollection items = new ItemCollection();
		
		int indexBuy = 0;
		float cost = 0f;
		
		public override void OnEnter(params object[] args) {
            Debug.Log(Controller.Active.GetType());

			items = new ItemCollection();
			items.Add(
			          new ItemModel(
			              "ru.evrevex.durak.2000coins",
			              "ru.evrevex.durak.2000coins",
			              "ru.evrevex.mac.durak.2000coins", 
			              "ru.evrevex.durak.2000coins",  
			              "Handful of coins", ItemModel.ItemTypes.consumable, 
			              ItemModel.ShopTypes.global, false, 2000, 2f, 
			              ItemModel.PurchaseTypes.coins)
			          );
			
			items.Add(
			          new ItemModel(
			              "ru.evrevex.durak.5500coins",
			              "ru.evrevex.durak.5500coins",
			              "ru.evrevex.mac.durak.5500coins", 
			              "ru.evrevex.durak.5500coins",  
			              "Purse of coins", ItemModel.ItemTypes.consumable, 
			              ItemModel.ShopTypes.global, false, 5500, 5f, 
			              ItemModel.PurchaseTypes.coins)
			          );
			
			items.Add(
			          new ItemModel(
			              "ru.evrevex.durak.12000coins",
			              "ru.evrevex.durak.12000coins",
			              "ru.evrevex.mac.durak.12000coins", 
			              "ru.evrevex.durak.12000coins",  
			              "Bag of coins", ItemModel.ItemTypes.consumable, 
			              ItemModel.ShopTypes.global, false, 12000, 10f, 
			              ItemModel.PurchaseTypes.coins)
			          );
			
			items.Add(
			          new ItemModel(
			              "ru.evrevex.durak.27000coins",
			              "ru.evrevex.durak.27000coins",
			              "ru.evrevex.mac.durak.27000coins", 
			              "ru.evrevex.durak.27000coins",  
			              "Chest with coins", ItemModel.ItemTypes.consumable, 
			              ItemModel.ShopTypes.global, false, 27000, 20f, 
			              ItemModel.PurchaseTypes.coins)
			          );
			
			// args[0] must be a boxed float, because unboxing another numeric type to float
			// throws.
			cost = (float)args[0];
			
			if (args.Length > 1)
			{
				nameBlock = (string)args[1];
			}
			else {
				nameBlock = "appshopready";
			}
			
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "fastbuy");
		}
		
		private void Show(float c) {
			// bal is the shortfall: the cost minus the current balance, which is negative when the
			// player can already afford it.
			float bal = c - Controller.Balance;
			
			indexBuy = 0;
			
			// A shortfall above 12000 gives index 3, above 5500 gives 2, above 2000 gives 1, and
			// anything else, including a negative shortfall, keeps 0. For example, cost 8000 with
			// balance 1000 gives 7000 and selects index 2, the 12000-coin pack.
			if (bal > 27000)
			{
				indexBuy = 3;
			}
			else if (bal > 12000)
			{
				indexBuy = 3;
			}
			else if (bal > 5500)
			{
				indexBuy = 2;
			}
			else if (bal > 2000)
			{
				indexBuy = 1;
			}
			
			// Sends the pack name, its reward and a price label built from the localised BUY text,
			// the pack cost and a dollar sign, then asks for the free-coins button state.
			ParentAdvanced.DoGlobalEvent(this, "on_show_fastbuy", items[indexBuy].ItemName, items[indexBuy].Reward.ToString(), 
			                             TextManager.GetString("BUY") + " " + items[indexBuy].Cost.ToString() + "$");
			
			ParentAdvanced.DoGlobalEvent(this, "on_get_adcolony_state", "free");
		}
		
		private void BuyInGlobalShop(string itemId) {
			ParentAdvanced.DoGlobalEvent(this, "on_fastbuy_item", itemId);
		}
		
		public override void End(params object[] args) {
			switch ((string)args[0]) {
			case "end_canvas_activated": 
				Show(cost);
				break;
			case "end_purchased_item": {
					args = args[1] as object[];
					// The payload is an object[] whose first element is the receipt string, queued
					// under the id of the pack chosen in Show.
					Controller.receipts.Add(new Receipt(items[indexBuy].ItemId, (string)args[0]));
					Debug.Log(" ->> " + args[0]);
					
					Controller.Balance = Controller.Balance + items[indexBuy].Reward;

					// A completed purchase also stores ads_disable as 1 and saves the preferences
					// immediately.
					PlayerPrefs.SetInt("ads_disable", 1);
					PlayerPrefs.Save();

					// Moves to the receipt-sending state, passing nameBlock along.
					ParentAdvanced.SetActiveLogic("appshopsendreceipt", nameBlock);
				}
				break;
			case "end_purchase_failed":
				ParentAdvanced.SetActiveLogic(nameBlock);
				break;
			case "end_purchase_cancelled": 
				ParentAdvanced.SetActiveLogic(nameBlock);
				break;
			case "end_get_adcolony_state":
				// args[1] must be a boxed bool; it is forwarded as the free-coins button state.
				ParentAdvanced.DoGlobalEvent(this, "on_set_freecoins_btn_state", (bool)args[1]);
				break;
				
			case "end_button_clicked": 
				args = (object[])args[1];
				switch ((string)args[0])
				{
				case "escape":
					ParentAdvanced.SetActiveLogic(nameBlock);
					break;
				case "buy":
					BuyInGlobalShop(items[indexBuy].ItemId);
					break;
				case "free":
					// The free option requests an ad and leaves at once without waiting for its
					// result.
					ParentAdvanced.DoGlobalEvent(this, "on_show_adcolony");
					
					ParentAdvanced.SetActiveLogic(nameBlock);
					break;
				}
				break;
			}
		}
		
		/// <summary>
		/// Hides the dialog first, then its canvas.
		/// </summary>
		public override void OnExit(params object[] args) {
			ParentAdvanced.DoGlobalEvent(this, "on_hide_fastbuy");
			
			ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "fastbuy");
		}
	}
}
