/*
 * Sets up an online game. OnEnter switches the Controller to multiplayer and replaces the socket
 * request queue, the request collection and the four step command queues. It then sends the table
 * UI settings and asks for the game canvas. As in single-player setup, canvas activation starts
 * the loading message and card generation. Start runs once both end_message_hide_delay and
 * end_cards_generate have arrived, and it builds hands, players, table, chat and special-ability
 * controllers before passing control to startmultiplayer.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ru.evrevex.durak
{
    public class InitMultiplayer : DurakUnityLogicAdvanced
    {
        /// <summary>
        /// This is the same gate as in single-player setup: each of the two End events sets its
        /// flag and calls Start only when the other is set. Each OnEnter clears both.
        /// </summary>
        private bool mesHide = false;
        private bool cardsGen = false;
        public InitMultiplayer()
        {

        }

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init Multiplayer!");
            mesHide = false;
            cardsGen = false;

            Controller.MainGameMode = MainGameController.GameMode.Multiplayer;

            // Every online game lets all players throw in, whatever was chosen for single play.
            Controller.AllPlayersThrowIn = true;
            Controller.friendsController = null;

            PlayerPrefs.SetInt("gameleave_enable", 0);
            PlayerPrefs.Save();

            Debug.Log("MULTIPLAYER TYPE = " + Controller.SingleGameType + " COUNT PLAYERS = " + Controller.CountPlayers + " COUNT CARDS = " 
                + Controller.SingleCardCount + " ALL THROW-IN? " + Controller.AllPlayersThrowIn + " BET = " + Controller.GameBetCount);

            MainSettings.GA.LogScreen("MULTIPLAYER" + Controller.SingleGameType + " " + Controller.CountPlayers + " players");

            // The queues are new for every game, so no request or command from an earlier match
            // reaches this one. GameOverMultiplayer later queues its room exit on
            // socketRequestQueue.
            Controller.socketRequestQueue = new Queue<IRequestCmd>();
            Controller.requestCmdCollection = new RequestCmdCollection();
            Controller.beginStepCommands = new QueueCommands(Controller);
            Controller.attackStepCommands = new QueueCommands(Controller);
            Controller.defenseStepCommands = new QueueCommands(Controller);
            Controller.resultsStepCommands = new QueueCommands(Controller);

            ParentAdvanced.DoGlobalEvent(this, "on_sound_enable_changed", "lobby_options", Controller.SoundEnable);
            ParentAdvanced.DoGlobalEvent(this, "on_action_button_place_changed", "lobby_options", Controller.ActionButtonPlace);

            // Player-info click handling is turned on only in games with friends.
            if (!Controller.GAME_WITH_FRIENDS)
            {
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_a", false);
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info", false);
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_b", false);
            }
            else
            {
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_a", true);
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info", true);
                ParentAdvanced.DoGlobalEvent(this, "_end_click_to_show_players_info_b", true);
            }

            ParentAdvanced.DoGlobalEvent(this, "on_init_chat_msg", Controller.chatMessagesController);
            ParentAdvanced.DoGlobalEvent(this, "on_set_game_info", Controller.SingleGameType, Controller.CountPlayers, Controller.SingleCardCount, Controller.AllPlayersThrowIn, Controller.GameBetCount);
            ParentAdvanced.DoGlobalEvent(this, "on_set_bg_texture", Controller.ChooseBg);

            ParentAdvanced.DoGlobalEvent(this, "on_load_interstitial");

            ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "single_game");
        }

        public override void End(params object[] args)
        {
            Debug.Log("__> " + (string)args[0]);

            if ((string)args[0] == "end_canvas_activated")
            {
                // Unlike single-player setup, the tips and loading message are shown only once the
                // canvas is active.
                ParentAdvanced.DoGlobalEvent(this, "on_set_loading_tips");
                ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "game_loading", TextManager.GetString(" LOADING..."));
                
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "ActionButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "GamePauseButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", "GameLeaveButton");
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", "WhiteFlagButton");

                ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "GameChatButton");
                ParentAdvanced.DoGlobalEvent(this, "on_hide_chat_scroll_view");
                ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", false);

                CardsGenerate();
            }

            if ((string)args[0] == "end_message_hide_delay")
            {
                Debug.Log(" ####  end_message_hide_delay");
                mesHide = true;
                if (cardsGen)
                {
                    Start();
                }
            }

            if ((string)args[0] == "end_cards_generate")
            {
                Debug.Log(" ####  end_cards_generate");
                cardsGen = true;
                if (mesHide)
                {
                    Start();
                }
            }

            // A disconnect during setup only sets startTryReconnect and stays in this logic.
            if ((string)args[0] == "end_server_disconnect")
            {
                Controller.startTryReconnect = true;
            }
        }

        private void CardsGenerate()
        {
            Controller.deck = new Deck();

            ParentAdvanced.DoGlobalEvent(this, "on_deck_init", Controller.deck);
            // The card count is sent with an "_online" suffix, where single-player setup sends the
            // plain count.
            ParentAdvanced.DoGlobalEvent(this, "on_cards_generate", Controller.deck, Controller.SingleCardCount.ToString() + "_online");
        }

        private void Start()
        {
            Debug.LogError("START INIT!");

            // Unlike single-player Start, this one calls neither CreateDict nor Shuffle on the
            // deck.
            Controller.drop = new Deck();

            ParentAdvanced.DoGlobalEvent(this, "on_drop_init", Controller.drop);
			
            Controller.hands = new List<Deck>();
            for (int i = 0; i < Controller.CountPlayers; i++)
            {
                Controller.hands.Add(new Deck());
            }

            Controller.players = new List<IPlayer>();
            switch (Controller.CountPlayers)
            {
                case 2:
                    // Seat 0 takes UserName as it is, without the "YOU" fallback. Other seats get
                    // ProAIPlayer with fixed names, and only counts 2, 3 and 4 add players.
                    Controller.players.Add(new HumanPlayer(Controller.UserName, 0, Controller.hands[0]));
                    Controller.players.Add(new ProAIPlayer("Player1", 1, Controller.hands[1]));
                    break;
                case 3:
                    Controller.players.Add(new HumanPlayer(Controller.UserName, 0, Controller.hands[0]));
                    Controller.players.Add(new ProAIPlayer("Player1", 1, Controller.hands[1]));
                    Controller.players.Add(new ProAIPlayer("Player2", 2, Controller.hands[2]));
                    break;
                case 4:
                    Controller.players.Add(new HumanPlayer(Controller.UserName, 0, Controller.hands[0]));
                    Controller.players.Add(new ProAIPlayer("Player1", 1, Controller.hands[1]));
                    Controller.players.Add(new ProAIPlayer("Player2", 2, Controller.hands[2]));
                    Controller.players.Add(new ProAIPlayer("Player3", 3, Controller.hands[3]));
                    break;
            }

            Controller.advancedChatController = new AdvancedChatController(Controller);
            ParentAdvanced.DoGlobalEvent(this, "on_init_advancedchat", Controller.advancedChatController);
            

            ParentAdvanced.DoGlobalEvent(this, "on_hand_init", Controller.hands);
            // Only seat 0's info is set here.
            ParentAdvanced.DoGlobalEvent(this, "on_hand_set_player_info", 0, Controller.players[0].Name, "default");

            Controller.tableCards = new Table();
            ParentAdvanced.DoGlobalEvent(this, "on_table_init", Controller.tableCards, Controller);
            Controller.queueAttackCards = new Queue<Card>();

            Controller.playersDone = new List<int[]>();

            Controller.playersWhoDisconnected = new List<IPlayer>();

            // The special-abilities controller is sized by CountPlayers.
            Controller.specAbilitiesController = new SpecialAbilitiesController(Controller, Controller.CountPlayers);
            ParentAdvanced.DoGlobalEvent(this, "on_sa_view_init", Controller.specAbilitiesController);

            Controller.SetActiveLogic("startmultiplayer");
        }
    }
}
