/*
 * Ends a bout and picks the next attacker. Entry first decides whether the game is over, then
 * walks the seats forward from the current player. If the walk stops at StopPlayerIndex, the table
 * is resolved: the reflect player takes every table card, or all pairs go to the drop pile. The
 * view animates this and replies with "end_hands_draw" or "end_refresh_drop", which calls ToExit;
 * an empty table calls ToExit at once. ToExit sets the saved seat as the current player and moves
 * to "draw" or "gameover". Any other seat becomes the current player and goes straight to
 * "attackblock".
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ru.evrevex.durak
{
	public class SwitchPlayerBlock : DurakUnityLogicAdvanced
	{
		
		/// <summary>
		/// Computed once on entry, before any card moves. Both the seat walk and ToExit use it.
		/// </summary>
		private bool isEnd;
		/// <summary>
		/// Seat chosen by the walk, kept because ToExit may run later from End.
		/// </summary>
		private int saveIndex;

		public override void OnEnter (params object[] args)
		{
			PlayerPrefs.SetString("state", "switchplayer");
			Debug.Log("Switc Player Block!");
			isEnd = CheckEndGame();
			NextAttackPlayer();
		}

		private void NextAttackPlayer()
		{	

			bool switchFlag = false;
			int currentIndex = Controller.currentPlayer.PlayerIndex;
			int AttackPlayerIndex = -1;

			// With four players and throw-in not open to everyone, the seat opposite the reflect
			// player is excluded from attacking, so reflect 1 excludes seat 3.
			if(!Controller.AllPlayersThrowIn && Controller.CountPlayers == 4)
			{
				switch(Controller.ReflectPlayerIndex)
				{
					case 0:
						AttackPlayerIndex = 2;
						break;
					case 1:
						AttackPlayerIndex = 3;
						break;
					case 2:
						AttackPlayerIndex = 0;
						break;
					case 3:
						AttackPlayerIndex = 1;
						break;
				}
			}

			// The walk moves cyclically. A seat is rejected if it belongs to the reflect player,
			// if its hand is empty while the game is not over, or if it is the excluded opposite
			// seat. The StopPlayerIndex seat is always accepted. Example with 3 players, current
			// 0, reflect 1 and stop 2: seat 1 is rejected and seat 2 is accepted, so the table is
			// resolved. The loop ends only when some seat qualifies.
			while (!switchFlag)
			{
				currentIndex++;
				if (currentIndex >= Controller.players.Count) currentIndex = 0;

				switchFlag = true;
				if (currentIndex == Controller.reflectPlayer.PlayerIndex || (Controller.players[currentIndex].Hand.Count == 0 && !isEnd))
				{
					switchFlag = false;
				}

				if(currentIndex == AttackPlayerIndex)
				{
					switchFlag = false;
				}

				if (currentIndex == Controller.StopPlayerIndex)
				{
					switchFlag = true;
				}
			}

			saveIndex = currentIndex;
			if (Controller.players[currentIndex].PlayerIndex == Controller.StopPlayerIndex)
			{
				Debug.Log("Swtich Reflect Player");
				if (Controller.ReflectPlayerTake)
				{
					TakeCards();
				}
				else
				{
					DropCards();
				}
			}
			else
			{
				Controller.CurrentPlayer = Controller.players[currentIndex];
				Controller.SetActiveLogic("attackblock");
			}
		}

		private void TakeCards()
		{
			Debug.Log ("this.Controller.tableCards.Count " + Controller.tableCards.Count);
			// The table size is recorded before it is emptied. A table that was empty triggers no
			// animation, so ToExit runs directly instead of waiting for the view's reply.
			int tableCount = Controller.tableCards.Count;
			while (Controller.tableCards.Count > 0)
			{
				// Every attack card, plus any defense card on it, moves into the reflect player's
				// hand and is marked as taken.
				Controller.tableCards[0].attackCard.IsTakenCard = true;
				Controller.reflectPlayer.Hand.Add(Controller.tableCards[0].attackCard);
				if (Controller.tableCards[0].defenseCard != null)
				{
					Controller.tableCards[0].defenseCard.IsTakenCard = true;
					Controller.reflectPlayer.Hand.Add(Controller.tableCards[0].defenseCard);
				}
				
				Controller.tableCards.Remove(Controller.tableCards[0]);
			}
			// The human's hand is re-sorted by the trump suit. When mainTrumpCard is unset, the
			// suit of the last deck card is used, which requires a non-empty deck.
			if(Controller.mainTrumpCard == null)
			{
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.deck[Controller.deck.Count - 1].SuitCard);
			}
			else
			{
				Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.mainTrumpCard.SuitCard);
			}

			Controller.reflectPlayer.Hand.Saved(Controller.reflectPlayer.PlayerIndex);
			Controller.tableCards.SaveTable();

			if (tableCount > 0)
			{
				PlayerPrefs.SetString("cards_moving", "yes");
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "game_pause" });
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_restart"});
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", new object[]{"RestartGame"});

				ParentAdvanced.DoGlobalEvent(this, "on_hand_take_cards", new object[]{Controller.reflectPlayer.PlayerIndex});
				ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
			}
			else
			{
				ToExit();
			}
		}

		private void DropCards()
		{
			Debug.Log ("this.Controller.tableCards.Count " + Controller.tableCards.Count);
			int tableCount = Controller.tableCards.Count;

			while (Controller.tableCards.Count > 0)
			{
				// Dropping reads defenseCard without a null check, so every pair must be defended
				// at this point.
				Controller.tableCards[0].attackCard.IsTakenCard = false;
				Controller.tableCards[0].defenseCard.IsTakenCard = false;

				Controller.drop.Add(Controller.tableCards[0].attackCard);
				Controller.drop.Add(Controller.tableCards[0].defenseCard);
				Controller.tableCards.Remove(Controller.tableCards[0]);
			}
			// Cleared after any drop, including one from an empty table.
			Controller.IsFirstDrop = false;

			Controller.tableCards.SaveTable();
			Controller.drop.Saved("saved_drop");
			
			if (tableCount > 0)
			{
				PlayerPrefs.SetString("cards_moving", "yes");
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "game_pause" });
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[]{"game_restart"});
				ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", new object[]{"RestartGame"});
				ParentAdvanced.DoGlobalEvent(this, "on_drop_refresh");
				ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
			}
			else
			{
				ToExit();
			}
		}

		public override void End (params object[] args)
		{
			switch ((string)args[0])
			{
				case "end_hands_draw":
				case "end_refresh_drop":
					ToExit();
					break;
			}
		}

		private void ToExit()
		{
			PlayerPrefs.SetString("cards_moving", "no");
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", new object[]{"RestartGame"});

			// The seat found by the walk becomes the current player before drawing, after both a
			// take and a drop.
			Controller.CurrentPlayer = Controller.players[saveIndex];
            
			if (!isEnd)
			{
                Controller.SetActiveLogic("draw");
			}
			else
			{
				Debug.LogError("END OF GAME");
				Controller.SetActiveLogic("gameover");
			}
		}

		private bool CheckEndGame()
		{
			int CountFinishPlayer = 0;

			foreach (IPlayer player in Controller.players)
			{
				if (player.Hand.Count == 0) CountFinishPlayer++;
			}
			
			// Example: with 4 players, 3 of them empty-handed and an empty deck, 3 >= 3 gives
			// true; if any cards are left in the deck it gives false.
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
