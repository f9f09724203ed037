/*
 * Restores a saved game from PlayerPrefs. OnEnter reads the saved state and asks for a deck
 * refresh. End marks that refresh as done, and OnUpdate waits a further time step before StartSync
 * runs. StartSync rebuilds the trump card and deck, then the attack queue, hands, table, discard
 * pile, player indices and finished players, and moves to the logic named by the saved state. That
 * order matters: SyncDeck sets the trump used to sort the hand, and the attack queue must be
 * filled before SyncHands checks it. An unknown state wipes the saved keys and restarts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.evrevex.durak
{
    public class Sync : DurakUnityLogicAdvanced
    {
        #region ILogic implementation

        /// <summary>
        /// Cached in OnEnter. The switch in StartSync reads PlayerPrefs again instead.
        /// </summary>
        string state = string.Empty;

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Sync! " + PlayerPrefs.GetString("state", string.Empty));

            state = PlayerPrefs.GetString("state", string.Empty);

            ParentAdvanced.DoGlobalEvent(this, "on_deck_refresh");
        }

        void StartSync()
        {
            // The saved card data is restored only for these recognised states. Any other state
            // falls into the default branch below.
            if (state == "attack" || state == "defense" || state == "draw" || state == "switchplayer" || state == "gameover" || state == "defense_transfer") {
                SyncDeck();
                SyncAttackQueue();
                SyncHands();
                SyncTable();
                SyncDrop();
                SyncPlayers();
                SyncPlayersDone();
            }

            switch (PlayerPrefs.GetString("state", string.Empty)) {
                case "attack":
                    ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
                    nameBlock = "attackblock";
                    Go();
                    break;
                case "defense":
                    ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
                    nameBlock = "defenseblock";
                    Go();
                    break;
                case "defense_transfer":
                    ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");
                    nameBlock = "defensetransferableblock";
                    Go();
                    break;
                case "draw":
                    nameBlock = "draw";
                    Go();
                    break;
                case "switchplayer":
                    nameBlock = "switchplayerblock";
                    Go();
                    break;
                case "gameover":
                    nameBlock = "gameover";
                    Go();
                    break;
                // Clears every saved card key, including hand slots 0 to 3, resets
                // DurakPlayerIndex to -1 and goes back to "start".
                default:
                    Debug.LogError(" SYNC ERROR!" + state);

                    PlayerPrefs.SetString("saved_trump_card", string.Empty);
                    PlayerPrefs.SetString("saved_attack_queue", string.Empty);
                    for (int i = 0; i < 4; i++) {
                        PlayerPrefs.SetString("saved_hand_" + i, string.Empty);
                    }

                    PlayerPrefs.SetString("saved_table", string.Empty);
                    PlayerPrefs.SetString("saved_drop", string.Empty);

                    PlayerPrefs.SetString("saved_players_done", string.Empty);

                    Controller.DurakPlayerIndex = -1;

                    Controller.SetActiveLogic("start", new object[0]);
                    break;
            }
        }

        /// <summary>
        /// nameBlock must be set before this call. It hides the action button, turns pause on and
        /// switches to nameBlock.
        /// </summary>
        void Go()
        {
            ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");

            // покажем паузу для сингла \\
            PlayerPrefs.SetInt("gamepause_enable", 1);
            ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "GamePauseButton");

            Controller.SetActiveLogic(nameBlock, new object[0]);
        }

        string nameBlock = string.Empty;

        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_refresh_deck":
                    waiting = true;
                    break;
            }
        }

        bool waiting;
        float df;


        /// <summary>
        /// args[0] is cast to float and added up until it passes 1, then StartSync runs once.
        /// Example: steps of 0.4 reach 1.2 on the third frame.
        /// </summary>
        public override void OnUpdate(params object[] args)
        {
            if (waiting) {
                df += (float)args[0];

                if (df > 1) {
                    waiting = false;
                    df = 0;
                    StartSync();
                }
            }
        }

        /// <summary>
        /// Each slot i reads "saved_hand_i" as comma-separated card ids, and every id must be a key
        /// of dictDeck. Cards already in the attack queue are neither added to the hand nor removed
        /// from the deck.
        /// </summary>
        void SyncHands()
        {
            for (int i = 0; i < Controller.hands.Count; i++) {
                string handCardsId = PlayerPrefs.GetString("saved_hand_" + i, string.Empty);

                Debug.LogError(i + " CARDS ID = " + handCardsId);

                if (handCardsId.Length > 0) {
                    string[] cids = handCardsId.Split(',');
                    
                    for (int j = 0; j < cids.Length; j++) {
                        Debug.LogError(">> " + cids[j]);
                        Card c = Controller.deck.dictDeck[cids[j]];
                        if (!Controller.queueAttackCards.Contains(c)) {
                            Controller.hands[i].Add(c);
                            Controller.deck.Remove(c);
                        }
                    }
                }
            }

            Debug.Log(Controller.mainTrumpCard);
            // Needs mainTrumpCard, which SyncDeck has already set.
            Controller.hands[Controller.HumanPlayerIndex].SortingHandByValueAndSuit(Controller.mainTrumpCard.SuitCard);

            for (int i = 0; i < Controller.CountPlayers; i++) {
                ParentAdvanced.DoGlobalEvent(this, "on_hand_refresh_fast", i);
            }
        }

        /// <summary>
        /// Entries are comma-separated "attack+defense" pairs, and the literal "null" marks an
        /// empty side. Example: "X+null" makes a pair with attack card X and no defense card.
        /// </summary>
        void SyncTable()
        {
            string tableId = PlayerPrefs.GetString("saved_table", string.Empty);
            Debug.LogError("CARDS IN TABLE >> " + tableId);

            if (tableId.Length > 0) {
                string[] attackCards = tableId.Split(',');

                for (int i = 0; i < attackCards.Length; i++) {
                    string[] attCD = attackCards[i].Split('+');

                    Card attackCard = null;
                    if (attCD[0] != "null") {
                        attackCard = Controller.deck.dictDeck[attCD[0]];
                        Controller.deck.Remove(attackCard);
                    }

                    Card defenseCard = null;
                    if (attCD[1] != "null") {
                        defenseCard = Controller.deck.dictDeck[attCD[1]];
                        Controller.deck.Remove(defenseCard);
                    }

                    TablePair tp = new TablePair(attackCard);
                    tp.defenseCard = defenseCard;

                    Controller.tableCards.Add(tp);
                }
            }

            ParentAdvanced.DoGlobalEvent(this, "on_table_fast_refresh");
        }

        void SyncDrop()
        {
            string dropId = PlayerPrefs.GetString("saved_drop", string.Empty);
            Debug.Log("DROP >> " + dropId);

            // Each id is looked up twice: once to add the card to the discard pile and once to
            // remove it from the deck.
            if (dropId.Length > 0) {
                string[] dropCards = dropId.Split(',');
                
                for (int i = 0; i < dropCards.Length; i++) {
                    Controller.drop.Add(Controller.deck.dictDeck[dropCards[i]]);
                    Controller.deck.Remove(Controller.deck.dictDeck[dropCards[i]]);
                }
            }

            ParentAdvanced.DoGlobalEvent(this, "on_drop_fast_refresh");
        }

        void SyncDeck()
        {
            // A saved trump card is moved to the end of the deck list.
            string trumpCardId = PlayerPrefs.GetString("saved_trump_card", string.Empty);
            Debug.Log(trumpCardId);

            if (trumpCardId.Length > 0) {
                Controller.mainTrumpCard = Controller.deck.dictDeck[trumpCardId];
                Controller.deck.Remove(Controller.mainTrumpCard);
                Controller.deck.Insert(Controller.deck.Count, Controller.mainTrumpCard);
            } else {
                // With no saved trump, the scan starts at the last card and moves backwards past
                // any card whose ValueInt is 13.
                bool isCycle = true;
                int i = 1;
                while (isCycle) {
                    Controller.mainTrumpCard = Controller.deck[Controller.deck.Count - i];
                    if (Controller.mainTrumpCard.ValueInt != 13) {
                        isCycle = false;
                    } else {
                        i++;
                    }
                }
            }
            ParentAdvanced.DoGlobalEvent(this, "on_trump_card_fast_refresh", Controller.mainTrumpCard);

            // Runs before any card leaves the deck, so every card, the trump included, gets its
            // trump flag here.
            for (int i = 0; i < Controller.deck.Count; i++) {

                if (Controller.deck[i].SuitCard == Controller.mainTrumpCard.SuitCard) {
                    Controller.deck[i].IsTrumpCard = true;
                } else {
                    Controller.deck[i].IsTrumpCard = false;
                }
            }
        }

        void SyncPlayers()
        {
            Debug.Log("SYNC PLAYERS");
            // Each missing key falls back to a default. The first-draw, first-drop and take flags
            // default to true, and MaxCountCard defaults to 6.
            Controller.HumanPlayerIndex = PlayerPrefs.GetInt("human_player_index", 0);
            Controller.StopPlayerIndex = PlayerPrefs.GetInt("stop_player_index", 0);
            Controller.CurrentPlayerIndex = PlayerPrefs.GetInt("current_player_index", 0);
            Controller.MaxCountCard = PlayerPrefs.GetInt("max_count_card", 6);
            Controller.GameStepNumber = PlayerPrefs.GetInt("game_step_number", 0);
            Controller.ReflectPlayerIndex = PlayerPrefs.GetInt("reflect_player_index", 0);
            // The saved reflect and step indices must be valid seats in players.
            Controller.reflectPlayer = Controller.players[Controller.ReflectPlayerIndex];
            int playerIndex = PlayerPrefs.GetInt("step_player_index", 0);
            Controller.currentPlayer = Controller.players[playerIndex];

            if (PlayerPrefs.GetInt("is_first_draw", 1) == 1) {
                Controller.IsFirstDraw = true;
            } else {
                Controller.IsFirstDraw = false;
            }

            if (PlayerPrefs.GetInt("is_first_drop", 1) == 1) {
                Controller.IsFirstDrop = true;
            } else {
                Controller.IsFirstDrop = false;
            }

            if (PlayerPrefs.GetInt("reflect_player_take", 1) == 1) {
                Controller.ReflectPlayerTake = true;
            } else {
                Controller.ReflectPlayerTake = false;
            }

            ParentAdvanced.DoGlobalEvent(this, "on_set_timer_color", Controller.reflectPlayer.PlayerIndex);

            ParentAdvanced.DoGlobalEvent(this, "on_show_durak", Controller.DurakPlayerIndex);

            Debug.LogError("CURRENT PLAYER = " + Controller.CurrentPlayerIndex + " STEP PLAYER = " + Controller.currentPlayer.PlayerIndex + " RELECT PLAYER INDEX " + Controller.ReflectPlayerIndex);
        }

        /// <summary>
        /// Each comma-separated "cash_index" entry becomes an int pair {cash, index} in
        /// playersDone.
        /// </summary>
        void SyncPlayersDone()
        {
            string playersDoneString = PlayerPrefs.GetString("saved_players_done", string.Empty);
            Debug.Log("saved_players_done = " + playersDoneString);
            if (playersDoneString.Length > 0) {
                string[] playersDone = playersDoneString.Split(',');
                for (int i = 0; i < playersDone.Length; i++) {
                    int cash = int.Parse(playersDone[i].Split('_')[0]);
                    int playerIndex = int.Parse(playersDone[i].Split('_')[1]);
                    int[] s = { cash, playerIndex };
                    Controller.playersDone.Add(s);
                }
            }
        }

        /// <summary>
        /// Enqueues cards in their saved order and leaves them in the deck, so SyncHands can skip
        /// them.
        /// </summary>
        void SyncAttackQueue()
        {
            string attackQueueCards = PlayerPrefs.GetString("saved_attack_queue", string.Empty);
            Debug.LogError("SYNC ATTACK QUEUE " + attackQueueCards);
            if (attackQueueCards.Length > 0) {
                string[] attackCards = attackQueueCards.Split(',');
                for (int j = 0; j < attackCards.Length; j++) {
                    Controller.queueAttackCards.Enqueue(Controller.deck.dictDeck[attackCards[j]]);
                }
            }
        }
        #endregion
    }
}
