/*
 * Resets the shared controller for another multiplayer round and then waits for the view. On entry
 * it gathers every card back into the deck and clears ability state, the step command lists, the
 * request collection, the trump and the win info. It then asks the view to reset the buttons, the
 * table and the deck. When the view reports through End that the deck refresh has finished,
 * control passes to the "readyplayers" logic. OnExit stops the human player's timer.
 */
using System.Collections.Generic;

namespace ru.evrevex.durak
{
	public class RestartMultiplayer : DurakUnityLogicAdvanced
	{
		
		public override void OnEnter (params object[] args)
		{
			MainSettings.GA.LogScreen("MULTIPLAYER " + Controller.SingleGameType + " " + Controller.CountPlayers + " players");
			FillDeck();
			
			Controller.specAbilitiesController.SetActiveAbility(false);
			Controller.specAbilitiesController.IsPurchasedToFalse();
			Controller.specAbilitiesController.Clear();

			Controller.beginStepCommands.Clear();
			Controller.attackStepCommands.Clear();
			Controller.defenseStepCommands.Clear();
			Controller.resultsStepCommands.Clear();
			Controller.queueAttackCards.Clear();
			Controller.lastResponseId = -2;
			
			Controller.requestCmdCollection = new RequestCmdCollection();
			Controller.multiplayerTicketUsed = new List<string>();
			
			Controller.ReflectPlayerTake = false;
			Controller.IsFirstDrop       = true;
			Controller.IsFirstDraw       = true;

			Controller.mainTrumpCard = null;
			Controller.TrumpCardSuit = Card.CardSuits.undefined;

			Controller.winInfoCmd = null;

			ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[] { "GameLeaveButton" });
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[] { "WhiteFlagButton" });
			ParentAdvanced.DoGlobalEvent(this, "on_load_interstitial");

			// The previous round's loser index is sent to the view before it is reset to -1 on the
			// next line; swapping the two lines would send -1 instead.
			ParentAdvanced.DoGlobalEvent(this, "on_show_durak", new object[] { Controller.DurakMultiplayerIndex });
			Controller.DurakMultiplayerIndex = -1;
			ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
			ParentAdvanced.DoGlobalEvent(this, "on_deck_refresh");
		}

		private void FillDeck()
		{
			// Cards return to the deck in this order: first every hand, then the drop pile, then
			// each attack and defense card left on the table. Each loop takes element 0 until its
			// list is empty.
			for (int i = 0; i < Controller.CountPlayers; i++)
			{
				while (Controller.hands[i].Count > 0)
				{
					Card card = Controller.hands[i][0];
					Controller.hands[i].Remove(card);
					Controller.deck.Add(card);
				}
			}

			while (Controller.drop.Count > 0)
			{
				Controller.deck.Add(Controller.drop[0]);
				Controller.drop.Remove(Controller.drop[0]);
			}

			while (Controller.tableCards.Count > 0)
			{
				if (Controller.tableCards[0].attackCard != null)
				{
					Controller.deck.Add(Controller.tableCards[0].attackCard);
				}
				if (Controller.tableCards[0].defenseCard != null)
				{
					Controller.deck.Add(Controller.tableCards[0].defenseCard);
				}
				Controller.tableCards.Remove(Controller.tableCards[0]);
			}

			// Renaming runs only after every card is back in the deck, so the names follow the
			// final deck order; with 36 cards they run from fake_card_0 to fake_card_35.
			for (int i = 0; i < Controller.deck.Count; i++)
			{
				Controller.deck[i].RefreshFakeCard("fake_card_" + i);
			}
		}

		public override void End (params object[] args)
		{
			// args[0] must be a string. Only "end_refresh_deck" is acted on, and any other end
			// event is ignored.
			switch ((string)args[0])
			{
				case "end_refresh_deck":
					Controller.SetActiveLogic("readyplayers", new object[]{"key"});
					break;
			}
		}

		public override void OnExit (params object[] args)
		{
			ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", new object[]{Controller.HumanPlayerIndex});
		}
	}
}
