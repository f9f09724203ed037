// Online money games, mail, friends and in-game chat through the Photon stand-in server. The game
// runs as the program joins it (SingleGame online: PhotonMultiplayerController with MultiPlayerAssigner,
// AFJsonRpc, DurakUtils and CardsGenerator on GameObjects, the views' answers, the human's moves);
// the other players are the game's own CustomServer.Client driven by the test (OtherPlayer.Play),
// since a second GameMainLogic in one process would share the statics (AFJsonRpc.UUID, MainSettings)
// and the assigners would all find the first one.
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
    /// <summary>
    /// Every live other player; ServiceOthers services each one every frame, and Dispose
    /// disconnects and clears them so none carries into the next test.
    /// </summary>
    public static readonly List<OtherPlayer> All = new List<OtherPlayer>();
    public readonly Client Client;
    public readonly string Uuid;
    /// <summary>
    /// Each message received; Ask clears it so a reply is looked for only among messages that came
    /// after the command.
    /// </summary>
    public readonly List<string> Got = new List<string>();
    /// <summary>
    /// A second copy of each message, consumed only by Play, so clearing Got never hides a snapshot
    /// from the move logic.
    /// </summary>
    private readonly Queue<string> inbox = new Queue<string>();
    /// <summary>
    /// Latest status reported by the client; the waits look for "Connected" and "Disconnected".
    /// </summary>
    public string Status = string.Empty;
    public bool Transfers;
    /// <summary>
    /// The newest snapshot not yet answered; Play sets it to null once it acts on it, and a "50"
    /// message clears it.
    /// </summary>
    private string[] table;
    /// <summary>
    /// Space-separated codes of the messages that confirm the last move; while set, Play makes no
    /// move.
    /// </summary>
    private string echo;
    /// <summary>
    /// Set by a "34" message and kept until "33" or "30", so the defender does not try to beat
    /// cards after taking.
    /// </summary>
    private bool taken;
    /// <summary>
    /// Counter sent after every move; a "30" message resets it to 0.
    /// </summary>
    private int moves;

    public OtherPlayer(string name, string uuid = null)
    {
        // A fresh 32-digit hex id unless one is given, so Balance and the friends test can speak
        // as an existing player.
        Uuid = uuid ?? Guid.NewGuid().ToString("N");
        Client = new Client(Uuid);
        Client.OnConnectStatusChanged += a => Status = (string)a[0];
        Client.OnDataReceived += a => { Got.Add((string)a[0]); inbox.Enqueue((string)a[0]); };
        All.Add(this);
        Client.Connect();
        // The first command, with the name, is sent only once the client reports "Connected", and
        // "0|1" is awaited.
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
        // Run asserts, so a reply that never comes fails the test after 600 frames instead of
        // hanging it.
        OnlineTests.Run(() => Got.Any(g => g.StartsWith(prefix)));
        return Got.First(g => g.StartsWith(prefix));
    }

    /// <summary>2 (create) or 222 (join) drop the master connection; the room is taken on the game host.</summary>
    public void EnterRoom(string command, string host)
    {
        // Cleared first so a "Disconnected" seen before this command does not end the wait early.
        Status = string.Empty;
        Client.OpCustom(command);
        OnlineTests.Run(() => Status == "Disconnected");
        Got.Clear();
        // The wait below also ends on a reply starting "4|0", not only on the connected status.
        Client.Connect(host, "Game");
        OnlineTests.Run(() => Status == "Connected" || Got.Any(g => g.StartsWith("4|0")));
    }

    /// <summary>
    /// Plays its seat from the server's snapshots, once the echo of its last move is back: as the
    /// defender it transfers (when it may), beats the first open card with its lowest card that
    /// beats it, or takes; as the attacker it opens a round with its lowest card and passes once
    /// all is beaten or taken, or when the throw-in comes to it.
    /// </summary>
    public void Play()
    {
        while (inbox.Count > 0)
        {
            string[] f = inbox.Dequeue().Split('|');
            // The echo is cleared when a message's code is one of the awaited codes: echo "37 38"
            // clears on either "37" or "38".
            echo = echo != null && echo.Split(' ').Contains(f[0]) ? null : echo;
            taken = f[0] == "34" || (taken && f[0] != "33" && f[0] != "30");
            // Moves are counted from 0 again whenever a "30" message arrives.
            moves = f[0] == "30" ? 0 : moves;
            // Any two-character code starting with 3 replaces the snapshot, "50" clears it, and
            // every other message leaves it.
            table = f[0].Length == 2 && f[0][0] == '3' ? f : f[0] == "50" ? null : table;
        }
        if (table == null || echo != null)
        {
            // Nothing new to answer, or the last move not yet confirmed.
            return;
        }
        string[] t = table;
        // Cleared so the same snapshot is answered at most once.
        table = null;
        // Snapshot fields: 2 is this seat, 9 the active seat, 10 the defender, 7 the trump suit.
        int me = int.Parse(t[2]), active = int.Parse(t[9]), defender = int.Parse(t[10]), trump = int.Parse(t[7]);
        // Codes split as suit c / 13 and rank c % 13, and codes 52 and above rank 13, above every
        // other: 25 is suit 1, rank 12.
        Func<int, int> rank = c => c >= 52 ? 13 : c % 13;
        // Trumps get 100 added to the sort key, so the hand runs low to high with trumps last and
        // every search below finds the cheapest card.
        List<int> hand = Cards(t[6]).OrderBy(c => (c / 13 == trump ? 100 : 0) + rank(c)).ToList();
        // Cards still open on the table; open[0] is the one to beat.
        List<int> open = Cards(t[12]);
        if (defender == me && open.Count > 0 && !taken)
        {
            int[] counts = Cards(t[13]).ToArray();
            // The first seat after this one, going round, that still holds cards: counts 6, 4, 0
            // from seat 0 give seat 1; if no other seat has cards, this seat itself.
            int next = Enumerable.Range(1, counts.Length - 1).Select(i => (me + i) % counts.Length).FirstOrDefault(i => counts[i] > 0, me);
            // Same-rank card for a transfer, -1 when there is none.
            int same = hand.FirstOrDefault(c => rank(c) == rank(open[0]), -1);
            // Lowest card of the open card's suit with a higher rank, or the lowest trump when the
            // open card is not a trump; -1 leads to taking.
            int beat = hand.FirstOrDefault(c => (c / 13 == open[0] / 13 && rank(c) > rank(open[0])) || (c / 13 == trump && open[0] / 13 != trump), -1);
            // Transfers only when enabled, field 11 is empty, a same-rank card exists, another
            // seat holds cards, and that seat holds more cards than are open.
            if (Transfers && t[11].Length == 0 && same >= 0 && next != me && counts[next] > open.Count)
            {
                Move("35", "15|" + same.ToString("D2") + "|0");
            }
            else
            {
                // Beats open[0] with the chosen card and waits for "32", or takes with "14" and
                // waits for "34".
                Move(beat < 0 ? "34" : "32", beat < 0 ? "14" : "12|" + open[0].ToString("D2") + "|" + beat.ToString("D2"));
            }
        }
        else if (active == me && defender != me && (t[0] == "30" || t[0] == "33"))
        {
            // On a "30" or "33" snapshot the attacker opens with its lowest card and waits for
            // "31".
            Move("31", "11|" + hand[0].ToString("D2"));
        }
        else if (active == me && defender != me && ((t[0] == "32" && open.Count == 0) || t[0] == "34" || t[0] == "37" || t[0] == "38"))
        {
            // Passes with "13" once everything is beaten, after a take, or on "37" and "38",
            // accepting either as the echo.
            Move("37 38", "13");
        }
    }

    private void Move(string answers, string command)
    {
        // The echo is set before sending, so the next Play call waits for the confirmation.
        echo = answers;
        // Each command carries the move counter, increased after it is sent.
        Client.OpCustom(command + "|" + moves++);
    }

    internal static List<int> Cards(string codes)
    {
        // Splits a string of two-digit codes: "0512" gives 5 and 12; an odd trailing character is
        // ignored.
        return Enumerable.Range(0, codes.Length / 2).Select(i => int.Parse(codes.Substring(2 * i, 2))).ToList();
    }

    /// <summary>Creates a room of its own (1, then 2) and returns its id.</summary>
    public string Create(int players, int bet, int cards, string withFriends = "0")
    {
        // The reply's fields 2 and 3 give the room id and the host, which EnterRoom then connects
        // to.
        string[] created = Ask("1|01|15|" + players + "|" + bet + "|01|" + cards + "|01", "1|1").Split('|');
        EnterRoom("2|" + created[2] + "|0|" + withFriends, created[3]);
        return created[2];
    }
}

