// The parts of the game that talk to the HTTP backend (lobby, daily bonus, medals, leaderboards,
// shop, restore, feedback, friends import, mail banner) through the blocks MainGameController
// registers, with BellaVik and AFJsonRpc on GameObjects as the main scene holds them, against the
// stand-in server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;
using com.calroRix.VkUnityPlugin;
using Xunit;

[Collection("servers")]
public class HttpBackendTests : IDisposable
{
    /// <summary>
    /// Outside a Backend's using block nothing in these tests listens here, so pointing a client at
    /// it stands for a server that is down. A Backend started on it also takes 10492 for feedback
    /// and 10493 for photon.
    /// </summary>
    private const int SpareInfoPort = 10491;
    /// <summary>
    /// One client is reused by every Post call in every test.
    /// </summary>
    private static readonly HttpClient http = new HttpClient();
    private readonly MainGameController controller;
    /// <summary>
    /// Every global event the controller has raised since this instance was built, in order; Shown
    /// and the leaderboard tests read the latest match.
    /// </summary>
    private readonly List<LogicEventArgs> events = new List<LogicEventArgs>();
    /// <summary>
    /// 32 hex digits ("N" format), new for each test instance, so the shared server sees a new
    /// device each time.
    /// </summary>
    private readonly string uuid = Guid.NewGuid().ToString("N");
    /// <summary>
    /// The static ports and the device uuid as they were at construction, put back by Dispose.
    /// </summary>
    private readonly int infoPort = MainSettings.INFO_PORT;
    private readonly int feedbackPort = MainSettings.FEEDBACK_PORT;
    private readonly string deviceUuid = AFJsonRpc.uuid;

    public HttpBackendTests(Servers servers)
    {
        // StartMain clears the engine and PlayerPrefs before building the main scene, so nothing
        // carries over from the previous test.
        GameMainLogic logic = Scene.StartMain();
        Scene.AddBackendClients();
        // Each test is a device of its own, so the server's per-uuid state starts fresh.
        AFJsonRpc.uuid = uuid;
        controller = (MainGameController)logic.Controller;
        controller.OnGlobalEvent += (sender, e) =>
        {
            events.Add(e);
            // The leaderboard views subscribe to the collections they are given.
            if (e.EventName == "on_winners_init" || e.EventName == "on_records_init")
            {
                ((RecordCollection)e.Args[0]).OnAdded += delegate { };
                ((RecordCollection)e.Args[0]).OnRemoved += delegate { };
            }
        };
        // One frame lets the new components start; by then the lobby block must be the active one.
        Scene.Frames(1);
        Assert.IsType<LobbyBlock>(controller.Active);
    }

    public void Dispose()
    {
        // Some tests point INFO_PORT or FEEDBACK_PORT at SpareInfoPort; left there, later tests
        // would talk to nothing.
        MainSettings.INFO_PORT = infoPort;
        MainSettings.FEEDBACK_PORT = feedbackPort;
        AFJsonRpc.uuid = deviceUuid;
    }

    private void Do(params object[] args)
    {
        // Goes to whichever block is active at call time, so the same call reaches a different
        // block after a switch.
        controller.Active.Do(args);
    }

    private void Click(string button, params object[] more)
    {
        // Puts the button name before the extra arguments: Click("input_area", text) sends
        // ("end_button_clicked", "input_area", text).
        Do("end_button_clicked", new object[] { button }.Concat(more).ToArray());
    }

    /// <summary>The lobby canvas is up: lobby_info goes out and its reply is taken in.</summary>
    private void EnterLobby()
    {
        Do("end_canvas_activated");
        // A non-empty UserName is the sign that the lobby_info reply was taken in; RunUntil gives
        // it up to 500 frames.
        Assert.True(Scene.RunUntil(() => controller.UserName.Length > 0));
    }

    private object[] Shown(string eventName, string message)
    {
        // The latest event with this name whose first argument equals the message, or null when
        // there is none.
        LogicEventArgs e = events.LastOrDefault(x => x.EventName == eventName && (string)x.Args[0] == message);
        return e == null ? null : e.Args;
    }

