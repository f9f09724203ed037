/*
 * Acts as the game's main controller: it registers named logic blocks, forwards Do calls and
 * per-frame updates to whichever block is active, and holds the shared state those blocks read and
 * write, such as decks, hands, players, trump and turn indices. Init must run before updates,
 * because it builds the request and response queues and only then activates the lobby block. Most
 * settings, profile data, statistics and single-game progress are kept in PlayerPrefs, and each
 * setter saves at once. Several turn-related fields are saved only while MainGameMode is Single.
 * Some setters also raise global events so listeners can react to balance, tickets, option and
 * appearance changes.
 */
namespace ru.evrevex.durak
{
    using System;
    using System.Collections.Generic;    
    using ru.evrevex.logic;
    using UnityEngine;
    
    public class MainGameController : LogicControllerAdvancedBase
    {
        /// <summary>
        /// Stored in PlayerPrefs by its integer value through SingleGameType, so ThrowIn is 0 and
        /// is what reads back when nothing is saved; reordering the members would change what saved
        /// values mean.
        /// </summary>
        public enum GameType
        {
            ThrowIn,
            Transferable
        }
        /// <summary>
        /// Persisted by integer value through MainGameMode; Lobby is 0 and is returned when no mode
        /// has been saved, so member order must stay stable for stored values to keep their
        /// meaning.
        /// </summary>
        public enum GameMode
        {
            Lobby,
            Single,
            MultiplayerLobby,
            Multiplayer,
            RoomConnect,
            Mail,
            Friends
        }

        public delegate void DChanged(params object[] args);

        /// <summary>
        /// Assigned from the constructor argument; outside code can read it but only this class or
        /// subclasses can replace it.
        /// </summary>
        public GameMainLogic Initializer { get; protected set; }
        public string nameGame = string.Empty;

        //----------------------------------------------------------------------------
        // главная колода карт   
        public Deck drop = null;
        public Deck deck = null;
        public Table tableCards = null;
        
        public List<Deck> hands = null;
        public SpecialAbilitiesController specAbilitiesController = null;
        public PlayerHandButtonsController playerHandButtonsController = null;
        public GameFriendsListController friendsController = null;

        public AdvancedChatController advancedChatController = null;
        
        /// <summary>
        /// Backing field for MaxCountCard; starts at 6 in memory and is never read back from
        /// PlayerPrefs by this class.
        /// </summary>
        private int maxCountCard = 6;

        /// <summary>
        /// Getter and setter share the private trumpCard field; every assignment, including null,
        /// is written to the Unity log together with the new value.
        /// </summary>
        public Card mainTrumpCard
        {
            get { return trumpCard; }
            set
            {
                trumpCard = value;
                Debug.LogError(" ### TRUMP CARD CHANGED " + value);
            }
        }

        private Card trumpCard = null;

        /// <summary>
        /// Kept apart from mainTrumpCard: setting one does not touch the other, so the two agree
        /// only if callers set both.
        /// </summary>
        public Card.CardSuits TrumpCardSuit
        {
            get { return trumpCardSuit; }
            set
            {
                trumpCardSuit = value;
                Debug.LogError(" *** TRUMP CARD SUIT CHANGED " + value);
            }
        }

        private Card.CardSuits trumpCardSuit;

        //----------------------------------------------------------------------------
        // список всех участников игрового процесса
        public List<IPlayer> players = null;
        public List<int[]> playersDone = null;

        public Queue<Card> queueAttackCards = null;
        public List<Dictionary<Card.CardSuits, int>> problemSuits = null;
        //НОВОЕ ПЕРЕМЕННЫЕ
        public List<IPlayer> playersWhoDisconnected = null;

