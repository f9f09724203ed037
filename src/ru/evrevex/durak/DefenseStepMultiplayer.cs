/*
 * Runs the defense phase of a networked Durak round as one state in the Controller's state
 * machine. OnEnter either hands control straight back to "attackmultiplayer" when the defender has
 * already taken, or starts the defense timer and, for a non-human defender, arms polling of server
 * commands. Each frame OnUpdate drains three server queues: defense replies applied by
 * PlayerResult, extra attack cards from a non-human attacker, and result or connection messages.
 * Local moves arrive through Btn and End, which lay beating cards, queue requests for the server
 * and decide when to leave. The three private flags coordinate these callbacks and are reset on
 * every OnEnter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class DefenseStepMultiplayer : DurakUnityLogicAdvanced
	{
		/// <summary>
		/// When true, OnUpdate may take the next defense command; it is cleared while one is
		/// processed and set again whenever PlayerResult defers or cannot apply it.
		/// </summary>
		private bool responseQueueUpdate;
		/// <summary>
		/// Set once the timer reports end_time_is_over; from then on defense commands for the human
		/// defender are consumed from the queue as well.
		/// </summary>
		private bool timerIsOff;
		/// <summary>
		/// Set on timeout; afterwards HideDisconnectedIcon no longer clears disconnect marks or
		/// raises its event.
		/// </summary>
		private bool keyForHideDisconnectAva;

		public DefenseStepMultiplayer()
		{
		}

		public override void OnEnter(params object[] args)
		{
			// The phase name is stored and flushed immediately, not left for PlayerPrefs to write
			// later.
			PlayerPrefs.SetString("state_multiplayer", "defense");
			PlayerPrefs.Save();
			this.responseQueueUpdate = false;
			this.timerIsOff = false;
			this.keyForHideDisconnectAva = false;
			Debug.Log("Defense Step!" + Controller.CurrentPlayerIndex + " " + Controller.reflectPlayer.PlayerIndex + " " + Controller.currentPlayer.PlayerIndex);
			if (Controller.ReflectPlayerTake) { //если игрок взял - переходим к новой атаке
				Controller.SetActiveLogic("attackmultiplayer");
			}
			else
			{
				// Records the attacking player's index before the defense timer starts.
				Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;
				DoGlobalEvent(this, Constants.EVENT_ON_START_TIMER, Controller.reflectPlayer.PlayerIndex, "defense");
				// A human defender gets the take button with a colour suffix from IsEnd; otherwise
				// buttons are hidden and the move is awaited from the server through OnUpdate.
				if (Controller.reflectPlayer.PlayerIndex == Controller.HumanPlayerIndex) {
					DoGlobalEvent(this, Constants.EVENT_ON_BUTTONS_SHOW, "ActionButton_TAKE_" + IsEnd());
				} else {
					DoGlobalEvent(this, Constants.EVENT_ON_BUTTONS_HIDE, "ActionButton");
					this.responseQueueUpdate = true;
				}
			}
		}

		public override void OnUpdate(params object[] args)
		{
			// For a human defender the queue is read only after timeout, because before that the
			// human's own moves come in through End.
			if (this.responseQueueUpdate && Controller.defenseStepCommands.Count() > 0)
			{
				if (Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex || this.timerIsOff)
				{
					Debug.Log("+++");
					this.responseQueueUpdate = false;
					// The flag is cleared first so the same command is not handled twice;
					// PlayerResult re-arms it when it has to wait.
					PlayerResult(Controller.defenseStepCommands.Get());
				}
			}

            if (Controller.attackStepCommands.Count() > 0)
            {
                // Extra attack cards are applied here only while the attacker is not the local
                // human, whose cards are laid locally.
                if (Controller.currentPlayer.PlayerIndex != Controller.HumanPlayerIndex)
                {
                    int stepId = Controller.attackStepCommands.GetStepIdNextCmd(31);
                    if (stepId > -1) //существует следующия ks от сервера
                    {
                        // The command is removed from the queue before the check below, so one
                        // that fails the check is not seen again by this state.
                        IResponseCmd attackStepCmd = Controller.attackStepCommands.Get();
                        if (attackStepCmd.Cmd == 31 && ((AttackStep)attackStepCmd).AllAttackCardsCount > 1)
                        {
                            // The first card of the attacker's hand is given the served id and
                            // trump suit, taken out of its collection, queued as an early attack
                            // card and placed alone as a new table pair.
                            Card extraCard = Controller.players[((AttackStep)attackStepCmd).ActivePlayerIndex].Hand[0];

                            Debug.Log(((AttackStep)attackStepCmd).ActiveCards);
                            HideDisconnectedIcon(((AttackStep)attackStepCmd).ActivePlayerIndex);
                            extraCard.SetCardId(((AttackStep)attackStepCmd).ActiveCards, Controller.TrumpCardSuit);
                            extraCard.IsUsedAsTicket = false;
                            extraCard.Collection.Remove(extraCard);
                            Controller.queueAttackCards.Enqueue(extraCard);
                            Debug.Log("***" + Controller.queueAttackCards.Count);
                            Controller.tableCards.Add(new TablePair(extraCard));

                            DoGlobalEvent(this, Constants.EVENT_ON_TABLE_REFRESH);
                        }
                    }
                }
            }

			if (Controller.resultsStepCommands.Count() > 0)
			{
				IResponseCmd resultStepCmd = Controller.resultsStepCommands.Get(-1);
				// Codes 50, 51 and 58 are handled; any other code falls through with no action.
				switch (resultStepCmd.Cmd)
				{
				case 50:
					ShowWinInfo(resultStepCmd);
					ShowLoseInfo(resultStepCmd);
					// Reason 0 keeps the game in this state and only stores the win info on
					// Controller; any other reason switches to "gameovermultiplayer" with the
					// command.
					if(((WinInfo)resultStepCmd).GetReasonEndGame() == 0){
						Controller.winInfoCmd = resultStepCmd;
					} else {
						Controller.SetActiveLogic("gameovermultiplayer", resultStepCmd);
					}
					break;
				case 51:
					ShowPlayerWinValue(resultStepCmd);
					break;
				case 58:
					// Result 0 marks the player as disconnected, adding them once only; any other
					// result removes the mark if present. The event is raised in both cases with
					// the result and player index.
					if(((OpponentConnectionTrouble)(resultStepCmd)).Result == 0){
						if(Controller.playersWhoDisconnected.IndexOf(Controller.players[((OpponentConnectionTrouble)(resultStepCmd)).TroublePlayerIndex]) < 0){
							Controller.playersWhoDisconnected.Add(Controller.players[((OpponentConnectionTrouble)(resultStepCmd)).TroublePlayerIndex]);
						}
					} else {
						if(Controller.playersWhoDisconnected.IndexOf(Controller.players[((OpponentConnectionTrouble)(resultStepCmd)).TroublePlayerIndex]) > -1){
							Controller.playersWhoDisconnected.Remove(Controller.players[((OpponentConnectionTrouble)(resultStepCmd)).TroublePlayerIndex]);
						}
					}
					DoGlobalEvent(this, Constants.EVENT_ON_OPPONENT_CONNECTION_TROUBLE, 
						((OpponentConnectionTrouble)(resultStepCmd)).Result, ((OpponentConnectionTrouble)(resultStepCmd)).TroublePlayerIndex);
					break;
				}
			}
		}

		/// <summary>
		/// Called when a move from a player arrives: their disconnect mark is cleared and the
		/// connection event is raised with result 1, the same value the 58 branch treats as
		/// reconnected.
		/// </summary>
		private void HideDisconnectedIcon(int index){
			if (!keyForHideDisconnectAva) {
				if(Controller.playersWhoDisconnected.IndexOf(Controller.players[index]) > -1){
					Controller.playersWhoDisconnected.Remove(Controller.players[index]);
				}
				DoGlobalEvent(this, Constants.EVENT_ON_OPPONENT_CONNECTION_TROUBLE, 1, index);
			}
		}

        public void PlayerResult(IResponseCmd defenseStepCmd)
        {
            // By precedence this reads null || (human defender && no timeout); in both cases
            // polling is re-armed and nothing is applied. Every command here is cast to BeginStep,
            // so its DefensePlayerIndex must be readable.
            if (defenseStepCmd == null || ((BeginStep)defenseStepCmd).DefensePlayerIndex == Controller.HumanPlayerIndex && !this.timerIsOff)
            {
                this.responseQueueUpdate = true;
                return;
            }
            Debug.Log(" ## - >> " + defenseStepCmd.ToString());
            switch (defenseStepCmd.Cmd.ToString())
            {
                // BeatingCardsOnTable[0] is the attack card id and [1] the beating card id. If no
                // table pair holds that attack card, nothing is laid and polling stays off.
                case "32": //если отличный от сервера ответ ('PASS')
                    Debug.Log(((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0] + " " + ((DefenseStep)defenseStepCmd).BeatingCardsOnTable[1]);
                    HideDisconnectedIcon(Controller.reflectPlayer.PlayerIndex);
                    foreach (TablePair pair in Controller.tableCards)
                    {
                        if (pair.attackCard.CardId == ((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0]) 
                        {
                            if (pair.defenseCard == null)
                            {
                                // The defender's first hand card is relabelled with the served id
                                // and moved onto the open pair.
                                Card defenseCard = Controller.reflectPlayer.Hand[0];
                                defenseCard.SetCardId(((DefenseStep)defenseStepCmd).BeatingCardsOnTable[1], Controller.TrumpCardSuit);
                                defenseCard.Collection.Remove(defenseCard);
                                pair.defenseCard = defenseCard;
                                if (Controller.queueAttackCards.Count > 0) //в опережающие карты входит карта из request => удаляем из опережающих
                                {
                                    Debug.Log(Controller.queueAttackCards.Count);
                                    // The early-attack queue is drained to a list, the first entry
                                    // with the beaten attack card's id is dropped and the rest are
                                    // re-enqueued in order; for example A, B, C with B beaten
                                    // becomes A, C.
                                    List<Card> queueList = new List<Card>();
                                    // The count is captured in i before dequeuing, since Count
                                    // shrinks with each Dequeue.
                                    for (int i = Controller.queueAttackCards.Count, j = 0; j < i; j++)
                                    {
                                        queueList.Add(Controller.queueAttackCards.Dequeue());
                                        Debug.Log(queueList[j].ToString());
                                    }
                                    Debug.Log(((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0]);
                                    int index = -1;
                                    for (int i = 0; i < queueList.Count; i++)
                                    {
                                        if (queueList[i].CardId == ((DefenseStep)defenseStepCmd).BeatingCardsOnTable[0])
                                        {
                                            index = i;
                                            break;
                                        }
                                    }
                                    Debug.Log("index = " + index);
                                    if (index > -1)
                                    {
                                        queueList.RemoveAt(index);
                                    }
                                    for (int i = 0; i < queueList.Count; i++)
                                    {
                                        Controller.queueAttackCards.Enqueue(queueList[i]);
                                    }
                                    Debug.Log(Controller.queueAttackCards.Count);
                                }
                                DoGlobalEvent(this, Constants.EVENT_ON_TABLE_REFRESH);
                            }
                            else 
                            {
                                // The pair is already beaten, so this reply is skipped and the
                                // next defense command will be read.
                                this.responseQueueUpdate = true;
                            }
                            break;
                        }
                    }
                    break;

                // The defender took the cards; setting ReflectPlayerTake tells the attack state
                // the round ended with a take.
                case "34": //если отличный от сервера ответ ('BITA')
                    HideDisconnectedIcon(Controller.reflectPlayer.PlayerIndex);
	                if (Controller.reflectPlayer.PlayerIndex != Controller.HumanPlayerIndex)
	                {
	                    DoGlobalEvent(this, Constants.EVENT_ON_SHOW_CHAT_MSG, Controller.reflectPlayer.PlayerIndex,
	                        "multiplayer_player_take", 1);
	                }

                    Controller.ReflectPlayerTake = true;
                    Controller.SetActiveLogic("attackmultiplayer");
                    break;
            }
        }

		/// <summary>
		/// The only handled button is the take button: it hides the buttons, flags the take, queues
		/// request 14 and moves to the attack state.
		/// </summary>
		public override void Btn(params object[] args)
		{
			switch (args[0] as string)
			{
			case "btn_ActionButton":
				DoGlobalEvent(this, Constants.EVENT_ON_BUTTONS_HIDE, "ActionButton");
				Controller.ReflectPlayerTake = true;
				Controller.requestCmdCollection.Add(new object[]{14});
				Controller.SetActiveLogic("attackmultiplayer");
				break;
			}
		}

		/// <summary>
		/// args[0] names the callback; when a payload is needed it arrives as an object array in
		/// args[1].
		/// </summary>
		public override void End(params object[] args)
		{
			switch (args[0] as string)
			{
			// The result flag is only logged; the dragged card view is always refreshed in the
			// hand whose collection owns it, and a non-empty message is shown in chat for the
			// current player.
			case "end_check_contains_in_table_area":
				args = args[1] as object[];
				bool result = (bool)args[0];
				CardView cardView = (CardView)args[1];
				string message = (string)args[2];

				Debug.Log(" ----------->>>>>>" + result);
				DoGlobalEvent(this, Constants.EVENT_ON_HAND_REFRESH_CARD,
	                Controller.hands.IndexOf(cardView.model.Collection),cardView);
				if (message != string.Empty) {
					DoGlobalEvent(this, Constants.EVENT_ON_SHOW_CHAT_MSG, Controller.currentPlayer.PlayerIndex, message, 1);
				}
				break;
			
			// currentCard is the attack card, matched by reference, and touchCard the card laid on
			// it. If no pair holds currentCard, nothing changes and no request is sent.
			case "end_check_contains_in_card_area":
				args = args[1] as object[];
				 Card currentCard = (Card)args[0];
				 Card touchCard = (Card)args[1];

				foreach (TablePair pair in Controller.tableCards)
				{
					if (pair.attackCard == currentCard)
					{
						touchCard.Collection.Remove(touchCard);
						pair.defenseCard = touchCard;
                        ///////////////////////////////////////////////////////////////////// опережающие атаки
                        if (Controller.queueAttackCards.Count > 0)
                        {
                            Debug.Log(Controller.queueAttackCards.Count);
                            List<Card> queueList = new List<Card>();
                            // Same drain-and-refilter as in PlayerResult: the first queued card
                            // with the beaten attack card's id is removed, order of the rest kept.
                            for (int i = Controller.queueAttackCards.Count, j = 0; j < i; j++)
                            {
                                queueList.Add(Controller.queueAttackCards.Dequeue());
                                Debug.Log(queueList[j].ToString());
                            }
                            Debug.Log(currentCard.CardId);
                            int index = -1;
                            for (int i = 0; i < queueList.Count; i++)
                            {
                                if (queueList[i].CardId == currentCard.CardId)
                                {
                                    index = i;
                                    break;
                                }
                            }
                            Debug.Log("index = " + index);
                            if (index > -1)
                            {
                                queueList.RemoveAt(index);
                            }
                            for (int i = 0; i < queueList.Count; i++)
                            {
                                Controller.queueAttackCards.Enqueue(queueList[i]);
                            }
                            Debug.Log(Controller.queueAttackCards.Count);
                        }
                        /////////////////////////////////////////////////////////////////////

                        for (int i = 0; i < Controller.players[0].Hand.Count; i++){
                            Debug.Log(" card id --- >>> ... >>> " + Controller.players[0].Hand[i].CardId);
                        }

                        // защита: ходом упреждаем сервер, отправляем безоговорочно свои параметры на сервер
                        Controller.requestCmdCollection.Add(
                            new object[]{ 12, 
                                DurakUtils.GetServerCardId(touchCard.CardId),
                                DurakUtils.GetServerCardId(currentCard.CardId) });

						// The request sends the beating card's server id first, then the attack
						// card's.
						DoGlobalEvent(this, Constants.EVENT_ON_TABLE_REFRESH);
						break;
					}
				}
				break;
				
			case "end_refresh_table_after_defense":
                    // A table where every pair is beaten, which includes an empty table, goes back
                    // to the attack state.
                    Debug.LogError(" ???  " + isFullTableAttackCard() + " " + Controller.ReflectPlayerTake);
                    if(isFullTableAttackCard()){
                        Controller.SetActiveLogic("attackmultiplayer");
                        break;
                    }

                    if (Controller.ReflectPlayerTake)
                    {
                        Controller.SetActiveLogic("attackmultiplayer");
                    }
                    else
                    {
                        // Otherwise the timer is stopped and started again so the defender gets a
                        // fresh countdown, and buttons or polling are set up as in OnEnter.
                        Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;

                        DoGlobalEvent(this, Constants.EVENT_ON_STOP_TIMER, Controller.reflectPlayer.PlayerIndex);
                        DoGlobalEvent(this, Constants.EVENT_ON_START_TIMER, Controller.reflectPlayer.PlayerIndex, "defense");
						if (Controller.reflectPlayer.PlayerIndex == Controller.HumanPlayerIndex) {
							DoGlobalEvent(this, Constants.EVENT_ON_BUTTONS_SHOW, "ActionButton_TAKE_" + IsEnd());
						} else {
							DoGlobalEvent(this,Constants.EVENT_ON_BUTTONS_HIDE, "ActionButton");
							this.responseQueueUpdate = true;
						}
                    }
				break;

			// Timeout sends nothing itself; it lets the server's defense command be consumed even
			// for the human defender and stops disconnect icons being cleared.
			case "end_time_is_over":
				Debug.Log("defense end_time_is_over");
				this.timerIsOff = true;
				this.responseQueueUpdate = true;
				this.keyForHideDisconnectAva = true;
				break;

			case "end_server_disconnect":
				Debug.LogError(" DEFENSE STEP SERVER DISCONNECT");
				// Control passes to the sync state with this state's name as its argument.
				Controller.SetActiveLogic("syncmultiplayer", "defensemultiplayer");
				break;
			}
		}

        /// <summary>
        /// Returns false at the first pair without a defense card, true otherwise, so zero pairs
        /// give true.
        /// </summary>
        private bool isFullTableAttackCard() //заполнен ли стол в момент хода по занятию карт
        {
            for (int i = 0; i < Controller.tableCards.Count; i++)
            {
                if (Controller.tableCards[i].defenseCard == null)
                {
                    return false;
                }
            }
            return true;
        }

		/// <summary>
		/// Returns "YELLOW" if any hand card beats any open attack card, else "RED". The test is
		/// (same suit and higher value) or (hand card trump and attack card not trump): a 9 of
		/// hearts beats a 7 of hearts, any trump beats a non-trump, and a trump attack is beaten
		/// only by a higher trump.
		/// </summary>
		private string IsEnd()
		{
			for (int i = 0; i < Controller.reflectPlayer.Hand.Count; i++)
			{
				for (int j = 0; j < Controller.tableCards.Count; j++)
				{
					if (Controller.tableCards[j].defenseCard == null)
					{
						if (Controller.tableCards[j].attackCard.SuitCard == Controller.reflectPlayer.Hand[i].SuitCard &&
						    Controller.reflectPlayer.Hand[i].ValueInt > Controller.tableCards[j].attackCard.ValueInt ||
						 (Controller.reflectPlayer.Hand[i].IsTrumpCard && !Controller.tableCards[j].attackCard.IsTrumpCard))
						{
							Debug.Log(Controller.tableCards[j].attackCard.ToString() + " " +
								Controller.reflectPlayer.Hand[i].ToString());
							return "YELLOW";
						}
					}
				}
			}
			return "RED";
		}

		/// <summary>
		/// Every exit from this state stops the defender's timer, whichever branch caused it.
		/// </summary>
		public override void OnExit(params object[] args)
		{
			DoGlobalEvent(this, Constants.EVENT_ON_STOP_TIMER, Controller.reflectPlayer.PlayerIndex);
		}

        /// <summary>
        /// Performs the same take sequence as the take button: hide buttons, flag the take, queue
        /// request 14, switch to the attack state.
        /// </summary>
        private void ActionAfterTimeOut()
        {
            DoGlobalEvent(this, Constants.EVENT_ON_BUTTONS_HIDE, "ActionButton");
            Controller.ReflectPlayerTake = true;
            Controller.requestCmdCollection.Add(new object[] { 14 });
            Controller.SetActiveLogic("attackmultiplayer");
        }

		/// <summary>
		/// The sign of the value picks the up or down flag and only the magnitude is shown; for
		/// example -30 gives false with "30". If the winner is the local human, the leave button is
		/// shown and the white flag hidden.
		/// </summary>
		private void ShowPlayerWinValue(IResponseCmd cmd)
		{
			int userId = ((PlayerWinInfo)cmd).WinPlayerIndex;
			int value = ((PlayerWinInfo)cmd).WinValue;
			if (value >= 0){
				DoGlobalEvent(this, Constants.EVENT_ON_HAND_SET_COINS_UP, true, userId, true, value.ToString());
			} else {
				DoGlobalEvent(this, Constants.EVENT_ON_HAND_SET_COINS_UP, true, userId, false, value.ToString().Replace("-",string.Empty));
			}

			if (userId == Controller.HumanPlayerIndex)
			{
				DoGlobalEvent(this,Constants.EVENT_ON_BUTTONS_SHOW,"GameLeaveButton");
				DoGlobalEvent(this,Constants.EVENT_ON_BUTTONS_HIDE,"WhiteFlagButton");
			}
		}

		/// <summary>
		/// GetWin starts with the winner index before the first underscore. GetWinAllPlayer holds
		/// '|'-separated "index_amount" entries; "2_100|0_-50|" gives player 2 up "100", player 0
		/// down "50", and the trailing empty entry is skipped. An amount of 0 is shown as down "0".
		/// </summary>
		private void ShowWinInfo(IResponseCmd cmd)
		{
			string winUserData = ((WinInfo)cmd).GetWin();
			Debug.Log(winUserData);
			if (winUserData != string.Empty) {
				Controller.WinnerMultiplayerIndex = int.Parse(winUserData.Split ('_') [0]);
			}
			string[] winUsersData = ((WinInfo)cmd).GetWinAllPlayer().Split('|');
			for (int i = 0; i < winUsersData.Length; i++) {
				if (winUsersData[i].Length > 0) {
					if(int.Parse(winUsersData[i].Split('_')[1]) > 0){
						DoGlobalEvent(this, Constants.EVENT_ON_HAND_SET_COINS_UP, true ,int.Parse(winUsersData[i].Split('_')[0]), true, winUsersData[i].Split('_')[1]);
					} else {
						DoGlobalEvent(this, Constants.EVENT_ON_HAND_SET_COINS_UP, true ,int.Parse(winUsersData[i].Split('_')[0]), false,
							winUsersData[i].Split('_')[1].Replace("-",string.Empty));
					}
				}
			}

		}

		/// <summary>
		/// The loser entry is "index_amount": the index is stored as the durak and shown with the
		/// down flag and the amount text as given, with no sign stripping.
		/// </summary>
		private void ShowLoseInfo(IResponseCmd cmd)
		{
			string loseUserData = ((WinInfo)cmd).GetLose();
			Debug.Log(loseUserData);
			if (loseUserData != string.Empty) {
				Controller.DurakMultiplayerIndex = int.Parse(loseUserData.Split ('_') [0]);
				DoGlobalEvent (this, Constants.EVENT_ON_HAND_SET_COINS_UP, true, int.Parse(loseUserData.Split ('_') [0]), false, loseUserData.Split ('_') [1]);
			}
		}
	}
}
