/*
 * Sets up a single-player game against AI players in three stages. OnEnter restores or saves the
 * game settings in PlayerPrefs and asks the view for the game canvas with a loading message. When
 * the canvas reports it is active, End configures the table UI and requests card generation. Start
 * runs once both the loading message has hidden and the cards have been generated, whichever
 * arrives first. It builds the deck, hands, players, table and per-player suit counters on the
 * Controller, then passes control to the sync logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ru.evrevex.durak
{
    public class Init : DurakUnityLogicAdvanced
    {
        /// <summary>
        /// These two flags gate Start. Each End event sets its own flag and calls Start only if the
        /// other is already set, so Start runs once after both. OnEnter clears them so that a
        /// re-entry waits again.
        /// </summary>
        private bool mesHide = false;
        private bool cardsGen = false;
        public Init()
        {

        }

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init!");
            Controller.MainGameMode = MainGameController.GameMode.Single;

            mesHide = false;
            cardsGen = false;

            // Settings are restored only when the saved state names a game in progress. Otherwise
            // the current Controller settings are written out, so a later resume reads them.
            string _state = PlayerPrefs.GetString("state", string.Empty);
            string _settings = PlayerPrefs.GetString("single_game_settings", string.Empty);

            if (_state == "attack" || _state == "defense" || _state == "draw" || _state == "switchplayer" || _state == "gameover" || _state == "defense_transfer")
            {
                if (_settings.Length > 0)
                {
                    Debug.Log(_settings);

                    // The saved string has the form "Type_players_cards_allThrowIn". For example,
                    // "Transferable_3_24_True" gives Transferable, 3 players, 24 cards and
                    // all-throw-in on. A type matching neither case keeps the current
                    // SingleGameType. A string with fewer parts or a non-numeric part makes the
                    // indexing or Parse throw.
                    switch (_settings.Split('_')[0])
                    {
                        case "ThrowIn":
                            Controller.SingleGameType = MainGameController.GameType.ThrowIn;
                            break;
                        case "Transferable":
                            Controller.SingleGameType = MainGameController.GameType.Transferable;
                            break;
                    }
                    Controller.CountPlayers = int.Parse(_settings.Split('_')[1]);
                    Controller.SingleCardCount = int.Parse(_settings.Split('_')[2]);
                    Controller.AllPlayersThrowIn = bool.Parse(_settings.Split('_')[3]);
                }
                else
                {
                    // A game-in-progress state without saved settings falls back to saving the
                    // current ones, in the same format the restore branch reads.
                    PlayerPrefs.SetString("single_game_settings", Controller.SingleGameType + "_" + Controller.CountPlayers
                        + "_" + Controller.SingleCardCount + "_" + Controller.AllPlayersThrowIn);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString("single_game_settings", Controller.SingleGameType + "_" + Controller.CountPlayers
                    + "_" + Controller.SingleCardCount + "_" + Controller.AllPlayersThrowIn);
                PlayerPrefs.Save();
            }

            Debug.Log("SINGLE TYPE = " + Controller.SingleGameType + " COUNT PLAYERS = " + Controller.CountPlayers + " COUNT CARDS = " + Controller.SingleCardCount
                + " ALL THROW-IN? " + Controller.AllPlayersThrowIn);

            MainSettings.GA.LogScreen("SINGLE " + Controller.SingleGameType + " " + Controller.CountPlayers + " players " + Controller.SingleCardCount + " cards");

            ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "single_game");
            ParentAdvanced.DoGlobalEvent(this, "on_set_loading_tips");
            // on_show_message_and_hide is what later produces end_message_hide_delay, one of the
            // two events Start waits for.
            ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "game_loading", TextManager.GetString(" LOADING..."));
            ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_game");
        }

        public override void End(params object[] args)
        {
            // This arrives once the single_game canvas requested in OnEnter is active. Only then
            // are the UI events sent and card generation started.
            if ((string)args[0] == "end_canvas_activated")
            {
                ParentAdvanced.DoGlobalEvent(this, "on_sound_enable_changed", "lobby_options", Controller.SoundEnable);
                ParentAdvanced.DoGlobalEvent(this, "on_action_button_place_changed", "lobby_options", Controller.ActionButtonPlace);
                ParentAdvanced.DoGlobalEvent(this, "on_set_players_stat_info", string.Empty);
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_a", true);
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_b", true);

                ParentAdvanced.DoGlobalEvent(this, "on_init_chat_msg", Controller.chatMessagesController);
                ParentAdvanced.DoGlobalEvent(this, "on_set_game_info", Controller.SingleGameType, Controller.CountPlayers, Controller.SingleCardCount, Controller.AllPlayersThrowIn, -1);
                ParentAdvanced.DoGlobalEvent(this, "on_set_bg_texture", Controller.ChooseBg);
                ParentAdvanced.DoGlobalEvent(this, "on_load_interstitial");

                // During setup the pause flag is stored as 0, and the pause and chat buttons are
                // shown but disabled.
                PlayerPrefs.SetInt("gamepause_enable", 0);

                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "GamePauseButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "GamePauseButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "GameChatButton");

                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "GameLeaveButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "WhiteFlagButton");

                ParentAdvanced.DoGlobalEvent(this, "on_hide_chat_scroll_view");
                ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", false);

                // Generation finishes with end_cards_generate, the second event Start waits for.
                CardsGenerate();
            }

            if((string)args[0] == "end_message_hide_delay")
            {
                Debug.Log(" ####  end_message_hide_delay");
                mesHide = true;
                if (cardsGen)
                {
                    Start();
                }
            }

            if (((string)args[0] == "end_cards_generate"))
            {
                Debug.Log(" ####  end_cards_generate");
                cardsGen = true;
                if (mesHide)
                {
                    Start();
                }
            }

        }
        private void CardsGenerate()
        {
            // Each game gets a new deck. The on_cards_generate handler receives it with the card
            // count as a plain string.
            Controller.deck = new Deck();

            ParentAdvanced.DoGlobalEvent(this, "on_deck_init", Controller.deck);
            ParentAdvanced.DoGlobalEvent(this, "on_cards_generate", Controller.deck, Controller.SingleCardCount.ToString());
        }

        private void Start()
        {
            Debug.LogError("START INIT!");

            // With 2 or 3 players everyone may throw in, so the saved choice only takes effect
            // with 4.
            if (Controller.CountPlayers != 4)
            {
                Controller.AllPlayersThrowIn = true;
            }

            Controller.drop = new Deck();

            ParentAdvanced.DoGlobalEvent(this, "on_drop_init", Controller.drop);

            // CreateDict and Shuffle run here, not in CardsGenerate, because Start is reached only
            // after end_cards_generate.
            Controller.deck.CreateDict();
            Controller.deck.Shuffle();

            Debug.LogError(Controller.CountPlayers);
            Controller.hands = new List<Deck>();
            for (int i = 0; i < Controller.CountPlayers; i++)
            {
                Controller.hands.Add(new Deck());
            }

            // Falls back to "YOU" when UserName is empty.
            var _humanName = "YOU";
            if (Controller.UserName.Length > 0)
            {
                _humanName = Controller.UserName;
            }

            Controller.players = new List<IPlayer>();
            // Hand i goes to the player constructed with index i. The human always sits at seat 0
            // and every other seat gets a ProAIPlayer. Only counts 2, 3 and 4 add players.
            switch (Controller.CountPlayers)
            {
                case 2:
                    Controller.players.Add(new HumanPlayer(_humanName, 0, Controller.hands[0]));
                    Controller.players.Add(new ProAIPlayer("Player1", 1, Controller.hands[1]));
                    break;
                case 3:
                    Controller.players.Add(new HumanPlayer(_humanName, 0, Controller.hands[0]));
                    Controller.players.Add(new ProAIPlayer("Player1", 1, Controller.hands[1]));
                    Controller.players.Add(new ProAIPlayer("Player2", 2, Controller.hands[2]));
                    break;
                case 4:
                    Controller.players.Add(new HumanPlayer(_humanName, 0, Controller.hands[0]));
                    Controller.players.Add(new ProAIPlayer("Player1", 1, Controller.hands[1]));
                    Controller.players.Add(new ProAIPlayer("Player2", 2, Controller.hands[2]));
                    Controller.players.Add(new ProAIPlayer("Player3", 3, Controller.hands[3]));
                    break;
            }

            ParentAdvanced.DoGlobalEvent(this, "on_hand_init", Controller.hands);
            for (int i = 0; i < Controller.CountPlayers; i++)
            {
                // Every seat gets its name upper-cased and the "default_ai" style, the human's
                // included.
                ParentAdvanced.DoGlobalEvent(this, "on_hand_set_player_info", i, Controller.players[i].Name.ToUpper(), "default_ai");
            }

            Controller.tableCards = new Table();
            ParentAdvanced.DoGlobalEvent(this, "on_table_init", Controller.tableCards, Controller);
            Controller.queueAttackCards = new Queue<Card>();

            // Each player gets one counter per suit, all starting at 0, indexed like players. Only
            // the four named suits get entries.
            Controller.problemSuits = new List<Dictionary<Card.CardSuits, int>>();
            for (int i = 0; i < Controller.CountPlayers; i++)
            {
                Controller.problemSuits.Add(new Dictionary<Card.CardSuits, int>());
                Controller.problemSuits[i].Add(Card.CardSuits.clubs, 0);
                Controller.problemSuits[i].Add(Card.CardSuits.diamonds, 0);
                Controller.problemSuits[i].Add(Card.CardSuits.hearts, 0);
                Controller.problemSuits[i].Add(Card.CardSuits.spades, 0);
            }
            Controller.playersDone = new List<int[]>();

            // Everything above must exist before sync takes over.
            Controller.SetActiveLogic("sync");
        }
    }
}
