// Outside services through the game's own blocks and controllers: shop purchases (Unibill), sign-in
// and sharing, push invitations, interstitials, and the loader screen. The controllers sit on
// GameObjects as in the game; the test gives the answers the views would give.
using System;
using System.Collections.Generic;
using System.IO;
using ru.evrevex.durak;
using Unibill;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game's main controller through its service blocks: the main scene is started fresh,
/// service controllers are added on new GameObjects, frames are stepped by hand through Scene, and
/// each test checks the active block, the balance or the recorded global events. StartGame must run
/// before OpenShop, which looks the controller up in the scene. ServicesServerTests holds its own
/// instance to reuse both helpers and its Dispose. Timeouts and retry pauses are reached with long
/// frame deltas rather than real waiting.
/// </summary>
public class ServicesTests : IDisposable
{
    /// <summary>
    /// The product looked up in the shop and counted for purchases and receipts;
    /// ServicesServerTests reads it too.
    /// </summary>
    internal const string Coins2000 = "ru.evrevex.durak.2000coins";

    /// <summary>
    /// Filled by the handler StartGame attaches, so events raised before that are missing; each
    /// entry is the event name plus a space and the first argument, when there is one.
    /// </summary>
    internal readonly List<string> events = new List<string>();
    /// <summary>
    /// Set only by OpenShop; it stays null in tests that never open the shop, which Dispose checks.
    /// </summary>
    private UnibillerController billing;

    public void Dispose()
    {
        // The billing plugin's events are static; the game's controller lives for the whole run.
        if (billing != null)
        {
            billing.CloseShop();
        }
    }

    /// <summary>
    /// Scene.StartMain resets the engine and the saved settings first, so every call begins from a
    /// first start.
    /// </summary>
    internal MainGameController StartGame()
    {
        GameMainLogic logic = Scene.StartMain();
        Scene.Frames(1);
        MainGameController controller = (MainGameController)logic.Controller;
        // Only Args[0] is kept, which is why assertions read like "on_buttons_enable continue"; an
        // event with null or empty Args is stored as its bare name.
        controller.OnGlobalEvent += (sender, e) => events.Add(e.EventName + (e.Args != null && e.Args.Length > 0 ? " " + e.Args[0] : string.Empty));
        return controller;
    }

    /// <summary>
    /// Each call makes a new, separately named GameObject; tests use it for the views and texts
    /// that controllers hold as fields.
    /// </summary>
    private static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>The lobby is shown (which initialises billing), then the shop is opened and filled.</summary>
    internal MainGameController OpenShop(Func<bool> lobbyAnswered = null)
    {
        // Found through the scene's GameMainLogic, so StartGame must have run first.
        MainGameController controller = (MainGameController)UnityEngine.Object.FindObjectOfType<GameMainLogic>().Controller;
        GameObject go = new GameObject("Unibill");
        billing = go.AddComponent<UnibillerController>();
        go.AddComponent<UnibillAssigner>();
        // One frame after the billing components are added and before the lobby canvas is
        // activated.
        Scene.Frames(1);
        controller.Do("end_canvas_activated");
        // With no condition the lobby is not waited for; otherwise up to 500 frames are stepped,
        // and the test fails if the condition never holds.
        Assert.True(lobbyAnswered == null || Scene.RunUntil(lobbyAnswered));
        controller.Do("end_button_clicked", new object[] { "shop" });
        // The second activation follows the switch to the shop; tests expect AppShopReady right
        // after.
        controller.Do("end_canvas_activated");
        return controller;
    }

    [Fact]
    public void BuyingCoinsWithMoneyStaysUnpaidAndGoesBackToTheShop()
    {
        StartGame();
        MainGameController controller = OpenShop();
        Assert.IsType<AppShopReady>(controller.Active);
        Assert.Equal(8, Unibiller.AllPurchasableItems.Length);
        ItemModel coins = controller.shop.GetItemById(Coins2000);
        Assert.NotNull(coins);
        int balance = controller.Balance;

        // With no store completing the purchase, the block goes to AppShopGlobalBuy and, one frame
        // later, back to AppShopReady.
        controller.Do("end_on_item_click", coins);
        Assert.IsType<AppShopGlobalBuy>(controller.Active);
        Scene.Frames(1);

        Assert.IsType<AppShopReady>(controller.Active);
        Assert.Equal(balance, controller.Balance);
        Assert.Equal(0, Unibiller.GetPurchaseCount(Coins2000));
        // A new ReceiptCollection reads the stored receipts; zero means none was kept for sending.
        Assert.Equal(0, new ReceiptCollection().Count);
    }