    /// <summary>A call to the backend made by another client, or by this device before a reinstall.</summary>
    internal static JsonNode Post(int port, string path, object body)
    {
        // System.Text.Json keeps the anonymous object's property names as written, so acc_type and
        // productId reach the server spelled that way.
        string json = System.Text.Json.JsonSerializer.Serialize(body);
        // Blocks on .Result; the status code is not checked, and the body is parsed as JSON
        // whatever it is.
        HttpResponseMessage reply = http.PostAsync("http://127.0.0.1:" + port + path, new StringContent(json, Encoding.UTF8)).Result;
        return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
    }

    private static void OtherPlayer(int port, string id, int score, int accType = 0, string accId = "")
    {
        // The same id serves as uuid and username, so the player appears on boards under that id
        // with the given score.
        Post(port, "/billing/durak/", new { id = 1, cmd = "init", uuid = id, username = id, version = 0, score, acc_type = accType, acc_id = accId, ava_url = "", device = "" });
    }

    private void BoughtCoinsBefore(int coins)
    {
        // For coins = 2000 the product is "ru.evrevex.durak.2000coins"; a new orderId on each call
        // makes every receipt a separate order.
        Post(infoPort, "/store/receipt/", new { id = 1, uuid, game = "", store = "gp", receipt = new { orderId = Guid.NewGuid().ToString(), productId = "ru.evrevex.durak." + coins + "coins" } });
    }

    [Fact]
    public void LobbyTakesBalanceNameAndTicketsFromLobbyInfoAndQueuesBonusMedalsAndMail()
    {
        // This score appears again as the last field of the second queued entry.
        controller.OnlineScore = 2000000000;
        BoughtCoinsBefore(2000);
        // This device signed in to the game server before: its welcome mail is waiting there.
        global::OtherPlayer earlier = new global::OtherPlayer("Anna", uuid);
        earlier.Client.Disconnect();
        // Clears the list so that this sign-in is not left in it for later tests.
        global::OtherPlayer.All.Clear();

        EnterLobby();

        // 1000, the balance a new device has in the other tests, plus the 2000 coins bought
        // earlier.
        Assert.Equal(3000, controller.Balance);
        Assert.Equal(0, controller.Tickets);
        Assert.Equal("Player " + uuid.Substring(0, 5), controller.UserName);
        // The three entries are checked in order. The first one, 127|1|0|0, is the one the lobby
        // shows first, as the daily bonus.
        List<string> queued = controller.socketNewEventQueue.Select(c => c.Body).ToList();
        Assert.Equal("127|1|0|0", queued[0]);
        // Between the fixed prefix and the online score come a number and then three values, each
        // from 1 to 3.
        Assert.Matches(@"^127\|1\|1\|\d+\|[1-3],[1-3],[1-3]\|2000000000$", queued[1]);
        Assert.Equal("127|1|2|1", queued[2]);

        // 1.5 s after the canvas is up the lobby takes the first event: the daily bonus.
        Scene.Frames(3, 1f);
        Assert.NotNull(Shown("on_show_message", "lobby_dailybonus"));
        // Showing the first entry removes it from the queue, so 3 becomes 2.
        Assert.Equal(2, controller.socketNewEventQueue.Count);
    }

    [Fact]
    public void DailyBonusCollectedAddsTheDaysRewardToTheBalance()
    {
        EnterLobby();
        Scene.Frames(3, 1f);
        Click("daily_bonus");
        Assert.IsType<DailyBonusLogic>(controller.Active);

        Click("collect");

        Assert.True(Scene.RunUntil(() => Shown("on_show_message", "db_green") != null));
        // The balance comes from the server's reply: 1000 before collecting, 1025 after.
        Assert.Equal(1025, controller.Balance);
        // Eight one-second frames give the block time to go back to the lobby by itself.
        Scene.Frames(8, 1f);
        Assert.IsType<LobbyBlock>(controller.Active);
        // Zeroing the local balance and entering the lobby again shows that 1025 is what the
        // server stored, not only what the client added.
        controller.Balance = 0;
        Do("end_canvas_activated");
        Assert.True(Scene.RunUntil(() => controller.Balance == 1025));
    }

