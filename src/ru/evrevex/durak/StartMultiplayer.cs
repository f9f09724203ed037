/*
 * Starts a multiplayer round. Entry clears the turn, loser and winner indices, the round flags,
 * the trump and the used tickets, hides the human's chat message and asks the view to refresh the
 * deck. After "end_refresh_deck", OnUpdate waits more than one second of accumulated args[0] time
 * and enables game leaving in PlayerPrefs. It then picks the next logic: a reconnect goes to
 * "syncstartmultiplayer", a friends game to "invatetoroom", and anything else to "fillroom".
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class StartMultiplayer : DurakUnityLogicAdvanced
	{
		private bool waiting;
		private float df;

		public override void OnEnter (params object[] args)
		{
			waiting = false;
			df = 0.0f;
			Controller.CurrentPlayerIndex = 0;
			Controller.HumanPlayerIndex = 0;

			// The loser index is cleared before on_show_durak, so the view receives -1 here,
			// unlike RestartMultiplayer, which sends the previous loser.
			Controller.DurakMultiplayerIndex = -1;
			Controller.WinnerMultiplayerIndex = -1;

			ParentAdvanced.DoGlobalEvent(this, "on_show_durak", new object[]{Controller.DurakMultiplayerIndex});
			Controller.ReflectPlayerTake = false;
			Controller.IsFirstDrop = true;
			Controller.IsFirstDraw = true;
			Controller.mainTrumpCard = null;
			Controller.TrumpCardSuit = Card.CardSuits.undefined;

			Controller.multiplayerTicketUsed = new List<string>();
			Controller.winInfoCmd = null;
			ParentAdvanced.DoGlobalEvent(this, "on_hide_chat_msg", new object[]{Controller.HumanPlayerIndex});
			
			ParentAdvanced.DoGlobalEvent(this, "on_deck_refresh");
		}

		public override void End (params object[] args)
		{
			switch ((string)args[0])
			{
				case "end_refresh_deck":
					waiting = true;
					break;
				case "end_server_disconnect":
					// A disconnect during the wait marks a reconnect, which changes the next logic
					// chosen in OnUpdate.
					Controller.startTryReconnect = true;
					break;
			}
		}

		public override void OnUpdate (params object[] args)
		{
			if (waiting)
			{
				df += (float)args[0];
				if (df > 1.0f)
				{
					waiting = false;
					df = 0.0f;

					Debug.Log("this.Controller.startTryReconnect ->> " + Controller.startTryReconnect);

					PlayerPrefs.SetInt("gameleave_enable", 1);
					PlayerPrefs.Save();
					
					// The reconnect check comes before the friends-game check, so a reconnecting
					// friends game still goes through "syncstartmultiplayer".
					if (Controller.startTryReconnect)
					{
						Controller.SetActiveLogic("syncstartmultiplayer", new object[]{"fillroom"});
						
					}
					else if (Controller.GAME_WITH_FRIENDS) {
						Controller.SetActiveLogic("invatetoroom");
					} else {
						Controller.SetActiveLogic("fillroom");
					}
				}
			}
		}
	}
}