    [Fact]
    public void SignInFailsWithTheFailureAnswerAndTimesOutWhenNoAnswerComes()
    {
        MainGameController controller = StartGame();
        Add<FbApi>("FbApi");
        GameObject social = new GameObject("SocialAuth");
        social.AddComponent<SocialAuthController>();
        social.AddComponent<SocialAuthAssigner>();
        Scene.Frames(1);
        controller.SetActiveLogic("accounts");
        controller.Do("end_registration_activated");
        string failed = "on_show_message auth_result";

        controller.Do("end_button_clicked", new object[] { "fb" });
        // Facebook sign-in fails at once: from on_auth_fb the next three events come in this
        // order, and AuthType stays Custom.
        Assert.Equal(new[] { "on_auth_fb", "on_enable_btns", failed }, events.GetRange(events.IndexOf("on_auth_fb"), 3));
        Assert.Equal(AuthType.Custom, controller.AuthType);

        events.Clear();
        controller.Do("end_button_clicked", new object[] { "vk" });
        // VK never answers: a 9-second frame does not yet time out, a further 2-second frame (11 s
        // in all) does, so the timeout lies between 9 and 11 seconds of frame time.
        Scene.Frames(1, 9f);
        Assert.DoesNotContain(failed, events);
        Scene.Frames(1, 2f);
        Assert.Contains(failed, events);
        Assert.IsType<AppRegistrationInit>(controller.Active);
    }

    [Fact]
    public void AnAcceptedPushInvitationStartsTheInvitedGame()
    {
        MainGameController controller = StartGame();
        GameObject push = new GameObject("OneSignal");
        OneSignalController signal = push.AddComponent<OneSignalController>();
        push.AddComponent<OneSignalAssigner>();
        // Each view field gets its own component: two sprites each for the seat and throw-in
        // states, and three seat images.
        signal.notificationView = Add<GameInvateNotificationView>("Notification");
        signal.notificationView.notificationAnim = signal.notificationView.gameObject.AddComponent<Animation>();
        signal.avatar = Add<RawImage>("Avatar");
        InfoGameNotificationView info = Add<InfoGameNotificationView>("Info");
        info.playersOnOffSprites = new[] { new Sprite(), new Sprite() };
        info.throwInModeSprites = new[] { new Sprite(), new Sprite() };
        info.playersOnOffImages = new[] { Add<Image>("Seat1"), Add<Image>("Seat2"), Add<Image>("Seat3") };
        info.throwInModeImg = Add<Image>("ThrowIn");
        info.paidText = Add<Text>("Paid");
        info.countCards = Add<Text>("Cards");
        info.headerName = Add<Text>("Header");
        info.gameTypeText = Add<Text>("GameType");
        signal.infoView = info;
        Scene.Frames(1);

        // The push service hands the app a notification it was opened from.
        OneSignal.notificationDelegate("Vasya invites you", new Dictionary<string, object>
        {
            { "md", "invite" }, { "p", "3:250:02:52:0:1:Vasya" }, { "a", "" }, { "r", "room-7" }, { "h", "game-server.example:5055:main" },
        }, false);

        // The room id is the "r" entry; the remaining values are checked as the controller read
        // them, and the active block is the one that connects to that room.
        Assert.Equal("room-7", controller.RoomUuid);
        Assert.Equal(3, controller.CountPlayers);
        Assert.Equal(3, controller.GameBetCount);
        Assert.Equal(MainGameController.GameType.Transferable, controller.SingleGameType);
        Assert.IsType<RoomConnectMultiplayerBlock>(controller.Active);
    }

    [Fact]
    public void AnInterstitialWithNoFillIsLoadedAgainAfterItsPauseAndShowingStillEndsTheBlock()
    {
        MainGameController controller = StartGame();
        Add<AdMobController>("AdMob");
        Scene.Frames(1);
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        // Splitting the captured console output on the marker gives one more piece than there are
        // matches; Console.Out is swapped to capture it and restored in finally.
        int Failures() => log.ToString().Split("GA event: AdsError").Length - 1;
        try
        {
            controller.DoGlobalEvent(controller, "on_load_interstitial");
            Scene.Frames(1);
            // The first load fails at once; a 19-second frame is too short for the reload, two
            // 1-second frames bring the second failure, and two 20-second frames bring only one
            // more.
            Assert.Equal(1, Failures());
            Scene.Frames(1, 19f);
            Assert.Equal(1, Failures());
            Scene.Frames(2, 1f);
            Assert.Equal(2, Failures());
            Scene.Frames(2, 20f);
            Assert.Equal(3, Failures());
        }
        finally
        {
            Console.SetOut(console);
        }

        // The online game-over screen shows the ad two seconds after its message, then unlocks its buttons.
        controller.SetActiveLogic("gameovermultiplayer");
        controller.Do("end_message_show");
        // Cleared after the message, so index 0 is the ad; one 2.5-second frame covers the
        // two-second delay.
        events.Clear();
        Scene.Frames(1, 2.5f);
        Assert.Equal(new[] { "on_show_interstitial", "on_buttons_enable continue" }, events.GetRange(0, 2));
    }