[Collection("servers")]
public class OnlineTests : IDisposable
{
    private const string Host = "game-server.example:4530";
    private readonly SingleGame table;
    private readonly MainGameController game;
    private readonly List<LogicEventArgs> events = new List<LogicEventArgs>();
    private MoneyGameCollection moneyGames;
    private MailCollection mails;
    private FriendCollection friends;

    public OnlineTests(Servers servers)
    {
        table = new SingleGame(online: true);
        // The table's frames also service the other players, with a 2 ms sleep between frames so
        // socket replies can arrive.
        table.Service = () =>
        {
            ServiceOthers();
            System.Threading.Thread.Sleep(2);
        };
        game = table.C;
        game.UserName = "Anna";
        // Recording starts before the first Do, so collections announced when entering are caught.
        game.OnGlobalEvent += Record;
        Do("end_canvas_activated");
    }

    public void Dispose()
    {
        // The game is told it lost the server before the other clients disconnect, then the list
        // is emptied.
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
        // At most 600 frames of deltaTime each; the test fails if the condition never holds.
        Assert.True(Scene.RunUntil(() =>
        {
            ServiceOthers();
            return condition();
        }, 600, deltaTime));
    }

    private static void ServiceOthers()
    {
        foreach (OtherPlayer other in OtherPlayer.All)
        {
            // Service comes first, so Play sees this frame's messages.
            other.Client.Service();
            other.Play();
        }
    }

