// Online money games, mail, friends and in-game chat through the Photon stand-in server. The game
// runs as the program joins it (Scene.StartMain, PhotonMultiplayerController with MultiPlayerAssigner
// on a GameObject); the other players are the game's own CustomServer.Client driven by the test, since
// a second GameMainLogic in one process would share the statics (AFJsonRpc.UUID, MainSettings) and
// the assigners would all find the first one.
using System;
using System.Collections.Generic;
using System.Linq;
using CustomServer;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using Xunit;

/// <summary>Another player: the game's Photon client with its own uuid, serviced every frame.</summary>
public sealed class OtherPlayer
{
    public static readonly List<OtherPlayer> All = new List<OtherPlayer>();
    public readonly Client Client;
    public readonly List<string> Got = new List<string>();
    public string Status = string.Empty;

    public OtherPlayer(string name, string uuid = null)
    {
        Client = new Client(uuid ?? Guid.NewGuid().ToString("N"));
        Client.OnConnectStatusChanged += a => Status = (string)a[0];
        Client.OnDataReceived += a => Got.Add((string)a[0]);
        All.Add(this);
        Client.Connect();
        OnlineTests.Run(() => Status == "Connected");
        Ask("0|device|" + name + "|1|01|0|0|0|avatar|model", "0|1");
    }

    /// <summary>Sends a command and waits for the first reply starting with the prefix.</summary>
    public string Ask(string command, string prefix)
    {
        Got.Clear();
        Client.OpCustom(command);
        return Wait(prefix);
    }

    public string Wait(string prefix)
    {
        OnlineTests.Run(() => Got.Any(g => g.StartsWith(prefix)));
        return Got.First(g => g.StartsWith(prefix));
    }

    /// <summary>2 (create) or 222 (join) drop the master connection; the room is taken on the game host.</summary>
    public void EnterRoom(string command, string host)
    {
        Status = string.Empty;
        Client.OpCustom(command);
        OnlineTests.Run(() => Status == "Disconnected");
        Got.Clear();
        Client.Connect(host, "Game");
        OnlineTests.Run(() => Status == "Connected" || Got.Any(g => g.StartsWith("4|0")));
    }

    /// <summary>Creates a room of its own (1, then 2) and returns its id.</summary>
    public string Create(int players, int bet, int cards, string withFriends = "0")
    {
        string[] created = Ask("1|01|15|" + players + "|" + bet + "|01|" + cards + "|01", "1|1").Split('|');
        EnterRoom("2|" + created[2] + "|0|" + withFriends, created[3]);
        return created[2];
    }
}

[Collection("servers")]
public class OnlineTests : IDisposable
{
    private const string Host = "game-server.example:4530";
    private readonly GameMainLogic logic;
    private readonly MainGameController game;
    private readonly List<LogicEventArgs> events = new List<LogicEventArgs>();
    private MoneyGameCollection moneyGames;
    private MailCollection mails;
    private FriendCollection friends;

    public OnlineTests(Servers servers)
    {
        logic = Scene.StartMain();
        new GameObject("JsonRpc").AddComponent<AFJsonRpc>();
        GameObject network = new GameObject("Network");
        network.AddComponent<PhotonMultiplayerController>();
        network.AddComponent<MultiPlayerAssigner>();
        Scene.Frames(1);
        game = (MainGameController)logic.Controller;
        game.UserName = "Anna";
        game.OnGlobalEvent += Record;
        Do("end_canvas_activated");
    }

    public void Dispose()
    {
        game.DoGlobalEvent(this, "on_server_disconnect");
        foreach (OtherPlayer other in OtherPlayer.All)
        {
            other.Client.Disconnect();
        }
        OtherPlayer.All.Clear();
    }

    /// <summary>Frames with the other players serviced, until the condition holds.</summary>
    public static void Run(Func<bool> condition, float deltaTime = 0.05f)
    {
        Assert.True(Scene.RunUntil(() =>
        {
            foreach (OtherPlayer other in OtherPlayer.All)
            {
                other.Client.Service();
            }
            return condition();
        }, 600, deltaTime));
    }

