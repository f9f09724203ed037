/*
 * Shows a message in the shop_brown panel and waits for escape. OnEnter takes the return state as
 * args[0] and the text as args[1]; escape hides the panel and reactivates that state.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.evrevex.logic;

namespace ru.evrevex.durak {
	public class AppShopMessage : DurakUnityLogicAdvanced {
		
		private static Dictionary<string, int> eventsEnter = new Dictionary<string, int>
		{
			{ "on_enter",					1		},
		};
		
		private static Dictionary<string, int> eventsExit = new Dictionary<string, int>
		{
			{ "end_button_clicked",		23		},
		};
		
		private string nameBlock = string.Empty;
		
		public override void OnEnter(params object[] args) {
			nameBlock = (string)args[0];
			
			ParentAdvanced.DoGlobalEvent(this, "on_show_message", "shop_brown", (string)args[1]);
			
		}
		
		public override void End(params object[] args) {
			
			switch ((string)args[0]) {
			case "end_button_clicked":
				args = (object[])args[1];
				switch ((string)args[0])
				{
				case "escape":
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "shop_brown");
					
					ParentAdvanced.SetActiveLogic(nameBlock);
					break;
				}
				break;
			}
		}
	}
}