    // The views' side: collections get their listeners, events are kept for the asserts.
    private void Record(object sender, LogicEventArgs e)
    {
        // Every event is kept for Saw and the Run conditions; the three init events also keep
        // their collection for the asserts.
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
        // Messages go to whichever state is active at that moment.
        game.Active.Do(action, args);
    }

    private void Click(string button)
    {
        // A click reaches the active state as an "end_button_clicked" message carrying the button
        // name.
        Do("end_button_clicked", button);
    }

    private bool Saw(string name, string text)
    {
        // True when any recorded event of that name has a string argument containing the text.
        return events.Any(e => e.EventName == name && e.Args.Any(a => a is string && ((string)a).Contains(text)));
    }

    private void EnterMoneyLobby()
    {
        Click("multiplayer");
        Do("end_canvas_activated");
        // Entering the money lobby needs the canvas activation and then an "on_show_moneygames"
        // event.
        Run(() => events.Any(e => e.EventName == "on_show_moneygames"));
    }

    /// <summary>The game creates a room (25 coins, 36 cards) and waits in it, as the lobby's "create" does.</summary>
    private void CreateRoom(int players = 2, MainGameController.GameType type = MainGameController.GameType.ThrowIn)
    {
        EnterMoneyLobby();
        Click("create");
        // One table step runs after the "create" click, before the settings are sent.
        table.Step();
        Do("end_set_game_type", (int)type);
        // Players, bet and cards are sent as indexes: players - 2 makes 2 players index 0, and bet
        // 0 and cards 0 give the 25 coins and 36 cards named above.
        Do("end_set_count_players", players - 2);
        Do("end_set_count_bet", 0);
        Do("end_set_count_cards", 0);
        Click("play");
        Assert.True(table.RunUntil(() => game.Active is FillRoom));
    }