        //----------------------------------------------------------------------------
        // игрок который владеет очередью заходить
        public IPlayer currentPlayer = null;
        /// <summary>
        /// Write-only wrapper over the public currentPlayer field; reads go to the field directly.
        /// In Single mode it saves value.PlayerIndex under step_player_index, so value must not be
        /// null then. Writing currentPlayer directly skips this save.
        /// </summary>
        public IPlayer CurrentPlayer
        {
            set
            {
                currentPlayer = value;
                if (MainGameMode == GameMode.Single)
                {
                    PlayerPrefs.SetInt("step_player_index", value.PlayerIndex);
                    PlayerPrefs.Save();
                }
            }   
        }
        
        /// <summary>
        /// Backing field for CurrentPlayerIndex; it is separate from the currentPlayer reference,
        /// whose index is saved under a different key.
        /// </summary>
        private int currentPlayerIndex;


        //----------------------------------------
        public int CountDecks
        {
            // Fixed at 6 whatever the shop holds, unlike CountBoughtDecks, which depends on
            // purchases.
            get
            {
                return 6;
            }
        }        

        public int CountBoughtDecks
        {
            get
            {
                // Counts shop items that are board purchases and are marked purchased. Example:
                // two purchased boards and one unpurchased board give 2. A null shop or no
                // purchased boards gives 0, which the return reports as 1, so callers always get
                // at least one.
                int count = 0;
                if (shop != null)
                {
                    foreach (ItemModel item in shop)
                    {
                        if (item.PurchaseType == ItemModel.PurchaseTypes.board && item.Purchased)
                            count++;
                    }
                }

                return count == 0 ? 1 : count;
            }
        }
        
        //----------------------------------------
        public IPlayer reflectPlayer = null;
        /// <summary>
        /// Backing field for ReflectPlayerIndex; nothing here keeps it in step with the
        /// reflectPlayer reference.
        /// </summary>
        private int reflectPlayerIndex;

        // игрок переводящий
        public IPlayer transferFirstPlayer = null;

        /// <summary>
        /// Read from PlayerPrefs on every access instead of being cached, so the Single-mode checks
        /// in the setters below see the latest saved mode. Set the mode before those fields if
        /// their values should be persisted.
        /// </summary>
        public GameMode MainGameMode
        {
            get { return (GameMode)PlayerPrefs.GetInt("maingamemode", 0); }
            set { PlayerPrefs.SetInt("maingamemode", (int)value); PlayerPrefs.Save();}
        }
        
        /// <summary>
        /// Host, Port and Version pass straight through to MainSettings values; nothing is stored
        /// on this controller.
        /// </summary>
        public string Host 
        { 
            get { return MainSettings.HOST; } 
        }

        public int Port
        {
            get { return MainSettings.PVP_PORT; }
        }

        /// <summary>
        /// Returns the UUID exposed by AFJsonRpc on each call without keeping a copy.
        /// </summary>
        public string DeviceId
        {
            get
            {
                 return AFJsonRpc.UUID; 
            }
        }

        public int Version
        {
            get
            {
                return MainSettings.BundleVersion;
            }
        }

        /// <summary>
        /// Like most settings below, the getter reads PlayerPrefs with a fallback used when the key
        /// is absent, and the setter calls PlayerPrefs.Save right after writing so the value goes
        /// to disk immediately.
        /// </summary>
        public string AvatarUrl
        {
            get { return PlayerPrefs.GetString("avatarurl", string.Empty); }
            set
            {
                PlayerPrefs.SetString("avatarurl", value);
                PlayerPrefs.Save();
            }
        }

        public string DeviceModel
        {
            get
            {
                return SystemInfo.deviceModel;
            }
        }

        /// <summary>
        /// Negative values are ignored: setting -10 leaves the stored score as it was, while 0 and
        /// above are saved.
        /// </summary>
        public int OnlineScore
        {
            get { return PlayerPrefs.GetInt("pvpscore", 0); }
            set {

                if(value >= 0)
                {
                    PlayerPrefs.SetInt("pvpscore", value);
                    PlayerPrefs.Save();
                }
                    
        } }

        public int lastResponseId = -1;