    // The views' side: collections get their listeners, events are kept for the asserts.
    private void Record(object sender, LogicEventArgs e)
    {
        events.Add(e);
        switch (e.EventName)
        {
            case "on_init_moneygames":
                moneyGames = (MoneyGameCollection)e.Args[0];
                moneyGames.OnAdded += a =>
                {
                    MoneyGameModel model = (MoneyGameModel)a[0];
                    model.OnActiveChange += v => { };
                    model.OnCountPlayerChange += v => { };
                    model.OnCostChange += v => { };
                    model.OnShowChange += v => { };
                    model.OnNameRoomChange += v => { };
                };
                break;
            case "on_init_mail":
                mails = (MailCollection)e.Args[0];
                mails.OnAdded += a => { };
                mails.OnRemoved += a => { };
                break;
            case "on_init_friends":
                friends = (FriendCollection)e.Args[0];
                friends.OnAdded += a =>
                {
                    ((Friend)a[0]).OnShowChange += v => { };
                    if (a[0] is GameFriend)
                    {
                        ((GameFriend)a[0]).OnStatusChanged += v => { };
                    }
                };
                friends.OnRemoved += a => { };
                break;
        }
    }

    private void Do(string action, params object[] args)
    {
        game.Active.Do(action, args);
    }

    private void Click(string button)
    {
        Do("end_button_clicked", button);
    }

    private bool Saw(string name, string text)
    {
        return events.Any(e => e.EventName == name && e.Args.Any(a => a is string && ((string)a).Contains(text)));
    }

    private void EnterMoneyLobby()
    {
        Click("multiplayer");
        Do("end_canvas_activated");
        Run(() => events.Any(e => e.EventName == "on_show_moneygames"));
    }

    /// <summary>The game creates a two-player room and waits in it, as the lobby's "create" does.</summary>
    private void CreateRoom()
    {
        EnterMoneyLobby();
        Click("create");
        Do("end_canvas_activated");
        Do("end_set_count_players", 0);
        Do("end_set_count_bet", 0);
        Do("end_set_count_cards", 0);
        Click("play");
        Run(() => game.Active is InitMultiplayer);
        Do("end_canvas_activated");
        Do("end_message_hide_delay");
        Do("end_cards_generate");
        Assert.IsType<StartMultiplayer>(game.Active);
        Do("end_refresh_deck");
        Run(() => game.Active is FillRoom, 0.5f);
    }

    private OtherPlayer JoinedRoom()
    {
        CreateRoom();
        OtherPlayer boris = new OtherPlayer("Boris");
        boris.EnterRoom("222|" + game.RoomUuid + "|1", Host);
        Run(() => game.Active is ReadyPlayers);
        return boris;
    }

    [Fact]
    public void FindsMoneyGamesByTheFilter()
    {
        string wanted = new OtherPlayer("Boris").Create(2, 50, 36);
        string other = new OtherPlayer("Vera").Create(3, 100, 52);
        EnterMoneyLobby();
        Click("find");
        Assert.IsType<MultiplayerFilterConfigBlock>(game.Active);
        Do("end_canvas_activated");
        game.MultiplayerFilter = "bets:50_players:2_cards:36_game:1,0_mode:1,1";
        Click("play");
        Do("end_canvas_activated");
        Run(() => moneyGames.games.Any(g => g.Id == wanted));

        IMoneyGame found = moneyGames.games.Single(g => g.Id == wanted);
        Assert.Equal(50, found.Cost);
        Assert.Equal(2, found.CountPlayers);
        Assert.DoesNotContain(moneyGames.games, g => g.Id == other);
        Assert.Equal(1000, game.Balance);
    }

    [Fact]
    public void ARoomIsCreatedJoinedAndBothPlayersGetReady()
    {
        OtherPlayer boris = JoinedRoom();
        Run(() => Saw("on_show_waiting_players", "0/2"));

        events.Clear();
        Do("btn_ActionButton");
        boris.Ask("9", "9|1");
        Run(() => boris.Got.Contains("60|1|1|11") && Saw("on_refresh_waiting_players", "2/2"));
        Assert.IsType<ReadyPlayers>(game.Active);
    }

    [Fact]
    public void AChatPhraseReachesTheOtherPlayer()
    {
        OtherPlayer boris = JoinedRoom();

        Do("mod_send_message", 4);

        Assert.Equal("81|1|1|0|4", boris.Wait("81|"));
    }

    [Fact]
    public void LeavingARoomTellsTheOthersAndReturnsToTheMoneyLobby()
    {
        OtherPlayer boris = JoinedRoom();
        Run(() => PlayerPrefs.GetInt("gameleave_enable", 1) == 1);

        Do("mod_btnGameLeave");

        Assert.Equal("53|1|1|0|2|1", boris.Wait("53|"));
        Assert.IsType<MoneyGameLogic>(game.Active);
    }