    private OtherPlayer JoinedRoom()
    {
        return JoinedRoom(2)[0];
    }

    private OtherPlayer[] JoinedRoom(int players, MainGameController.GameType type = MainGameController.GameType.ThrowIn)
    {
        CreateRoom(players, type);
        // One other player for each seat beyond the human's: 3 players take Boris and Vera.
        OtherPlayer[] others = new[] { "Boris", "Vera", "Gleb" }.Take(players - 1).Select(name => new OtherPlayer(name)).ToArray();
        foreach (OtherPlayer other in others)
        {
            // Each joins through the room id the game got on creating, with "-1" as the last
            // field.
            other.EnterRoom("222|" + game.RoomUuid + "|-1", Host);
        }
        Run(() => game.Active is ReadyPlayers);
        return others;
    }

    /// <summary>Everyone in the room presses ready; the server deals and the game's blocks take the deal.</summary>
    private OtherPlayer[] Dealt(int players = 2, MainGameController.GameType type = MainGameController.GameType.ThrowIn)
    {
        OtherPlayer[] others = JoinedRoom(players, type);
        // The human's ready is its action button; each other player sends "9" and expects "9|1".
        Do("btn_ActionButton");
        foreach (OtherPlayer other in others)
        {
            other.Ask("9", "9|1");
        }
        Assert.True(table.RunUntil(() => game.Active is AttackStepMultiplayer));
        return others;
    }

    private bool Over()
    {
        return game.Active is GameOverMultiplayer;
    }

    /// <summary>The table's game over, then frames until each of the other players has its 50 too.</summary>
    private void RunUntilOver(params OtherPlayer[] others)
    {
        Assert.True(table.RunUntil(Over));
        // The table's game over comes first; the others may get their "50" a few frames later.
        Run(() => others.All(other => other.Got.Any(g => g.StartsWith("50|"))));
    }

    /// <summary>A player's coins as the money lobby gets them from the server (6).</summary>
    private static int Balance(string uuid)
    {
        // A separate client with the player's uuid asks the server; it is disconnected and removed
        // from All at once so ServiceOthers no longer services it.
        OtherPlayer lobby = new OtherPlayer("lobby", uuid);
        int balance = int.Parse(lobby.Ask("6", "6|1").Split('|')[3]);
        lobby.Client.Disconnect();
        OtherPlayer.All.Remove(lobby);
        return balance;
    }

    [Fact]
    public void SpecialAbilitiesAreBoughtWithTicketsAndShowTheServersCards()
    {
        // Fifty tickets are bought for this device through the HTTP backend before the game
        // starts.
        HttpBackendTests.Post(MainSettings.INFO_PORT, "/store/receipt/", new { id = 1, uuid = game.DeviceId, game = "", store = "gp",
            receipt = new { orderId = Guid.NewGuid().ToString(), productId = "ru.evrevex.durak.50tickets" } });
        SpecialAbilitiesView view = SpecialAbilitiesTests.View();
        OtherPlayer boris = Dealt()[0];
        // Waits for the human's own attack with an empty table and cards in the drop, so each
        // ability has data to show.
        Assert.True(table.RunUntil(() => game.drop.Count > 0 && game.Active is AttackStepMultiplayer && game.currentPlayer == table.Human && game.tableCards.Count == 0));
        Dictionary<int, ISpecialAbility> abilities = game.specAbilitiesController.abilities;

        // Buttons 2, 1 and 0 are clicked one at a time, each after the previous one's animation
        // ends.
        view.OnClickBtn(2);
        Run(() => view.getTopCardView.content.activeSelf && !view.infoAnim.isPlaying);
        view.OnClickBtn(1);
        Run(() => abilities[1].IsRefreshed && !view.infoAnim.isPlaying);
        view.OnClickBtn(0);
        Run(() => abilities[0].IsRefreshed);

        // Four tickets fewer than the fifty bought.
        Assert.Equal(46, game.Tickets);
        Assert.NotEqual(string.Empty, view.getTopCardView.valueText[0].text);
        // Boris's real hand, field 6 of his last snapshot, must match what the opponent-cards
        // ability shows for seat 1.
        List<int> borisHand = OtherPlayer.Cards(boris.Got.Last(g => g.StartsWith("3")).Split('|')[6]);
        Assert.Equal(borisHand.Select(c => DurakUtils.GetCardId(c.ToString("D2"))),
            ((GetOpponentCardsAbility)abilities[1]).opponentsCardsId[1]);
        Assert.Equal(game.drop.cards.Select(c => c.CardId).OrderBy(id => id), ((GetDropAbility)abilities[0]).dropCardsId.OrderBy(id => id));
    }