    [Fact]
    public void MedalsRewardCollectedTakesBalanceAndTicketsFromTheReply()
    {
        controller.OnlineScore = 2000000000;
        // Claims today's bonus on the server before the lobby opens, so the first event shown is
        // the medals reward.
        Post(infoPort, "/billing/durak/", new { id = 1, cmd = "get_bonus", uuid });
        EnterLobby();
        Scene.Frames(3, 1f);
        Assert.IsType<MedalsRewardLogic>(controller.Active);

        Click("collect");

        Assert.True(Scene.RunUntil(() => Shown("on_collected_medals_reward", "medals_reward") != null));
        Assert.True(controller.Balance > 1025);
        Assert.Equal(3, controller.Tickets);
        Click("ok");
        Assert.IsType<LobbyBlock>(controller.Active);
    }

    [Fact]
    public void ShopBuysABoardForCoins()
    {
        BoughtCoinsBefore(2000);
        EnterLobby();
        Click("shop");
        Do("end_canvas_activated");
        Assert.IsType<AppShopReady>(controller.Active);
        ItemModel rococo = controller.shop.GetItemById("ru.evrevex.durak.rococo");

        Do("end_on_item_click", rococo);

        Assert.True(Scene.RunUntil(() => controller.Active is AppShopReady));
        Assert.True(rococo.Purchased);
        // The 3000 held after buying 2000 coins, less the board's price, leaves 1000.
        Assert.Equal(1000, controller.Balance);
    }

    [Fact]
    public void RestoreMarksTheItemsTheServerHoldsAndTakesItsBalance()
    {
        BoughtCoinsBefore(5500);
        // Registers this uuid and buys on the server directly, as this device did before a
        // reinstall; the fresh client does not know of that purchase.
        Post(infoPort, "/billing/durak/", new { id = 1, cmd = "init", uuid, username = "me", version = 0, score = 0, acc_type = 0, acc_id = "", ava_url = "", device = "" });
        Post(infoPort, "/store/buy/", new { id = 2, uuid, game = "", productId = "ru.evrevex.durak.historical" });
        EnterLobby();
        Click("shop");
        Do("end_canvas_activated");
        Assert.False(controller.shop.GetItemById("ru.evrevex.durak.historical").Purchased);

        Click("restore");
        Assert.IsType<AppShopTransactionsRestore>(controller.Active);
        // The store's own restore is reported as failed. The asserts after it check that the items
        // and the balance still arrive from the server.
        Do("end_restored_items_fail");

        Assert.True(Scene.RunUntil(() => controller.Active is AppShopReady));
        Assert.True(controller.shop.GetItemById("ru.evrevex.durak.historical").Purchased);
        Assert.Equal(4500, controller.Balance);
        Assert.Equal(1, PlayerPrefs.GetInt("ads_disable", 0));
    }

    [Theory]
    [InlineData("The cards are too small")]
    [InlineData("The \"10\" of clubs looks like a \\ on small screens")]
    public void FeedbackIsSentOnTheFeedbackPort(string text)
    {
        controller.SetActiveLogic("mail");
        Click("input_area", text);

        Click("send_feedback");

        Assert.True(Scene.RunUntil(() => Shown("on_show_message_and_hide", "system_alert") != null));
        Assert.Equal(TextManager.GetString("system_alert_feedback_ok"), Shown("on_show_message_and_hide", "system_alert")[1]);
    }