    [Fact]
    public void MailIsListedAndAFriendshipRequestIsConfirmed()
    {
        OtherPlayer boris = JoinedRoom();
        boris.Ask("135|0", "135|1");
        Do("mod_btnGameLeave");
        Do("end_canvas_activated");
        Click("escape");
        Assert.IsType<LobbyBlock>(game.Active);

        Click("mail");
        Do("end_canvas_activated");
        Run(() => mails != null && mails.mails.OfType<FriendshipIncomingMail>().Any(m => m.UserName == "Boris"));
        Assert.Contains(mails.mails, m => m.MsgId == 0);

        Do("end_on_item_click", mails.mails.OfType<FriendshipIncomingMail>().Single(m => m.UserName == "Boris"), "confirm");
        Run(() => Saw("on_show_message_and_hide", TextManager.GetString("system_alert_mail_1")));
        Assert.Contains("Anna", boris.Ask("140|0", "140|1"));
    }

    [Fact]
    public void FriendsAreListedAndOneIsRemoved()
    {
        // Gleb and this player (an earlier session of the same device) met in a game and became friends.
        OtherPlayer gleb = new OtherPlayer("Gleb");
        OtherPlayer earlier = new OtherPlayer("Anna", game.DeviceId);
        earlier.EnterRoom("222|" + gleb.Create(2, 25, 36) + "|1", Host);
        gleb.Ask("135|1", "135|1");
        string mail = earlier.Ask("132|en", "132|1");
        string id = System.Text.RegularExpressions.Regex.Match(mail, "\"id\":(\\d+),\"msg_id\":1,\"username\":\"Gleb\"").Groups[1].Value;
        earlier.Ask("134|" + id + "|1", "134|1");
        earlier.Client.Disconnect();
        // Gleb leaves the table (3) but stays online.
        gleb.Client.OpCustom("3");
        gleb.Ask("140|0", "140|1");

        Click("profile");
        Click("friends");
        Do("end_canvas_activated");
        Run(() => friends != null && friends.friends.Any(f => f.Name == "Gleb"));
        Assert.Equal(GameFriend.OnlineStatus.online, ((GameFriend)friends.friends.Single(f => f.Name == "Gleb")).Status);

        Do("end_on_item_click", friends.friends.Single(f => f.Name == "Gleb"));
        Run(() => Saw("on_show_message_and_hide", TextManager.GetString("system_alert_friends_0")));
        Assert.DoesNotContain(friends.friends, f => f.Name == "Gleb");
        Assert.DoesNotContain("Anna", gleb.Ask("140|0", "140|1"));
    }

    [Fact]
    public void AnAcceptedInvitationJoinsTheFriendsRoom()
    {
        OtherPlayer gleb = new OtherPlayer("Gleb");
        string room = gleb.Create(2, 50, 36, "1");
        Dictionary<string, object> push = new Dictionary<string, object> { { "p", "2:50:01:36" }, { "r", room }, { "h", Host + ":Game" } };

        Do("mod_accept_game_invate", new object[] { push });

        Assert.Equal("52|1|2|2|0|Gleb,Anna|avatar,|1", gleb.Wait("52|1|2"));
        Run(() => game.Active is InitMultiplayer);
        Assert.Equal(1, game.GameBetCount);
    }

    [Fact]
    public void JoiningAFullRoomShowsTheAlertAndReturnsToTheMoneyLobby()
    {
        string full = new OtherPlayer("Boris").Create(2, 25, 36);
        new OtherPlayer("Vera").EnterRoom("222|" + full + "|-1", Host);
        EnterMoneyLobby();
        Run(() => moneyGames.games.Any(g => g.Id == full));

        Do("end_on_item_click", moneyGames.games.Single(g => g.Id == full));
        Assert.IsType<RoomConnectMultiplayerBlock>(game.Active);
        Run(() => Saw("on_show_message_and_hide", TextManager.GetString("system_alert_room_connect_1")));

        Assert.IsType<MoneyGameLogic>(game.Active);
    }

    [Fact]
    public void ALostConnectionInTheRoomRejoinsTheSeatWith222And4()
    {
        CreateRoom();
        string room = game.RoomUuid;

        game.DoGlobalEvent(this, "on_server_disconnect");
        Run(() => game.Active is SyncStartMultiplayer);
        Run(() => game.Active is FillRoom);

        Assert.False(game.startTryReconnect);
        Assert.Equal(room, game.RoomUuid);
        OtherPlayer boris = new OtherPlayer("Boris");
        boris.EnterRoom("222|" + room + "|1", Host);
        Run(() => game.Active is ReadyPlayers);
    }
}
