/*
 * Resolves a bout in classic mode without walking the seats for an attacker. Entry checks for game
 * end, then either gives every table card to the reflect player or moves all pairs to the drop
 * pile. The view is signalled even when the table is empty, so every exit waits for its
 * "end_hands_draw" or "end_refresh_drop" reply. That reply moves to "draw" or to "gameover".
 * Unlike SwitchPlayerBlock, the current player is not changed here.
 */
using System.Collections.Generic;
using UnityEngine;


namespace ru.evrevex.durak
{
	public class SwitchPlayerClassicBlock : DurakUnityLogicAdvanced
	{
		/// <summary>
		/// Set on entry, before the cards move, and not rechecked after a take.
		/// </summary>
		private bool isEnd;

		public override void OnEnter (params object[] args)
		{
            PlayerPrefs.SetString("state", "switchplayer");
            
            Debug.Log("Switc Player Block!");

			isEnd = CheckEndGame();
			NextAttackPlayer();
		}

		private void NextAttackPlayer()
		{			
			Debug.Log("Swtich Reflect Player");
			// ReflectPlayerTake alone decides between taking and dropping.
			if (Controller.ReflectPlayerTake)
			{
				TakeCards();
			}
			else
			{
				DropCards();
			}
		}

		private void TakeCards()
		{
			while (Controller.tableCards.Count > 0)
			{
				Controller.tableCards[0].attackCard.IsTakenCard = true;
				Controller.reflectPlayer.Hand.Add(Controller.tableCards[0].attackCard);
				if (Controller.tableCards[0].defenseCard != null)
				{
					Controller.tableCards[0].defenseCard.IsTakenCard = true;
					Controller.reflectPlayer.Hand.Add(Controller.tableCards[0].defenseCard);
				}
				
				Controller.tableCards.Remove(Controller.tableCards[0]);
			}
			if(Controller.mainTrumpCard == null)
			{
				// When the trump card is unset, the last deck card's suit is used to sort the
				// human's hand, which requires a non-empty deck.
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.deck[Controller.deck.Count - 1].SuitCard);
			}
			else
			{
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.mainTrumpCard.SuitCard);
			}

			Controller.reflectPlayer.Hand.Saved(Controller.reflectPlayer.PlayerIndex);
			Controller.tableCards.SaveTable();

			ParentAdvanced.DoGlobalEvent(this, "on_hand_take_cards", new object[]{Controller.reflectPlayer.PlayerIndex});
			ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
		}

		private void DropCards()
		{
			while (Controller.tableCards.Count > 0)
			{
				Controller.tableCards[0].attackCard.IsTakenCard = false;
				// Each pair is read without a null check on defenseCard, so every pair must be
				// defended when dropping.
				Controller.tableCards[0].defenseCard.IsTakenCard = false;

				Controller.drop.Add(Controller.tableCards[0].attackCard);
				Controller.drop.Add(Controller.tableCards[0].defenseCard);
				Controller.tableCards.Remove(Controller.tableCards[0]);
			}
			Controller.IsFirstDrop = false;

			Controller.tableCards.SaveTable();
			Controller.drop.Saved("saved_drop");

			ParentAdvanced.DoGlobalEvent(this, "on_drop_refresh");
			ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
		}

		public override void End (params object[] args)
		{
			switch ((string)args[0])
			{
				case "end_hands_draw":
				case "end_refresh_drop":
					// Both view replies lead here. The choice uses isEnd as computed on entry, not
					// the hands after the take.
					if (!isEnd)
					{
                        Controller.SetActiveLogic("draw");
					}
					else
					{
						Debug.LogError("END OF GAME");
						Controller.SetActiveLogic("gameover");
					}
					break;
			}
		}

		private bool CheckEndGame()
		{
			int CountFinishPlayer = 0;

			foreach (IPlayer player in Controller.players)
			{
				if (player.Hand.Count == 0) CountFinishPlayer++;
			}
			
			// The game ends once at most one player still holds cards and the deck is empty; for
			// example, 2 of 3 players empty-handed with no deck gives true.
			if (CountFinishPlayer >= Controller.players.Count - 1 && Controller.deck.Count == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