    [Fact]
    public void FindsMoneyGamesByTheFilter()
    {
        // Two rooms, only the first matching the filter below: 50 coins, 2 players, 36 cards.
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
        // Finding games leaves the starting 1000 unchanged.
        Assert.Equal(1000, game.Balance);
    }

    [Fact]
    public void AMoneyGameIsPlayedFromReadyToGameOverAndTheBetChangesHands()
    {
        OtherPlayer boris = Dealt()[0];

        RunUntilOver(boris);

        Assert.Contains(boris.Got, g => g.StartsWith("33|"));
        Assert.StartsWith("50|1|1|", boris.Got.Last());
        int durak = game.DurakMultiplayerIndex;
        // With a 25 bet from 1000 each, the durak ends with 975 and the other player with 1025.
        Assert.Equal(durak == 0 ? 975 : 1025, Balance(game.DeviceId));
        Assert.Equal(durak == 1 ? 975 : 1025, Balance(boris.Uuid));
    }

    [Fact]
    public void ATransferableGamePassesTheAttackOnWithACardOfTheSameRank()
    {
        OtherPlayer boris = Dealt(2, MainGameController.GameType.Transferable)[0];
        boris.Transfers = true;
        int transfers = 0;
        // Counts timer-colour events raised while the transfer block is active.
        table.OnEvent = (name, args) => transfers += game.Active is SwitchReflectPlayerBlock && name == "on_set_timer_color" ? 1 : 0;

        RunUntilOver(boris);

        Assert.True(transfers > 0);
        // The table's count must equal the "35" messages Boris received.
        Assert.Equal(transfers, boris.Got.Count(g => g.StartsWith("35|")));
    }

    [Fact]
    public void AThreePlayerGameGoesOnAfterThePlayerWhoGoesOutFirstGetsTheBet()
    {
        OtherPlayer[] others = Dealt(3);

        RunUntilOver(others);

        List<string> got = others[0].Got;
        int first = got.FindIndex(g => g.StartsWith("51|"));
        Assert.True(first >= 0);
        // Field 4 of the first "51" message is 25, the bet.
        Assert.Equal("25", got[first].Split('|')[4]);
        // Play goes on with "33" snapshots after that message.
        Assert.Contains(got.Skip(first), g => g.StartsWith("33|"));
        // The final message must fit "50|1|" followed by three single digits and a 0.
        Assert.Matches(@"^50\|1\|\d\|\d\|\d\|0\|", got.Last());
    }

    [Fact]
    public void ACardThrownInByAThirdPlayerWhileTheHumanDefendsLeavesThatPlayersHand()
    {
        OtherPlayer[] others = Dealt(3);
        // Waits for the human to defend with one card on the table.
        Assert.True(table.RunUntil(() => game.Active is DefenseStepMultiplayer && game.reflectPlayer.PlayerIndex == game.HumanPlayerIndex && game.tableCards.Count == 1));
        int attacker = game.currentPlayer.PlayerIndex;
        // With the human at seat 0, the third seat is 3 - attacker: attacker 1 gives 2, attacker 2
        // gives 1; others[thrower - 1] is that seat's client.
        int thrower = 3 - attacker;
        int[] counts = game.players.Select(p => p.Hand.Count).ToArray();
        OtherPlayer other = others[thrower - 1];
        // Field 6 of its last snapshot is its hand; the first card is thrown in.
        int card = OtherPlayer.Cards(other.Got.Last(g => g.StartsWith("3")).Split('|')[6])[0];

        // Sent directly with move number 99, outside Play's counter.
        other.Client.OpCustom("11|" + card.ToString("D2") + "|99");

        Run(() => game.tableCards.Count == 2);
        Assert.Equal(counts[thrower] - 1, game.players[thrower].Hand.Count);
        // The thrower's count drops by one while the attacker keeps its hand.
        Assert.Equal(counts[attacker], game.players[attacker].Hand.Count);
    }

