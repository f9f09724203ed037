/*
 * Idle state of the shop screen. On entry it records which logic to return to and raises events
 * that enable the buttons, ask for the ad state and show the current board and background. End
 * reacts to the events raised back to it. An item click routes the item to a purchase logic. The
 * ad state toggles the free-coins button. The escape, restore and free buttons close the shop,
 * start a restore or show an ad. Leaving the state disables the buttons again.
 */
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class AppShopReady : DurakUnityLogicAdvanced, ILogic
	{
		string nameblock;
		public AppShopReady()
		{
			nameblock = "lobby";
		}
		
		public override void OnEnter (params object[] args)
		{
			Debug.Log(Controller.Active.GetType());
			// With no arguments the return target resets to "lobby", so a target left over from an
			// earlier visit is not reused.
			if(args.Length>0)
			{
				nameblock = (string)args[0];
			}
			else
			{
				nameblock = "lobby";
			}

			ParentAdvanced.DoGlobalEvent(this, "on_btn_enable");
			ParentAdvanced.DoGlobalEvent(this, "on_get_adcolony_state", "free");
			ParentAdvanced.DoGlobalEvent(this, "on_game_board_changed", Controller.ChooseBoard);
			ParentAdvanced.DoGlobalEvent(this, "on_game_bg_changed", Controller.ChooseBg);
		}

		public override void End (params object[] args)
		{
			string _end_key = (string)args[0];
			// END KEY
			switch(_end_key)
			{
			case "end_on_item_click":
				Debug.Log("logic event click " + ((ItemModel)args[1]).ItemId);
				ItemClick((ItemModel)args[1]);
				break;
			case "end_get_adcolony_state":
				Debug.Log((bool)args[1]);
				ParentAdvanced.DoGlobalEvent(this, "on_set_freecoins_btn_state", (bool)args[1]);
				break;
			case "end_button_clicked":
				// The button payload is a nested object array, so args is replaced and args[0]
				// then holds the button name.
				args = (object[])args[1];
				switch((string)args[0])
				{
				case "escape":
					ParentAdvanced.DoGlobalEvent(this, "on_close_shop");
					ParentAdvanced.DoGlobalEvent(this, "on_btn_disable");
					ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "shop");
                    Debug.Log(nameblock);
					// Hands control back to the logic remembered in OnEnter.
					ParentAdvanced.SetActiveLogic(nameblock);
					break;
				case "restore":
					ParentAdvanced.DoGlobalEvent(this, "on_btn_disable");
					// Pending receipts are sent first; "appshoptransactionrestore" is the name
					// AppShopSendReceipt switches to once its queue is empty.
					ParentAdvanced.SetActiveLogic("appshopsendreceipt", "appshoptransactionrestore");
					break;
				case "free":
					ParentAdvanced.DoGlobalEvent(this, "on_show_adcolony");
					break;
				}
				break;
			}
		}

		private void ItemClick(ItemModel im)
		{
			switch(im.ShopType)
			{
			case ItemModel.ShopTypes.global:
				ParentAdvanced.SetActiveLogic("appshopglobalbuy", im);
				break;
			case ItemModel.ShopTypes.local:
				// A local non-consumable item that is already owned is not bought again: a board
				// or background is just selected, and other purchase types do nothing.
				if(im.ItemType == ItemModel.ItemTypes.nonconsumable && im.Purchased)
				{
					Debug.Log("ITEM IS ALREADY PURCHASED!");
					if(im.PurchaseType == ItemModel.PurchaseTypes.board)
					{
						Controller.ChooseBoard = im.ItemName;
					}
					if(im.PurchaseType == ItemModel.PurchaseTypes.background)
					{
						Controller.ChooseBg = im.ItemName;
					}
					return;
				}
				// For example, with a balance of 100 and a cost of 150, control goes to appfastbuy
				// with 150.
				if(Controller.Balance >= im.Cost)
				{
					// Going through appshopsendreceipt first flushes any queued receipts before
					// appshoplocalbuy receives the item.
					ParentAdvanced.SetActiveLogic("appshopsendreceipt", "appshoplocalbuy", im);
				}
				else
				{
					Debug.Log("NOT ENOUGH COINS!");
					ParentAdvanced.SetActiveLogic("appfastbuy", im.Cost);
				}
				break;
			}
		}
		public override void OnExit (params object[] args)
		{
			
			ParentAdvanced.DoGlobalEvent(this, "on_btn_disable");
		}

	}
}