    [Fact]
    public void FriendsImportCountsTheImportedPlayersWhoPlayHere()
    {
        string friendId = "vk" + uuid;
        // A player registered with the VK account friendId. Of the two ids imported below it is
        // the only one the server knows, so the count shown is 1.
        OtherPlayer(infoPort, "friend" + uuid, 0, (int)AuthType.VK, friendId);
        controller.AuthType = AuthType.VK;
        controller.UserID = "vk-me" + uuid;
        EnterLobby();
        controller.SetActiveLogic("friends");

        Do("end_import_friends", new object[] { true, new List<object> { friendId, "vk-not-playing" } });

        Assert.True(Scene.RunUntil(() => Shown("on_show_message_and_hide", "system_alert") != null));
        Assert.Equal(TextManager.GetString("system_alert_friends_4") + " 1 " + TextManager.GetString("system_alert_friends_6"), Shown("on_show_message_and_hide", "system_alert")[1]);
    }

    [Fact]
    public void LeaderboardTabsBuildWinnersAndRecordsFromTopAndScores()
    {
        // A Backend of its own, so the boards hold only these four players and this device, not
        // the players other tests left on the shared server.
        using (Backend backend = new Backend(SpareInfoPort))
        {
            MainSettings.INFO_PORT = SpareInfoPort;
            for (int i = 1; i <= 4; i++)
            {
                // The loop gives p1 to p4 the scores 400, 300, 200 and 100. The device's 150 then
                // falls between p3 and p4.
                OtherPlayer(SpareInfoPort, "p" + i, 500 - i * 100);
            }
            controller.OnlineScore = 150;
            EnterLobby();
            controller.SetActiveLogic("leaderboard");
            Do("end_canvas_activated");
            RecordCollection winners = (RecordCollection)events.Last(e => e.EventName == "on_winners_init").Args[0];
            RecordCollection records = (RecordCollection)events.Last(e => e.EventName == "on_records_init").Args[0];

            Assert.True(Scene.RunUntil(() => records.Count > 0));
            Assert.Equal(new[] { "p1", "p2", "p3" }, winners.records.Select(r => r.Nickname));
            Assert.Equal(new[] { 0, 1, 2 }, winners.records.Select(r => r.Place));
            Assert.Equal(new[] { controller.UserName, "p4" }, records.records.Select(r => r.Nickname));
            Assert.Equal(new[] { 4, 5 }, records.records.Select(r => r.Place));
            Assert.True(records[0].ItsMe);
            // The tab shown first is the one around the player.
            Assert.Equal("get_around", Shown("on_set_color_leaderboard", "get_around")[0]);

            Click("LEADER OF THE DAY");

            Assert.True(Scene.RunUntil(() => Shown("on_set_color_leaderboard", "get_daily") != null));
            // The daily board still carries the player's score of 150.
            Assert.Equal(150, records.records.Single(r => r.ItsMe).Score);
        }
    }

    [Fact]
    public void ARefusedBonusReplyShowsTheFailureAndKeepsTheBalance()
    {
        EnterLobby();
        Scene.Frames(3, 1f);
        Post(infoPort, "/billing/durak/", new { id = 1, cmd = "get_bonus", uuid });
        Click("daily_bonus");

        Click("collect");

        Assert.True(Scene.RunUntil(() => Shown("on_show_message", "db_brown") != null));
        Assert.Equal(1000, controller.Balance);
    }

    [Fact]
    public void FeedbackToAServerThatIsDownReportsTheFailure()
    {
        // Nothing listens here in this test, so the send fails.
        MainSettings.FEEDBACK_PORT = SpareInfoPort;
        controller.SetActiveLogic("mail");
        Click("input_area", "Hello?");

        Click("send_feedback");

        Assert.True(Scene.RunUntil(() => Shown("on_show_message_and_hide", "system_alert") != null));
        Assert.Equal(TextManager.GetString("system_alert_feedback_fail"), Shown("on_show_message_and_hide", "system_alert")[1]);
    }