    [Fact]
    public void ContinueAfterGameOverDealsANewGame()
    {
        OtherPlayer boris = Dealt()[0];
        Assert.True(table.RunUntil(Over));

        Do("btn_GameContinue");
        Assert.True(table.RunUntil(() => game.Active is ReadyPlayers));
        Do("btn_ActionButton");
        boris.Ask("9", "9|1");

        Assert.True(table.RunUntil(() => game.Active is AttackStepMultiplayer));
        // Boris's messages start at his second ready: the new game's deal.
        Assert.Single(boris.Got, g => g.StartsWith("30|"));
        // Six cards each from 36 leave 36 - 2 * 6 = 24 in the deck.
        Assert.Equal(6, game.players[0].Hand.Count);
        Assert.Equal(24, game.deck.Count);
    }

    [Fact]
    public void ALostConnectionInAGameRejoinsTheTableAndTheGameGoesOn()
    {
        OtherPlayer boris = Dealt()[0];
        Assert.True(table.RunUntil(() => game.drop.Count > 0 && game.Active is AttackStepMultiplayer));

        game.DoGlobalEvent(this, "on_server_disconnect");
        // Losing the server takes the game to SyncMultiplayer before play resumes.
        Assert.True(table.RunUntil(() => game.Active is SyncMultiplayer));

        Assert.True(table.RunUntil(Over));
        // The game then runs to its end with the deck used up.
        Assert.Equal(0, game.deck.Count);
    }

    [Fact]
    public void TheOtherPlayerLeavingAGameEndsItWithTheLeaverAsTheLoser()
    {
        OtherPlayer boris = Dealt()[0];

        // "3" leaves the table, as in the friends test below.
        boris.Client.OpCustom("3");

        Assert.True(table.RunUntil(Over));
        // The leaver, seat 1, is the durak, and the human ends with 1025.
        Assert.Equal(1, game.DurakMultiplayerIndex);
        Assert.Equal(1025, Balance(game.DeviceId));
    }

    [Fact]
    public void AChatPhraseReachesTheOtherPlayer()
    {
        OtherPlayer boris = JoinedRoom();

        // Phrase 4 is sent; its index comes back as the last field Boris receives.
        Do("mod_send_message", 4);

        Assert.Equal("81|1|1|0|4", boris.Wait("81|"));
    }

    [Fact]
    public void LeavingARoomTellsTheOthersAndReturnsToTheMoneyLobby()
    {
        OtherPlayer boris = JoinedRoom();
        // The leave button is used only once "gameleave_enable" reads 1, with 1 as the default
        // when unset.
        Run(() => PlayerPrefs.GetInt("gameleave_enable", 1) == 1);

        Do("mod_btnGameLeave");

        Assert.Equal("53|1|1|0|2|1", boris.Wait("53|"));
        Assert.IsType<MoneyGameLogic>(game.Active);
    }

