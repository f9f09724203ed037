/*
 * Opens the shop screen and ensures Controller.shop holds a catalog before handing over to
 * "appshopready". OnEnter records where the shop should return to and requests the shop canvas.
 * When End receives end_canvas_activated, it republishes balance and tickets, fills the catalog,
 * disables buttons, sends the catalog and the chat messages controller to listeners, and switches
 * state. FillShop either builds the default catalog, stamping bundle_version with
 * Controller.Version, or loads the saved one through ItemCollection.LoadData. The default catalog
 * mixes coin and ticket packs that carry store ids with decks, backgrounds and message sets priced
 * locally.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.evrevex.logic;

namespace ru.evrevex.durak {
	public class AppShopInit : DurakUnityLogicAdvanced {
		
		private static Dictionary<string, int> eventsEnter = new Dictionary<string, int>
		{
			{ "on_enter",				1		},
		};
		
		/// <summary>
		/// Return state forwarded to "appshopready"; it falls back to "lobby" whenever OnEnter gets
		/// no argument.
		/// </summary>
		string nameblock = "lobby";

		public override void OnEnter(params object[] args)
		{
            Debug.Log(Controller.Active.GetType());

			if (args.Length > 0)
			{
				nameblock = (string)args[0];
			}
			else
			{
				nameblock = "lobby";
			}
			
			// The catalog is filled only after the canvas reports activation in End, not here.
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "shop");
		}
		
		public override void End(params object[] args) {

            Debug.Log("-------------------------- " + args[0].ToString());

			switch ((string)args[0]) {
			case "end_canvas_activated":

				Debug.Log(" Go to the Mall!");

				// Balance and tickets are republished every time the shop opens, before the
				// catalog is filled.
				Controller.DoGlobalEvent(this, "on_balance_changed", Controller.Balance);
                Controller.DoGlobalEvent(this, "on_tickets_changed", Controller.Tickets);

				// After FillShop, Controller.shop is non-null on every path: it is either loaded,
				// freshly built, or left as an existing instance.
				FillShop();
				
				ParentAdvanced.DoGlobalEvent(this, "on_btn_disable");
				
				// Listeners receive the catalog together with the chat messages controller.
				ParentAdvanced.DoGlobalEvent(this, "on_shop_filled", Controller.shop, Controller.chatMessagesController);
				
				// Hands control to the ready state, forwarding nameblock as its argument.
				ParentAdvanced.SetActiveLogic("appshopready", nameblock);

				break;
			}
		}
		
		private void FillShop() {
            Debug.Log("SAVE ITEMS = " + PlayerPrefs.GetString("save_shop_items", "-1"));
            Debug.Log("BUNDLE VER = " + PlayerPrefs.GetInt("bundle_version", 0));

            // A rebuild is considered when nothing is saved under save_shop_items (the "-1"
            // default) or when the stored bundle_version is older than Controller.Version. For
            // example, a stored 3 with Controller.Version 4 takes this branch, while a stored 4
            // with saved items goes to LoadShop.
            if (PlayerPrefs.GetString("save_shop_items", "-1") == "-1" || PlayerPrefs.GetInt("bundle_version", 0) < Controller.Version)
			{
                Debug.Log(" FILL SHOP >->-> ");
                Debug.Log(Controller.shop == null);

				// The catalog is built only when none is in memory. If one is already present,
				// this branch leaves it untouched and neither loads it nor stamps the version.
				if (Controller.shop == null)
				{
                    // The version is stamped before building, so with saved items present the next
                    // call at the same Controller.Version takes the LoadShop path.
                    PlayerPrefs.SetInt("bundle_version", Controller.Version);
                    PlayerPrefs.Save();
					FirstFillShop();
				}
			}
			else {
				LoadShop();
			}

		}
		
		private void FirstFillShop() {
			// Replaces the catalog with a new empty collection, then adds entries in a fixed
			// order.
			Controller.shop = new ItemCollection();

            // Coin packs pass four id strings, rewards from 2000 to 27000 and costs from 2 to 20.
            // They use PurchaseTypes.coins, which AppShopGlobalBuy credits to Balance.
            Controller.shop.Add(
                new ItemModel(
                    "ru.evrevex.durak.2000coins",
                    "ru.evrevex.durak.2000coins",
                    "ru.evrevex.mac.durak.2000coins", 
                    "ru.evrevex.durak.2000coins",  
                    "Handful of coins", ItemModel.ItemTypes.consumable, 
                    ItemModel.ShopTypes.global, false, 2000, 2f, 
                    ItemModel.PurchaseTypes.coins)
            );

            Controller.shop.Add(
                new ItemModel(
                    "ru.evrevex.durak.5500coins",
                    "ru.evrevex.durak.5500coins",
                    "ru.evrevex.mac.durak.5500coins", 
                    "ru.evrevex.durak.5500coins",  
                    "Purse of coins", ItemModel.ItemTypes.consumable, 
                    ItemModel.ShopTypes.global, false, 5500, 5f, 
                    ItemModel.PurchaseTypes.coins)
            );

            Controller.shop.Add(
                new ItemModel(
                    "ru.evrevex.durak.12000coins",
                    "ru.evrevex.durak.12000coins",
                    "ru.evrevex.mac.durak.12000coins", 
                    "ru.evrevex.durak.12000coins",  
                    "Bag of coins", ItemModel.ItemTypes.consumable, 
                    ItemModel.ShopTypes.global, false, 12000, 10f, 
                    ItemModel.PurchaseTypes.coins)
            );

            Controller.shop.Add(
                new ItemModel(
                    "ru.evrevex.durak.27000coins",
                    "ru.evrevex.durak.27000coins",
                    "ru.evrevex.mac.durak.27000coins", 
                    "ru.evrevex.durak.27000coins",  
                    "Chest with coins", ItemModel.ItemTypes.consumable, 
                    ItemModel.ShopTypes.global, false, 27000, 20f, 
                    ItemModel.PurchaseTypes.coins)
            );
			
			// Ticket packs have the same shape, with rewards 50, 150, 350 and 750 at the same four
			// costs. AppShopGlobalBuy credits them to Tickets.
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.50tickets",
					"ru.evrevex.durak.50tickets",
					"ru.evrevex.mac.durak.50tickets", 
					"ru.evrevex.durak.50tickets",  
					"Tiny pack of tickets", ItemModel.ItemTypes.consumable, 
					ItemModel.ShopTypes.global, false, 50, 2f, 
					ItemModel.PurchaseTypes.tickets)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.150tickets",
					"ru.evrevex.durak.150tickets",
					"ru.evrevex.mac.durak.150tickets", 
					"ru.evrevex.durak.150tickets",  
					"Small pack of tickets", ItemModel.ItemTypes.consumable, 
					ItemModel.ShopTypes.global, false, 150, 5f, 
					ItemModel.PurchaseTypes.tickets)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.350tickets",
					"ru.evrevex.durak.350tickets",
					"ru.evrevex.mac.durak.350tickets", 
					"ru.evrevex.durak.350tickets",  
					"Medium pack of tickets", ItemModel.ItemTypes.consumable, 
					ItemModel.ShopTypes.global, false, 350, 10f, 
					ItemModel.PurchaseTypes.tickets)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.750tickets",
					"ru.evrevex.durak.750tickets",
					"ru.evrevex.mac.durak.750tickets", 
					"ru.evrevex.durak.750tickets",  
					"Large pack of tickets", ItemModel.ItemTypes.consumable, 
					ItemModel.ShopTypes.global, false, 750, 20f, 
					ItemModel.PurchaseTypes.tickets)
				);

			
			// From here on, entries are local: they pass three id strings, reward 0, and a cost of
			// 0, 2000 or 5000. This first deck is the only local entry that fills the second and
			// third ids.
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.atlasnaya",
					"ru.evrevex.durak.atlasnaya",
					"ru.evrevex.durak.atlasnaya",
					"ATLASNAYA DECK", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 0f, ItemModel.PurchaseTypes.board)
				);
			
			// The remaining decks are all flagged false and cost 2000.
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.rococo",
					string.Empty,
					string.Empty,
					"ROCOCO DECK", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.board)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak",
					string.Empty,
					string.Empty,
					"RUSSIAN STYLE DECK", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.board)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.ezsee",
					string.Empty,
					string.Empty,
					"E-Z-SEE DECK", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.board)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.lubochnie",
					string.Empty,
					string.Empty,
					"LUBOCHNAYA DECK", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.board)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.historical",
					string.Empty,
					string.Empty,
					"HISTORICAL DECK", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.board)
				);
			
			// All backgrounds are flagged true; this first one costs 0 and the rest cost 2000.
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.spacegray_bg",
					string.Empty,
					string.Empty,
					"SPACE GRAY", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 0f, ItemModel.PurchaseTypes.background)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.artdecogreen_bg",
					string.Empty,
					string.Empty,
					"ART DECO GREEN", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.background)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.peartdown_bg",
					string.Empty,
					string.Empty,
					"PEARL DAWN", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.background)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.wood_bg",
					string.Empty,
					string.Empty,
					"WOOD", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.background)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.paisley_bg",
					string.Empty,
					string.Empty,
					"PAISLEY", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.background)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.bluevelvet_bg",
					string.Empty,
					string.Empty,
					"BLUE VELVET", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.background)
				);
			
			// The two standard message sets are flagged true and the others false; the two movie
			// quote sets cost 5000 and the rest cost 2000.
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.standart1_msg",
					string.Empty,
					string.Empty,
					"STANDART 1", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.standart2_msg",
					string.Empty,
					string.Empty,
					"STANDART 2", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					true, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.motivation_msg",
					string.Empty,
					string.Empty,
					"MOTIVATION", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.encourage_msg",
					string.Empty,
					string.Empty,
					"ENCOURAGE", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.vainglory_msg",
					string.Empty,
					string.Empty,
					"VAINGLORY", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.aggression_msg",
					string.Empty,
					string.Empty,
					"AGGRESSION", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.feelinggood_msg",
					string.Empty,
					string.Empty,
					"FEELING GOOD", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 2000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.moviewqoutes1_msg",
					string.Empty,
					string.Empty,
					"MOVIE QUOTES 1", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 5000f, ItemModel.PurchaseTypes.message)
				);
			
			Controller.shop.Add(
				new ItemModel(
					"ru.evrevex.durak.moviewqoutes2_msg",
					string.Empty,
					string.Empty,
					"MOVIE QUOTES 2", 
					ItemModel.ItemTypes.nonconsumable, ItemModel.ShopTypes.local, 
					false, 0, 5000f, ItemModel.PurchaseTypes.message)
			);
			// Persists the newly built catalog through SaveData before returning.
			SaveShop();
		}
		
		private void LoadShop() {
			// A fresh collection is filled by LoadData, so any entries held in memory before are
			// discarded.
			Controller.shop = new ItemCollection();
			Controller.shop.LoadData();
		}
		
		private void SaveShop() {
			// AppShopLocalBuy calls the same SaveData after marking an item purchased.
			Controller.shop.SaveData();
		}
	}
}