    [Fact]
    public void ABannerThatCannotBeDownloadedTakesTheMailLoaderDown()
    {
        // The mail view is built by hand, each field a UI object from MenuTests. MailAssigner is
        // added last, and one frame lets the components start.
        GameObject go = new GameObject("Mail");
        MailController view = go.AddComponent<MailController>();
        view.titleText = MenuTests.Ui<Text>("title");
        view.textToLocalization = MenuTests.Texts(0);
        view.loaderSuits = MenuTests.Ui<ShowMessage>("suits");
        view.bannerImage = MenuTests.Ui<RawImage>("banner");
        view.downl = MenuTests.Ui<Downloader>("downloader");
        view.loader = MenuTests.Ui<LoaderView>("loader");
        view.loader.images = new Image[0];
        view.loader.gameObject.AddComponent<ShowMessage>();
        go.AddComponent<MailAssigner>();
        Scene.Frames(1);
        controller.SetActiveLogic("mail");

        // The banner URL is on the spare port, where nothing answers, so the download fails.
        view.OnItemClickBtn(new SystemMail(1, 0, "", "News", "http://127.0.0.1:" + SpareInfoPort + "/banner.png", 0, ""), "open");

        // The loader counts as hidden once its scale is zero.
        Assert.True(Scene.RunUntil(() => view.loader.transform.localScale == Vector3.zero));
        Assert.False(view.bannerImage.enabled);
    }

    [Fact]
    public void LeaderboardRetriesUntilTheServerAnswers()
    {
        RecordCollection winners = LeaderboardWithTheServerDown();
        // While the server is down, 20 frames bring no entries.
        Scene.Frames(20);
        Assert.Equal(0, winners.Count);

        using (Backend backend = new Backend(SpareInfoPort))
        {
            OtherPlayer(SpareInfoPort, uuid, 10);
            // Frames of 0.5 s (up to 500 of them) let the retries reach the new server. This
            // device is the only player there, so it takes first place.
            Assert.True(Scene.RunUntil(() => winners.Count > 0, 500, 0.5f));
            Assert.True(winners[0].ItsMe);
        }
    }

    [Fact]
    public void ATabChosenAfterTheRetriesRanOutStillLoadsItsBoard()
    {
        RecordCollection winners = LeaderboardWithTheServerDown();
        // Forty half-second frames, 20 s in all, run past the retries before the server comes up.
        Scene.Frames(40, 0.5f);

        using (Backend backend = new Backend(SpareInfoPort))
        {
            OtherPlayer(SpareInfoPort, uuid, 10);
            // Choosing a tab starts a new load, which now reaches the server.
            Click("LEADER OF THE DAY");
            Assert.True(Scene.RunUntil(() => winners.Count > 0, 500, 0.5f));
        }
    }

    /// <summary>Opens the leaderboard while nothing answers on its port; returns the winners it fills.</summary>
    private RecordCollection LeaderboardWithTheServerDown()
    {
        controller.UserName = "me";
        // Dispose puts the port back after the test.
        MainSettings.INFO_PORT = SpareInfoPort;
        controller.SetActiveLogic("leaderboard");
        Do("end_canvas_activated");
        RecordCollection winners = (RecordCollection)events.Last(e => e.EventName == "on_winners_init").Args[0];
        return winners;
    }

    /// <summary>A second stand-in server of its own (own state) on spare ports.</summary>
    private sealed class Backend : IDisposable
    {
        private readonly Process process;

        public Backend(int infoPort)
        {
            string dir = AppContext.BaseDirectory;
            // Climbs four levels from the test binaries and uses the same build configuration
            // name, so the server build matches the tests'.
            string dll = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", "..", "stubs", "server", "bin", new DirectoryInfo(dir).Parent.Name, "net10.0", "StandInServer.dll"));
            // On SpareInfoPort the ports are 10491, 10492 and 10493. No --seed is given, so the
            // shuffle is random; these tests do not use it.
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --info-port " + infoPort + " --feedback-port " + (infoPort + 1) + " --photon-port " + (infoPort + 2))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            process = Process.Start(info);
            string line;
            // Program prints "ready" only after both servers are listening. If the process ends
            // first, line is null and the assert fails.
            while ((line = process.StandardOutput.ReadLine()) != null && line != "ready")
            {
            }
            Assert.Equal("ready", line);
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree. Waiting for the exit lets the ports be
            // released before the next Backend starts.
            process.Kill(true);
            process.WaitForExit();
        }
    }
}
