/*
 * Ends a multiplayer round. It walks the seats forward to pick the next attacker. If that walk
 * reaches the stop seat, or the state is being re-entered after a sync, it settles the table
 * instead: either every table card goes into the defender's hand or every pair goes to the discard
 * pile. Animation callbacks arriving in End then open a gate in OnUpdate. OnUpdate reads the
 * server's queued step commands: a begin-step command leads to the draw logic, and result commands
 * show coin changes or lead to game over. All game state lives on Controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.evrevex.durak
{
    public class SwitchPlayerMultiplayer : DurakUnityLogicAdvanced
    {
        #region ILogic implementation

        /// <summary>
        /// Computed once in OnEnter. While true, OnUpdate never takes a begin-step command and just
        /// re-opens its gate every frame.
        /// </summary>
        bool isEnd;
        /// <summary>
        /// Gate for OnUpdate. OnEnter closes it, End opens it only when no winInfoCmd is pending,
        /// and OnUpdate closes it while it handles a begin-step command.
        /// </summary>
        bool stepQueueUpdate;
        /// <summary>
        /// True whenever OnEnter gets any argument at all, whatever its value. It forces the table
        /// to be settled instead of choosing an attacker.
        /// </summary>
        bool isSync;

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Switc Player Block! " + isSync);
            stepQueueUpdate = false;
            if (args.Length > 0) {
                isSync = true;
            } else {
                isSync = false;
            }
            isEnd = CheckEndGame();
            Debug.Log(isEnd);
            NextAttackPlayer();
        }

        /// <summary>
        /// Picks the next attacker, starting from the seat after the current player, or settles the
        /// table when the stop seat (or a sync re-entry) ends the round.
        /// </summary>
        void NextAttackPlayer()
        {
            // длиться пока не будет переход к следующему игроку \\
            bool isCycle = false;
            // устанавливаем индекс игрока с которого все начинать \\
            int currPlayerIndex = Controller.currentPlayer.PlayerIndex;

            // In a 4-player game without AllPlayersThrowIn, the seat two places from
            // ReflectPlayerIndex may not attack, so ReflectPlayerIndex 1 gives 3 and 2 gives 0. In
            // all other cases this stays -1, which matches no seat.
            int throwInIndex = -1;
            if (!Controller.AllPlayersThrowIn && Controller.CountPlayers == 4) {
                switch (Controller.ReflectPlayerIndex) {
                    case 0:
                        throwInIndex = 2;
                        break;
                    case 1:
                        throwInIndex = 3;
                        break;
                    case 2:
                        throwInIndex = 0;
                        break;
                    case 3:
                        throwInIndex = 1;
                        break;
                }
            }
            // The loop ends only when a seat is accepted. It skips the defender, empty hands and
            // the excluded seat, but always accepts the stop seat. Example: current 0, defender 1,
            // excluded 3, stop 2: seat 1 is skipped and seat 2 is accepted as the stop seat.
            while (!isCycle) {
                currPlayerIndex++;
                if (currPlayerIndex >= Controller.players.Count) {
                    currPlayerIndex = 0;
                }

                isCycle = true;

                if (currPlayerIndex == Controller.reflectPlayer.PlayerIndex || Controller.players[currPlayerIndex].Hand.Count == 0) {
                    isCycle = false;
                }

                // Подкидывания из идла
                if (currPlayerIndex == throwInIndex) {
                    isCycle = false;
                }

                // Checked last, so it overrides the three skips above.
                if (currPlayerIndex == Controller.StopPlayerIndex) {
                    isCycle = true;
                }

            }
            // ставим текущим игроком, тогда кто будет атаковать \\
            Controller.CurrentPlayer = Controller.players[currPlayerIndex];
            Debug.Log("NEXT PLAYER = " + Controller.currentPlayer.Name);
            // StopPlayerIndex is the attacker recorded when the defender last changed, so coming
            // back to it means the attack has passed round the table.
            if (Controller.currentPlayer.PlayerIndex == Controller.StopPlayerIndex || isSync) {
                Debug.Log("Swtich Reflect Player");
                Controller.specAbilitiesController.SetActiveAbility(false);
                // The take-or-discard choice rests entirely on ReflectPlayerTake.
                if (Controller.ReflectPlayerTake) {
                    TakeCards();
                } else {
                    DropCards();
                }
            } else {
                // Otherwise the chosen player attacks next, with no arguments.
                Controller.SetActiveLogic("attackmultiplayer", new object[0]);
            }
        }

        /// <summary>
        /// Always handles pair 0 until the table is empty. Each attack card, and the defense card
        /// when there is one, is marked taken and added to the defender's hand.
        /// </summary>
        void TakeCards()
        {
            while (Controller.tableCards.Count > 0) {
                Controller.tableCards[0].attackCard.IsTakenCard = true;
                Controller.reflectPlayer.Hand.Add(Controller.tableCards[0].attackCard);

                if (Controller.tableCards[0].defenseCard != null) {
                    Controller.tableCards[0].defenseCard.IsTakenCard = true;
                    Controller.reflectPlayer.Hand.Add(Controller.tableCards[0].defenseCard);
                }

                Controller.tableCards.Remove(Controller.tableCards[0]);
            }

            // Only the human's hand is sorted, by trump suit, whoever took the cards.
            Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.TrumpCardSuit);

            ParentAdvanced.DoGlobalEvent(this, "on_hand_take_cards", Controller.reflectPlayer.PlayerIndex);
            ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
        }

        /// <summary>
        /// Moves both cards of every table pair to the discard pile and clears their taken flag.
        /// </summary>
        void DropCards()
        {
            while (Controller.tableCards.Count > 0) {
                Controller.tableCards[0].attackCard.IsTakenCard = false;
                Controller.tableCards[0].defenseCard.IsTakenCard = false;
                Controller.drop.Add(Controller.tableCards[0].attackCard);
                Controller.drop.Add(Controller.tableCards[0].defenseCard);

                Controller.tableCards.Remove(Controller.tableCards[0]);
            }
            // Once cleared, SwitchReflectPlayerBlock stops capping MaxCountCard at 5.
            Controller.IsFirstDrop = false;
            ParentAdvanced.DoGlobalEvent(this, "on_drop_refresh");
            ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
        }

        /// <summary>
        /// args[0] names the event that finished. After a draw or discard animation, a stored
        /// winInfoCmd leads straight to game over; without one, OnUpdate may start reading the
        /// command queues.
        /// </summary>
        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_hands_draw":
                case "end_refresh_drop":
                    if (Controller.winInfoCmd != null) {
                        Controller.SetActiveLogic("gameovermultiplayer", Controller.winInfoCmd);
                    } else {
                        stepQueueUpdate = true;
                    }
                    break;
                case "end_server_disconnect":
                    Debug.LogError(" Switch Player STEP SERVER DISCONNECT");
                    // Hands control to the sync logic with this logic's name.
                    Controller.SetActiveLogic("syncmultiplayer", "switchmultiplayer");
                    break;
            }
        }


        /// <summary>
        /// True once the deck is empty and at most one player still has cards. Example: 3 players
        /// with hands 0, 0 and 4 and an empty deck gives 2 &gt;= 2, so true.
        /// </summary>
        bool CheckEndGame()
        {
            int countNoHand = 0;
            foreach (IPlayer p in Controller.players) {
                if (p.Hand.Count == 0) {
                    countNoHand++;
                }
            }
            Debug.Log(countNoHand + " " + (Controller.players.Count - 1) + " " + Controller.deck.Count);
            if (countNoHand >= Controller.players.Count - 1 && Controller.deck.Count == 0) {
                return true;
            } else {
                return false;
            }
        }


        /// <summary>
        /// Runs two checks each frame, both behind stepQueueUpdate. If the first one takes a
        /// begin-step command it closes the gate, so results wait until after that.
        /// </summary>
        public override void OnUpdate(params object[] args)
        {
            if (stepQueueUpdate && Controller.beginStepCommands.Count() > 0) {
                stepQueueUpdate = false;
                if (!isEnd) {
                    // Get may return null. The gate then reopens and the read is tried again next
                    // frame.
                    Controller.beginStepCmd = Controller.beginStepCommands.Get();
                    if (Controller.beginStepCmd != null) {
                        Debug.Log(" ## - >> " + Controller.beginStepCmd);
                        Debug.Log("beginStepCmd queue count = " + Controller.beginStepCommands.Count());
                        // The new step's StepId is passed to Clear on all three queues before the
                        // draw logic starts.
                        Controller.beginStepCommands.Clear(Controller.beginStepCmd.StepId);

                        Debug.Log("attackStepCommands queue count = " + Controller.attackStepCommands.Count());
                        Controller.attackStepCommands.Clear(Controller.beginStepCmd.StepId);

                        Debug.Log("defenseStepCommands queue count = " + Controller.defenseStepCommands.Count());
                        Controller.defenseStepCommands.Clear(Controller.beginStepCmd.StepId);

                        Debug.Log("bsc count = " + Controller.beginStepCommands.Count() + " asc count = " + Controller.attackStepCommands.Count() + " dsc count = " + Controller.defenseStepCommands.Count());

                        Controller.SetActiveLogic("drawmultiplayer", new object[0]);
                    } else {
                        stepQueueUpdate = true;
                    }
                } else {
                    stepQueueUpdate = true;
                }
            }
            if (stepQueueUpdate && Controller.resultsStepCommands.Count() > 0) {
                IResponseCmd cmd = Controller.resultsStepCommands.Get(-1);
                switch (cmd.Cmd) {
                    // Win and lose coin changes are shown before the same command is passed on to
                    // the game-over logic.
                    case 50:
                        //мы получили камаду о конце игры. В этой комаде обозначен последний сыгранный ход.
                        Debug.Log(" 50 switch");
                        ShowWinInfo(cmd);
                        ShowLoseInfo(cmd);
                        Controller.SetActiveLogic("gameovermultiplayer", cmd);
                        break;
                    case 51:
                        //Показать выигрыш игрока
                        ShowPlayerWinValue(cmd);
                        break;
                    case 58:
                        // Casts the command to OpponentConnectionTrouble and forwards its Result
                        // and TroublePlayerIndex.
                        ParentAdvanced.DoGlobalEvent(this, "on_opponent_connection_trouble", ((OpponentConnectionTrouble)cmd).Result, ((OpponentConnectionTrouble)cmd).TroublePlayerIndex);
                        break;
                }
            }
        }

        /// <summary>
        /// The sign of WinValue picks the up or down display, and the amount is sent without its
        /// minus sign. Example: -15 gives false and "15". A human winner gets the leave button and
        /// loses the white flag button.
        /// </summary>
        void ShowPlayerWinValue(IResponseCmd cmd)
        {
            int WPI = ((PlayerWinInfo)cmd).WinPlayerIndex;
            int PWV = ((PlayerWinInfo)cmd).WinValue;
            if (PWV >= 0) {
                ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, WPI, true, PWV.ToString());
            } else {
                ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, WPI, false, PWV.ToString().Replace("-", string.Empty));
            }

            if (WPI == Controller.HumanPlayerIndex) {
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "GameLeaveButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "WhiteFlagButton");
            }
        }


        /// <summary>
        /// The first '_' field of the win string is the winner's index. The all-players string
        /// holds '|'-separated records "index_value_...". Empty records, such as after a trailing
        /// '|', are skipped.
        /// </summary>
        void ShowWinInfo(IResponseCmd cmd)
        {
            //скок на каждом игроке

            string swinIndex = ((WinInfo)cmd).GetWin();//ex - 2_+12_0_00:00:24_1|0_0_...
            if (swinIndex != string.Empty) {
                Controller.WinnerMultiplayerIndex = int.Parse(swinIndex.Split('_')[0]);
            }

            string[] sresults = ((WinInfo)cmd).GetWinAllPlayer().Split('|');
            for (int i = 0; i < sresults.Length; i++) {
                if (sresults[i].Length > 0) {
                    Debug.Log(int.Parse(sresults[i].Split('_')[0]));
                    // Only values above zero count as a gain. Zero goes to the loss branch as "0".
                    // From the example above, "2_+12..." gives seat 2 with text "+12" shown as a
                    // gain.
                    if (int.Parse(sresults[i].Split('_')[1]) > 0) {
                        ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(sresults[i].Split('_')[0]), true, sresults[i].Split('_')[1]);
                    } else {
                        ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(sresults[i].Split('_')[0]), false, sresults[i].Split('_')[1].Replace("-", string.Empty));
                    }
                }
            }   
        }

        void ShowLoseInfo(IResponseCmd cmd)
        {
            // The first '_' field is the loser's index. The second field is sent as it is, minus
            // sign included, marked as a loss.
            string sdurak = ((WinInfo)cmd).GetLose(); //0_-00:00:17_1
            Debug.Log(sdurak);
            if (sdurak != string.Empty) {
                Controller.DurakMultiplayerIndex = int.Parse(sdurak.Split('_')[0]);
                ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", true, int.Parse(sdurak.Split('_')[0]), false, sdurak.Split('_')[1]);
            }
        }
        #endregion
    }
}