        public string RoomUuid
        {
            get { return PlayerPrefs.GetString("roomuuid", string.Empty); }
            set { 
                PlayerPrefs.SetString("roomuuid", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Photon host address and host name are plain stored strings that read as empty until
        /// something sets them.
        /// </summary>
        public string PhotonGameHostAddress
        {
            get { return PlayerPrefs.GetString("photon_game_host_address", string.Empty); }
            set
            {
                PlayerPrefs.SetString("photon_game_host_address", value);
                PlayerPrefs.Save();
            }
        }

        public string PhotonGameHostName
        {
            get { return PlayerPrefs.GetString("photon_game_host_name", string.Empty); }
            set
            {
                PlayerPrefs.SetString("photon_game_host_name", value);
                PlayerPrefs.Save();
            }
        }

        public string UserID
        {
            get { return PlayerPrefs.GetString("player_id", string.Empty); }
            set 
            {
                PlayerPrefs.SetString("player_id", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Stored as the integer value of AuthType, so an unset key reads back as the member whose
        /// value is 0.
        /// </summary>
        public AuthType AuthType
        {
            get { return (AuthType)PlayerPrefs.GetInt("authtype", 0); }
            set
            {
                PlayerPrefs.SetInt("authtype", (int)value);
                PlayerPrefs.Save();
            }
        }

        public string UserName
        {
            get { return PlayerPrefs.GetString("player_name", string.Empty); }
            set 
            {
                PlayerPrefs.SetString("player_name", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Saves first and then raises on_balance_changed with the new value, so handlers that read
        /// Balance during the event see the updated amount.
        /// </summary>
        public int Balance
        {
            get { return PlayerPrefs.GetInt("gamebalance", 0); }
            set 
            { 
                PlayerPrefs.SetInt("gamebalance", value);
                PlayerPrefs.Save();
                DoGlobalEvent(this, "on_balance_changed", value);
            }
        }

        /// <summary>
        /// Same save-then-notify order as Balance, raising on_tickets_changed with the new count.
        /// </summary>
        public int Tickets
        {
            get { return PlayerPrefs.GetInt("tickets", 0); }
            set 
            { 
                PlayerPrefs.SetInt("tickets", value);
                PlayerPrefs.Save();
                DoGlobalEvent(this, "on_tickets_changed", value);
            }
        }

        public int DailyBonusDay
        {
            get { return PlayerPrefs.GetInt("dailybonusday", 0); }
            set {
                PlayerPrefs.SetInt("dailybonusday", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Holds the integer value of GameType; with nothing saved it reads 0, which is ThrowIn.
        /// </summary>
        public GameType SingleGameType
        {
            get { return (GameType)PlayerPrefs.GetInt("gametype", 0); }
            set
            {
                PlayerPrefs.SetInt("gametype", (int)value);
                PlayerPrefs.Save();
            }  
        }

        public int GameBetCount
        {
            get { return PlayerPrefs.GetInt("betcount", 0); }
            set { 
                PlayerPrefs.SetInt("betcount", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Falls back to 36 when no card count has been saved.
        /// </summary>
        public int SingleCardCount
        { 
            get { return PlayerPrefs.GetInt("cardcount", 36); }
            set 
            { 
                PlayerPrefs.SetInt("cardcount", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The getter returns only the in-memory field; the copy under current_player_index is
        /// written in Single mode but never read back here.
        /// </summary>
        public int CurrentPlayerIndex
        {
            get { return currentPlayerIndex; }

            set 
            { 
                currentPlayerIndex = value;
                if (MainGameMode == GameMode.Single)
                {
                    PlayerPrefs.SetInt("current_player_index", value);
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Unlike the turn indices, this is saved in every mode, yet the getter still returns the
        /// in-memory field, so a new controller reports 0 until something assigns it.
        /// </summary>
        public int HumanPlayerIndex
        {
            get { return humanPlayerIndex; }
            set
            {
                humanPlayerIndex = value;
                PlayerPrefs.SetInt("human_player_index", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Reads and writes PlayerPrefs directly in every mode and returns -1 when nothing has been
        /// stored.
        /// </summary>
        public int HumanMultiplayerIndex
        {
            get { return PlayerPrefs.GetInt("human_multiplayer_index", -1); }
            set
            {
                PlayerPrefs.SetInt("human_multiplayer_index", value);
                PlayerPrefs.Save();
            }
        }

        private int humanPlayerIndex;

        /// <summary>
        /// Follows the same Single-only persistence rule as CurrentPlayerIndex, under
        /// stop_player_index.
        /// </summary>
        public int StopPlayerIndex
        {
            get { return stopPlayerIndex; }
            set 
            { 
                stopPlayerIndex = value;
                if (MainGameMode == GameMode.Single)
                {
                    PlayerPrefs.SetInt("stop_player_index", value);
                    PlayerPrefs.Save();
                }
            }
        }

        private int stopPlayerIndex;

        //----------------------------------------		
        // игрок который отбивается                  
        public int ReflectPlayerIndex
        {
            // Saved under reflect_player_index only in Single mode; reads always come from the
            // in-memory field.
            get { return reflectPlayerIndex; }
            set 
            { 
                reflectPlayerIndex = value;
                if (MainGameMode == GameMode.Single)
                {
                    PlayerPrefs.SetInt("reflect_player_index", value);
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// In-memory limit starting at 6; persisted under max_count_card only in Single mode.
        /// </summary>
        public int MaxCountCard
        {
            get { return maxCountCard; }
            set
            {
                maxCountCard = value;
                if (MainGameMode == GameMode.Single)
                {
                    PlayerPrefs.SetInt("max_count_card", value);
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Counter kept in memory and mirrored to game_step_number only while the mode is Single.
        /// </summary>
        public int GameStepNumber
        {
            get { return gameStepNumber; }
            set { gameStepNumber = value;
                if(MainGameMode == GameMode.Single)
                {
                    PlayerPrefs.SetInt("game_step_number", value);
                    PlayerPrefs.Save();
                }
            }
        }
        
        private int gameStepNumber;

        /// <summary>
        /// Booleans are stored in PlayerPrefs as 1 for true and 0 for false; this one is written
        /// only in Single mode, and the getter reads the field.
        /// </summary>
        public bool ReflectPlayerTake
        {
            get { return reflectPlayerTake; }
            set {
                reflectPlayerTake = value;
                if (MainGameMode == GameMode.Single)
                {
                    if(value)
                    {
                        PlayerPrefs.SetInt("reflect_player_take", 1);
                    } else
                    {
                        PlayerPrefs.SetInt("reflect_player_take", 0);
                    }
                    PlayerPrefs.Save();
                }
            }
        }
	
	    private bool reflectPlayerTake;

        //------------------------------------------
        // это первая раздача или нет 
        private bool isFirstDraw = true;
        /// <summary>
        /// Starts true for each new controller and, like IsFirstDrop, is persisted only in Single
        /// mode.
        /// </summary>
        public bool IsFirstDraw
        {
            get { return isFirstDraw; }
            set 
            { 
                isFirstDraw = value;
                if (MainGameMode == GameMode.Single)
                {
                    if(value)
                    {
                        PlayerPrefs.SetInt("is_first_draw", 1);
                    } else
                    {
                        PlayerPrefs.SetInt("is_first_draw", 0);
                    }
                    PlayerPrefs.Save();
                }
            }
        }

        //------------------------------------------
        // это первый сброс или нет
        private bool isFirstDrop = true;
        public bool IsFirstDrop
        {
            get { return isFirstDrop; }
            set
            {
                isFirstDrop = value;
                if (MainGameMode == GameMode.Single)
                {
                    if(value)
                    {
                        PlayerPrefs.SetInt("is_first_drop", 1);
                    } else
                    {
                        PlayerPrefs.SetInt("is_first_drop", 0);
                    }
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// Reads as true when the key is absent, because the fallback is 1 and the check is
        /// equality with 1; any stored value other than 1 reads as false.
        /// </summary>
        public bool AllPlayersThrowIn
        {
            get
            {
                return PlayerPrefs.GetInt("all_players_throwin", 1) == 1;
            }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("all_players_throwin", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("all_players_throwin", 0);
                }
                PlayerPrefs.Save();
            }
        }

        //--------------------------------------------------
        // игрок в долгах(проигрывает)
        public int DurakPlayerIndex
        {
            // Stored in every mode and read straight from PlayerPrefs, returning -1 when unset;
            // DurakMultiplayerIndex and WinnerMultiplayerIndex below behave the same way.
            get { return PlayerPrefs.GetInt("durak_player_index", -1); }
            set
            {
                PlayerPrefs.SetInt("durak_player_index", value);
                PlayerPrefs.Save();
            }
        }

        public int DurakMultiplayerIndex
        {
            get { return PlayerPrefs.GetInt("durak_multiplayer_index", -1); }
            set
            {
                PlayerPrefs.SetInt("durak_multiplayer_index", value);
                PlayerPrefs.Save();
            }
        }

        public int WinnerMultiplayerIndex
        {
            get { return PlayerPrefs.GetInt("winner_multiplayer_index", -1); }
            set
            {
                PlayerPrefs.SetInt("winner_multiplayer_index", value);
                PlayerPrefs.Save();
            }
        }	

        /// <summary>
        /// Falls back to 2 when nothing is stored.
        /// </summary>
        public int CountPlayers
        {
            get { return PlayerPrefs.GetInt("count_players", 2); }
            set
            {
                PlayerPrefs.SetInt("count_players", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Read-only here; with no auto_pass key it reports true, and any stored value other than 1
        /// reads as false.
        /// </summary>
        public bool AutoStep
        {
            get { return PlayerPrefs.GetInt("auto_pass", 1) == 1; }
        }

        /// <summary>
        /// Saves, then raises on_sound_enable_changed with the lobby_options tag and the new value;
        /// ActionButtonPlace, DrawResult, FromOrUnder and SaveFilters below follow the same pattern
        /// with their own keys and event names.
        /// </summary>
        public bool SoundEnable
        {
            get
            {
                return PlayerPrefs.GetInt("sound_check", 1) == 1;
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("sound_check", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("sound_check", 0);
                }
                PlayerPrefs.Save();

                DoGlobalEvent(this, "on_sound_enable_changed", "lobby_options", value);
            }
        }

        public bool ActionButtonPlace
        {
            get
            {
                return PlayerPrefs.GetInt("action_button_place", 1) == 1;
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("action_button_place", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("action_button_place", 0);
                }
                PlayerPrefs.Save();

                DoGlobalEvent(this, "on_action_button_place_changed", "lobby_options", value);
            }
        }

        public bool DrawResult
        {
            get
            {
                return PlayerPrefs.GetInt("draw_result", 1) == 1;
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("draw_result", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("draw_result", 0);
                }
                PlayerPrefs.Save();

                DoGlobalEvent(this, "on_draw_changed", "lobby_options", value);
            }
        }

        /// <summary>
        /// Its event is on_turn_changed, a name that does not match the property's.
        /// </summary>
        public bool FromOrUnder
        {
            get
            {
                return PlayerPrefs.GetInt("from_or_under", 1) == 1;
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("from_or_under", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("from_or_under", 0);
                }
                PlayerPrefs.Save();

                DoGlobalEvent(this, "on_turn_changed", "lobby_options", value);
            }
        }
        
        public bool SaveFilters
        {
            get
            {
                return PlayerPrefs.GetInt("save_filters", 1) == 1;
            }

            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("save_filters", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("save_filters", 0);
                }
                PlayerPrefs.Save();

                DoGlobalEvent(this, "on_save_filters_changed", "lobby_options", value);
            }
        }

        /// <summary>
        /// Returns the given default name when no choice is saved; a change is saved and then
        /// announced through on_game_board_changed. ChooseBg does the same with its own key and
        /// event.
        /// </summary>
        public string ChooseBoard
        {
            get { return PlayerPrefs.GetString("choose_game_deck", "ATLASNAYA DECK"); }
            set
            {
                PlayerPrefs.SetString("choose_game_deck", value);
                PlayerPrefs.Save();
                DoGlobalEvent(this, "on_game_board_changed", value);
            }
        }

        public string ChooseBg
        {
            get { return PlayerPrefs.GetString("choose_game_bg", "SPACE GRAY"); }
            set
            {
                PlayerPrefs.SetString("choose_game_bg", value);
                PlayerPrefs.Save();
                DoGlobalEvent(this, "on_game_bg_changed", value);
            }
        }

        public string MultiplayerFilter
        {
            // Fallback filter string returned when none has been saved; changing it raises no
            // event.
            get { return PlayerPrefs.GetString("multiplayerfilter", "bets:25,50,100,250,500,1000,2500,5000,10000_players:2,3,4_cards:36,52,54_game:1,1_mode:1,1"); }
            set
            {
                PlayerPrefs.SetString("multiplayerfilter", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The statistics counters are plain stored integers; WinPercent is saved as given and is
        /// not computed from WinCount and LoseCount here.
        /// </summary>
        public int GameCount
        {
            get { return PlayerPrefs.GetInt("stat_game_count", 0); }
            set
            {
                PlayerPrefs.SetInt("stat_game_count", value);
                PlayerPrefs.Save();
            }
        }

        public int WinCount
        {
            get { return PlayerPrefs.GetInt("stat_win_count", 0); }
            set
            {
                PlayerPrefs.SetInt("stat_win_count", value);
                PlayerPrefs.Save();
            }
        }

        public int LoseCount
        {
            get { return PlayerPrefs.GetInt("stat_lose_count", 0); }
            set
            {
                PlayerPrefs.SetInt("stat_lose_count", value);
                PlayerPrefs.Save();
            }
        }

        public int WinPercent
        {
            get { return PlayerPrefs.GetInt("stat_win_percent", 0); }
            set
            {
                PlayerPrefs.SetInt("stat_win_percent", value);
                PlayerPrefs.Save();
            }
        }

        public int WinStrips
        {
            get { return PlayerPrefs.GetInt("stat_win_strips", 0); }
            set
            {
                PlayerPrefs.SetInt("stat_win_strips", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Kept only in memory, unlike the settings around it, so it is empty for each new
        /// controller; every set raises on_pincode_changed, even when the value is unchanged.
        /// </summary>
        public string Pincode
        {
            get { return pincode; }
            set
            {
                pincode = value;
                DoGlobalEvent(this, "on_pincode_changed", value);
            }
        }

        private string pincode = string.Empty;

        /// <summary>
        /// Defaults to true, and every change raises on_chat_active_changed with the new value.
        /// </summary>
        public bool ChatActive
        {
            get { return PlayerPrefs.GetInt("chat_active", 1) == 1; }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("chat_active", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("chat_active", 0);
                }
                PlayerPrefs.Save();

                DoGlobalEvent(this, "on_chat_active_changed", value);
            }
        }

        /// <summary>
        /// Defaults to false and raises no event when changed, unlike ChatActive.
        /// </summary>
        public bool IsAdvancedChatShow
        {
            get { return PlayerPrefs.GetInt("is_advancedchat_show", 0) == 1; }
            set
            {
                if(value)
                {
                    PlayerPrefs.SetInt("is_advancedchat_show", 1);
                } else
                {
                    PlayerPrefs.SetInt("is_advancedchat_show", 0);
                }
                PlayerPrefs.Save();
            }
        }

        //----------------------------------------
        // отправки запросов на сервер
        public IResponseCmd beginStepCmd;
        public IResponseCmd winInfoCmd;
        public QueueCommands beginStepCommands = null;
        public QueueCommands attackStepCommands = null;
        public QueueCommands defenseStepCommands = null;
        public QueueCommands resultsStepCommands = null;
        public RequestCmdCollection requestCmdCollection = null;
        
        //-------------------------------------------
        // shop
        public ItemCollection shop = null;

        // ReceiptCollection for working with receipts and in-app billing. So that exists only 1 copy of receipts
        public ReceiptCollection receipts;
        
        //----------------------------------------
        public ChatMsgController chatMessagesController = null;

        public bool GAME_WITH_FRIENDS = false;

        //---------------------------------------
        // пришедшие ответы от сервера
        public Queue<IRequestCmd> socketRequestQueue = null;
        /// <summary>
        /// This queue and socketNewEventQueue are created in InitQueue and stay null until Init
        /// runs.
        /// </summary>
        public Queue<IResponseCmd> socketNewPlayerConnectQueue = null;
        public Queue<IResponseCmd> socketNewEventQueue;

        public List<string> multiplayerTicketUsed = null;

        public bool startTryReconnect = false;

        /// <summary>
        /// Restores or creates the chat controller and registers each logic block under its string
        /// key; no block is made active here, which is left to Init.
        /// </summary>
        public MainGameController(GameMainLogic initializer, string nameGame)
        {
            Initializer = initializer;
            this.nameGame = nameGame;

            receipts = new ReceiptCollection();

            // The "-1" fallback marks that no chat models have been saved.
            string models = PlayerPrefs.GetString("save_message_models", "-1");

            // A fresh chat controller is built when nothing is saved or when the stored
            // bundle_version is older than the running Version, for example a stored 4 against 5;
            // otherwise the saved models string is restored. The constructor does not update
            // bundle_version itself.
            if (models == "-1" || PlayerPrefs.GetInt("bundle_version", 0) < Version)
                chatMessagesController = new ChatMsgController();
            else
                chatMessagesController = new ChatMsgController(models);

            // Init activates the block stored under lobby, so that key must stay registered.
            Add("lobby", new LobbyBlock());

            Add("dailybonus", new DailyBonusLogic());
            Add("gameconfig", new GameConfigBlock());
            Add("multiplayerconfig", new MultiplayerConfigBlock());
            Add("gamewithfriendsconfig", new MultiplayerFreindsConfigBlock());
            Add("filterconfig", new MultiplayerFilterConfigBlock());
            Add("createorcontinue", new NewGameOrContinueSingleGame());

            Add("multiplayer", new MoneyGameLogic());
            Add("roomconnect", new RoomConnectMultiplayerBlock());

            Add("profile", new ProfileBlock());
            Add("leaderboard", new AppLeaderboardInit());
            Add("accounts", new AppRegistrationInit());
            Add("rules", new RulesBlock());
            Add("share", new SocialShareBlock());
            Add("options", new OptionsBlock());
            Add("medalsreward", new MedalsRewardLogic());
            Add("mail", new MailBlock());
            Add("friends", new FriendsBlock());
            Add("publics", new JoinPublicBlock());

            Add("init", new Init());
            Add("sync", new Sync());
            Add("start", new Start());
            
            Add("draw", new DrawHandsBlock());
            
            Add("inittrump", new InitTrumpBlock());
            
            Add("initfirstplayer", new InitFirstPlayerBlock());
            
            Add("initcurrentplayer", new InitCurrentPlayerBlock());
            
            Add("attackblock", new AttackStepBlock());
            
            Add("defenseblock", new DefenseStepBlock());
            Add("defensetransferableblock", new DefenseStepTransferableBlock());
            Add("defensetransfermultiplayer", new DefenseStepTransferableMultiplayer()); 

            Add("switchplayerblock", new SwitchPlayerBlock());
            Add("switchplayerclassicblock", new SwitchPlayerClassicBlock());
            Add("switchreflectplayerblock", new SwitchReflectPlayerBlock());

            Add("gameover", new GameOverBlock());
            Add("gameovermultiplayer", new GameOverMultiplayer());
            
            Add("restartgame", new RestartGameBlock());
            Add("restartmultiplayer", new RestartMultiplayer());

            Add("exitgame", new ExitGameBlock());
            Add("exitmultiplayer", new ExitMultiplayerBlock());
            
            Add("appshopinit", new AppShopInit());
            Add("appshopready", new AppShopReady());
            Add("appshopglobalbuy", new AppShopGlobalBuy());
            Add("appshoplocalbuy", new AppShopLocalBuy());
            Add("appshopsendreceipt", new AppShopSendReceipt());
            Add("appshoptransactionrestore", new AppShopTransactionsRestore());
            Add("appshoprestorelocalbuy", new AppShopRestoreLocalBuy());
            Add("appshopmessage", new AppShopMessage());
            Add("appfastbuy", new AppShopFastBuy());

            Add("initmultiplayer", new InitMultiplayer());
            Add("startmultiplayer", new StartMultiplayer());
            Add("drawmultiplayer", new DrawMultiplayer());
            Add("inittrumpmultiplayer", new InitTrumpCardMultiplayer());
            Add("initcurrplayermultiplayer", new InitCurrentPlayerMultiplayer());
            Add("attackmultiplayer", new AttackStepMultiplayer());
            Add("defensemultiplayer", new DefenseStepMultiplayer());
            Add("switchmultiplayer", new SwitchPlayerMultiplayer());
            Add("syncmultiplayer", new SyncMultiplayer());

            Add("fillroom", new FillRoom());
            Add("invatetoroom", new InvateToRoom());
            Add("readyplayers", new ReadyPlayers());
            
            Add("syncstartmultiplayer", new SyncStartMultiplayer());

            //**** add for inivite
            Add("gameconnectinvite", new GameConnectByInvitationBlock());

        }

        /// <summary>
        /// Logs the active block's type name and forwards the arguments to it; with no active block
        /// the call does nothing.
        /// </summary>
        public override void Do(params object[] args)
        {
            if(Active != null)
            {
                Debug.Log(Active.GetType().Name);
                Active.Do(args);
            }
        }

        /// <summary>
        /// Runs once per update tick: updates the active block if there is one, moves at most one
        /// pending request into socketRequestQueue, then updates the special-abilities controller.
        /// </summary>
        public override void OnUpdate(params object[] args)
        {
            if(Active != null)
                UnityActive.OnUpdate(args);            

            // Moves one request per call, so three queued requests take three updates to transfer.
            // socketRequestQueue is created together with requestCmdCollection in InitQueue, so
            // this null check also guarantees the target queue exists.
            if (requestCmdCollection != null && requestCmdCollection.queue.Count > 0)
            {
                socketRequestQueue.Enqueue(requestCmdCollection.queue.Dequeue());
            }     

            //---------------------------------------------------
            //Для обновления состояния панелей действий в режиме
            //переброса карт
            if(specAbilitiesController != null)
            {
                specAbilitiesController.OnUpdate(args);
            }
        }

        /// <summary>
        /// Builds the queues before activating the lobby block, so OnUpdate's request transfer has
        /// a target once any block is running.
        /// </summary>
        public override void Init()
        {
            InitQueue();
            SetActiveLogic("lobby", "key");
        }

        /// <summary>
        /// Replaces every queue with a new empty one, so calling it again drops anything still
        /// pending in the old queues.
        /// </summary>
        private void InitQueue()
        {
            socketRequestQueue = new Queue<IRequestCmd>();

            requestCmdCollection = new RequestCmdCollection();
            beginStepCommands = new QueueCommands(this);
            attackStepCommands = new QueueCommands(this);
            defenseStepCommands = new QueueCommands(this);
            resultsStepCommands = new QueueCommands(this);

            socketNewPlayerConnectQueue = new Queue<IResponseCmd>();
            socketNewEventQueue = new Queue<IResponseCmd>();
        }

        public override void Refresh()
        {
            
        }
    }

    /// <summary>
    /// Plain data holder with an empty constructor and four settable properties; score is a double
    /// while rank is an int.
    /// </summary>
    public class ScoreTableItem
    {
        public ScoreTableItem()
        {
        }

        public string username { get; set; }
        public double score { get; set; }
        public int rank { get; set; }
        public string avatar { get; set; }
    }

}