    [Fact]
    public void TheLoaderBringsTheButtonsBackWhenARememberedSignInFailsAndAGuestGoesOnToTheMainScene()
    {
        Scene.Fresh();
        // Set after Scene.Fresh, which would otherwise erase it, so the loader starts with a
        // remembered sign-in.
        PlayerPrefs.SetInt("authtype", 2);
        GameObject root = new GameObject("Loader");
        // Kept inactive until every field the loader and its advice controller use is set.
        root.SetActive(false);
        SceneLoaderController loader = root.AddComponent<SceneLoaderController>();
        loader.vkController = root.AddComponent<VkAuthController>();
        loader.vkController.slc = loader;
        loader.gameNameText = Add<Text>("GameName");
        loader.loadingText = Add<Text>("Loading");
        loader.alController = new GameObject("Advice");
        loader.alController.AddComponent<ShowMessage>();
        AdviceLoadingController advice = loader.alController.AddComponent<AdviceLoadingController>();
        advice.headerText = Add<Text>("AdviceHeader");
        advice.adviceText = Add<Text>("AdviceText");
        Button guest = Add<Button>("guest");
        Add<Text>("GuestLabel").transform.SetParent(guest.transform);
        loader.buttons = new[] { guest };
        root.SetActive(true);

        // The remembered VK sign-in is tried on the first frame; VK never answers.
        Scene.Frames(1);
        Assert.False(guest.gameObject.activeSelf);
        // The guest button hides while the sign-in is tried; a 10.5-second frame passes the
        // loader's wait, and the button returns enabled.
        Scene.Frames(1, 10.5f);
        Assert.True(guest.gameObject.activeSelf);
        Assert.True(guest.interactable);

        loader.OnBtnClick("guest");
        // Two 0.6-second frames after the guest click are enough for the main scene to load.
        Scene.Frames(2, 0.6f);
        Assert.Equal("DurakPortrait", Application.loadedLevelName);
    }
}

/// <summary>The shop's receipts against the stand-in HTTP backend.</summary>
[Collection("servers")]
public class ServicesServerTests : IDisposable
{
    /// <summary>
    /// Lends StartGame, OpenShop and Dispose to the server tests.
    /// </summary>
    private readonly ServicesTests game = new ServicesTests();

    /// <summary>
    /// Asking for the fixture ties these tests to the one Servers process shared by the "servers"
    /// collection.
    /// </summary>
    public ServicesServerTests(Servers servers)
    {
    }

    public void Dispose()
    {
        game.Dispose();
    }

    [Fact]
    public void APurchaseTheStoreCompletesCreditsCoinsAndItsReceiptReachesTheBackend()
    {
        MainGameController controller = game.StartGame();
        Scene.AddBackendClients();
        // A new random id for this test, written as 32 hex digits by format "N".
        AFJsonRpc.uuid = Guid.NewGuid().ToString("N");
        // OpenShop waits until the lobby has a non-empty user name before going to the shop.
        game.OpenShop(() => controller.UserName.Length > 0);
        int balance = controller.Balance;

        controller.Do("end_on_item_click", controller.shop.GetItemById(ServicesTests.Coins2000));
        // A new orderId each run keeps every receipt distinct.
        Unibiller.CompletePurchaseForTest(ServicesTests.Coins2000, "{\"orderId\":\"" + Guid.NewGuid() + "\",\"productId\":\"" + ServicesTests.Coins2000 + "\"}");

        // Coins are credited at once while the block sends the receipt; RunUntil then steps frames
        // with real pauses until the backend's reply brings AppShopReady and the stored receipt is
        // gone.
        Assert.Equal(balance + 2000, controller.Balance);
        Assert.IsType<AppShopSendReceipt>(controller.Active);
        Assert.Equal(ServicesTests.Coins2000, new ReceiptCollection()[0].ItemId);
        Assert.True(Scene.RunUntil(() => controller.Active is AppShopReady));
        Assert.Equal(0, new ReceiptCollection().Count);
    }
}