    [Fact]
    public void MailIsListedAndAFriendshipRequestIsConfirmed()
    {
        OtherPlayer boris = JoinedRoom();
        // Boris sends "135|0" from the room; the mail list below then holds a friendship request
        // from him.
        boris.Ask("135|0", "135|1");
        Do("mod_btnGameLeave");
        Do("end_canvas_activated");
        Click("escape");
        Assert.IsType<LobbyBlock>(game.Active);

        Click("mail");
        Do("end_canvas_activated");
        Run(() => mails != null && mails.mails.OfType<FriendshipIncomingMail>().Any(m => m.UserName == "Boris"));
        // A mail with MsgId 0 is listed beside it.
        Assert.Contains(mails.mails, m => m.MsgId == 0);

        // Confirming the mail is checked twice: by the alert text and by Boris's "140" list, which
        // must name Anna.
        Do("end_on_item_click", mails.mails.OfType<FriendshipIncomingMail>().Single(m => m.UserName == "Boris"), "confirm");
        Run(() => Saw("on_show_message_and_hide", TextManager.GetString("system_alert_mail_1")));
        Assert.Contains("Anna", boris.Ask("140|0", "140|1"));
    }

    [Fact]
    public void FriendsAreListedAndOneIsRemoved()
    {
        // Gleb and this player (an earlier session of the same device) met in a game and became friends.
        OtherPlayer gleb = new OtherPlayer("Gleb");
        // Same device id as the game, so Gleb's new friend is this player.
        OtherPlayer earlier = new OtherPlayer("Anna", game.DeviceId);
        earlier.EnterRoom("222|" + gleb.Create(2, 25, 36) + "|1", Host);
        gleb.Ask("135|1", "135|1");
        string mail = earlier.Ask("132|en", "132|1");
        // The mail id is taken from the JSON listing where msg_id is 1 and the username is Gleb.
        string id = System.Text.RegularExpressions.Regex.Match(mail, "\"id\":(\\d+),\"msg_id\":1,\"username\":\"Gleb\"").Groups[1].Value;
        earlier.Ask("134|" + id + "|1", "134|1");
        earlier.Client.Disconnect();
        // Gleb leaves the table (3) but stays online.
        gleb.Client.OpCustom("3");
        // Gleb asks for his friend list with "140" before the game looks.
        gleb.Ask("140|0", "140|1");

        Click("profile");
        Click("friends");
        Do("end_canvas_activated");
        Run(() => friends != null && friends.friends.Any(f => f.Name == "Gleb"));
        // Gleb still shows as online after leaving the table.
        Assert.Equal(GameFriend.OnlineStatus.online, ((GameFriend)friends.friends.Single(f => f.Name == "Gleb")).Status);

        // Clicking the friend removes it; afterwards neither side's list holds the other.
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
        // The push as the game receives it: "p" carries Create's 2 players, 50 coins and 36 cards,
        // "r" the room id, "h" the host with ":Game".
        Dictionary<string, object> push = new Dictionary<string, object> { { "p", "2:50:01:36" }, { "r", room }, { "h", Host + ":Game" } };

        Do("mod_accept_game_invate", new object[] { push });

        // Joined straight from the push, without the lobby's connect (0), the server has no name for this device yet.
        Assert.Equal("52|1|2|2|0|Gleb,|avatar,|1", gleb.Wait("52|1|2"));
        Run(() => game.Active is InitMultiplayer);
        // Bet index 1 is 50, the second of the bets in the reset lobby filter.
        Assert.Equal(1, game.GameBetCount);
    }

    [Fact]
    public void JoiningAFullRoomShowsTheAlertAndReturnsToTheMoneyLobby()
    {
        string full = new OtherPlayer("Boris").Create(2, 25, 36);
        // Vera takes the second seat, so the room is full.
        new OtherPlayer("Vera").EnterRoom("222|" + full + "|-1", Host);
        EnterMoneyLobby();
        Run(() => moneyGames.games.Any(g => g.Id == full));

        Do("end_on_item_click", moneyGames.games.Single(g => g.Id == full));
        // The join first enters the room-connect block, then the alert sends it back.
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

        // The reconnect ends with startTryReconnect cleared and the same room id.
        Assert.False(game.startTryReconnect);
        Assert.Equal(room, game.RoomUuid);
        OtherPlayer boris = new OtherPlayer("Boris");
        // Boris joins with "1" as the last field, filling the room.
        boris.EnterRoom("222|" + room + "|1", Host);
        Run(() => game.Active is ReadyPlayers);
    }
}
