// Profile, local statistics, options and rules: the blocks as MainGameController registers them,
// driven through the project's own assigners and views on GameObjects; the test clicks as the
// player would.
using System.Collections.Generic;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Each UI element is a component on a fresh GameObject of its own, so view fields can be wired
    /// one by one without a prefab.
    /// </summary>
    internal static T Ui<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    internal static Text[] Texts(int count)
    {
        Text[] texts = new Text[count];
        for (int i = 0; i < count; i++)
        {
            texts[i] = Ui<Text>("text" + i);
        }
        return texts;
    }

    /// <summary>The lobby canvas: LobbyController with its LobbyAssigner.</summary>
    internal static LobbyController Lobby()
    {
        // The lobby view's fields are filled with dummies before LobbyAssigner is added; one
        // Animation object fills all four animation fields.
        GameObject go = new GameObject("Lobby");
        LobbyController view = go.AddComponent<LobbyController>();
        view.texts = Texts(8);
        view.mailNotificationsImage = Ui<ShowMessage>("mail");
        view.mailNotificationsText = Ui<Text>("mailText");
        view.gameName = Ui<ShowMessage>("name");
        view.buttonPlayWithFriends = Ui<ShowMessage>("friendsBtn");
        view.singleBtn = view.multiBtn = view.downUI = view.topUI = Ui<Animation>("anim");
        go.AddComponent<LobbyAssigner>();
        return view;
    }

    /// <summary>
    /// The canvas starts disabled, so an enabled canvas in an assertion shows that the activator
    /// named by nameCanvas was switched on by the logic.
    /// </summary>
    internal static Canvas Canvas(string name)
    {
        GameObject go = new GameObject(name + "Canvas");
        Canvas canvas = go.AddComponent<Canvas>();
        canvas.enabled = false;
        CanvasActivatorController activator = go.AddComponent<CanvasActivatorController>();
        activator.mainCanvas = canvas;
        activator.nameCanvas = name;
        return canvas;
    }

    /// <summary>
    /// The profile view gets five local-statistic texts and an empty texts array, and
    /// ProfileAssigner is added last, after every field is set.
    /// </summary>
    private static ProfileView Profile()
    {
        GameObject go = new GameObject("Profile");
        ProfileView view = go.AddComponent<ProfileView>();
        view.loaderSuits = Ui<ShowMessage>("loader");
        view.statGameCount = Ui<Text>("games");
        view.statWinCount = Ui<Text>("wins");
        view.statLoseCount = Ui<Text>("loses");
        view.statWinStrips = Ui<Text>("strips");
        view.statWinPercent = Ui<Text>("percent");
        view.localStatTexts = Texts(5);
        view.texts = Texts(0);
        view.balanceInfo = Ui<Text>("balance");
        view.ticketsInfo = Ui<Text>("tickets");
        view.profileName = Ui<Text>("name");
        view.avatar = Ui<Image>("avatar");
        go.AddComponent<ProfileAssigner>();
        return view;
    }

    /// <summary>A system message (SystemMessageController) of the given type, with extra views beside it.</summary>
    internal static SystemMessageController Message(string type, GameObject go = null)
    {
        // When a GameObject is passed in, the message parts are added to it, so a view such as
        // OptionsController shares one object and one transform scale with the message; msgType
        // names which message this is.
        go = go ?? new GameObject(type);
        go.AddComponent<ShowMessage>();
        SystemMessageController message = go.AddComponent<SystemMessageController>();
        message.bg = Ui<Image>("bg");
        message.buttons = new Button[0];
        message.texts = new Text[0];
        message.msgText = Ui<Text>("msg");
        go.AddComponent<SystemMessageAssigner>().msgType = type;
        return message;
    }

    private static OptionsItem Item(string name)
    {
        OptionsItem item = Ui<OptionsItem>(name);
        item.name = Ui<Text>("name");
        item.state = Ui<Text>("state");
        item.knobe = Ui<Image>("knob");
        item.positions = new[] { Ui<Transform>("off"), Ui<Transform>("on") };
        // The "on" position sits at x = 1 and "off" at the origin, so the knob's position shows
        // which side it moved to.
        item.positions[1].position = new Vector3(1, 0, 0);
        return item;
    }

    private static MainGameController Controller(GameMainLogic logic)
    {
        // The logic's controller is cast so the tests can set and read MainGameController's
        // counters and settings directly.
        return (MainGameController)logic.Controller;
    }

    /// <summary>A view beside an assigner that stands for a canvas whose art the project does not ship.</summary>
    internal class Page : GameComponentBase
    {
        /// <summary>
        /// Records each Show call, so the test can count how often the rules page was opened.
        /// </summary>
        public readonly List<string> shown = new List<string>();
        public override event DLogicEvent OnResult;

        public override void Show(params object[] args) { shown.Add("Show"); }
        /// <summary>
        /// Raises OnResult directly, so it may only be called after the assigner beside it has
        /// subscribed; the button name travels as the single argument of "EventOnBtnClicked".
        /// </summary>
        public void Click(string button) { OnResult(this, new LogicEventArgs("EventOnBtnClicked", new object[] { button })); }
    }

    [Fact]
    public void TheLobbyProfileButtonShowsBalanceNameAndLocalStatisticsAndEscapeGoesBack()
    {
        MainGameController controller = Controller(Scene.StartMain());
        LobbyController lobby = Lobby();
        Canvas canvas = Canvas("profile");
        ProfileView profile = Profile();
        // One frame runs after every object above exists and before any click.
        Scene.Frames(1);
        // The values are set after that frame and before the click, so the profile must read them
        // when it opens.
        controller.Balance = 120;
        controller.Tickets = 3;
        controller.UserName = "Ann";
        controller.GameCount = 4;
        controller.WinCount = 3;
        controller.LoseCount = 1;
        controller.WinStrips = 2;
        controller.WinPercent = 75;

        lobby.OnBtnClick("profile");

        Assert.IsType<ProfileBlock>(controller.Active);
        Assert.True(canvas.enabled);
        Assert.Equal(new[] { "120", "3", "Ann" }, new[] { profile.balanceInfo.text, profile.ticketsInfo.text, profile.profileName.text });
        // WinPercent 75 is shown as "75%", the other counts as plain numbers.
        Assert.Equal(new[] { "4", "3", "1", "2", "75%" }, new[] { profile.statGameCount.text, profile.statWinCount.text,
            profile.statLoseCount.text, profile.statWinStrips.text, profile.statWinPercent.text });

        profile.OnBtnClick("escape");

        Assert.IsType<LobbyBlock>(controller.Active);
        Assert.False(canvas.enabled);
    }

    [Fact]
    public void ProfileButtonsOpenTheShopOnTheirTabAndKeepTheCanvasOnlyForAccounts()
    {
        MainGameController controller = Controller(Scene.StartMain());
        LobbyController lobby = Lobby();
        Canvas canvas = Canvas("profile");
        ProfileView profile = Profile();
        SystemMessageController stat = Message("local_stat");
        Scene.Frames(1);
        lobby.OnBtnClick("profile");

        profile.OnBtnClick("player_info");
        // Ten frames of 0.1 s, one second of scene time, let the statistics message grow to full
        // scale.
        Scene.Frames(10, 0.1f);
        Assert.Equal("STATISTICS", stat.msgText.text);
        Assert.Equal(Vector3.one, stat.transform.localScale);
        profile.OnBtnClick("close_local_stat");
        Scene.Frames(5, 0.1f);
        // After the close button, five such frames take it back to zero scale.
        Assert.Equal(Vector3.zero, stat.transform.localScale);

        profile.OnBtnClick("accounts");
        // "accounts" switches to registration but leaves the profile canvas on.
        Assert.IsType<AppRegistrationInit>(controller.Active);
        Assert.True(canvas.enabled);

        // Back in the profile state, so the next button starts from the same place.
        controller.SetActiveLogic("profile");
        profile.OnBtnClick("add_tickets");
        Assert.IsType<AppShopInit>(controller.Active);
        // "add_tickets" opens the shop with its tab saved under "save_shop_category" and turns the
        // profile canvas off.
        Assert.Equal("tickets", PlayerPrefs.GetString("save_shop_category", ""));
        Assert.False(canvas.enabled);
    }

    [Fact]
    public void GameOverCountsGamesWinsLossesStripAndPercent()
    {
        MainGameController controller = Controller(Scene.StartMain());
        Scene.Frames(1);
        // Seat 0 is the human and seat 1 the AI; the decks are empty, as only the game result is
        // used here.
        controller.players = new List<IPlayer> { new HumanPlayer("me", 0, new Deck()), new ProAIPlayer("ai", 1, new Deck()) };

        foreach (int winner in new[] { 0, 0, 1 })
        {
            // Each pass scores one game, with the winner's seat first in the single entry.
            controller.playersDone = new List<int[]> { new[] { winner, 1 } };
            controller.SetActiveLogic("gameover");
        }

        // Winners 0, 0 and 1 give GameCount 3, WinCount 2, LoseCount 1, WinStrips 0 because the
        // last game broke the run, and WinPercent 66 from 2 * 100 / 3 with the fraction dropped.
        Assert.Equal(new[] { 3, 2, 1, 0, 66 }, new[] { controller.GameCount, controller.WinCount, controller.LoseCount,
            controller.WinStrips, controller.WinPercent });
    }

    [Fact]
    public void OptionsShowTheSavedValuesAndEachButtonFlipsOneSetting()
    {
        MainGameController controller = Controller(Scene.StartMain());
        LobbyController lobby = Lobby();
        GameObject go = new GameObject("lobby_options");
        OptionsController options = go.AddComponent<OptionsController>();
        options.soundOptions = Item("sound");
        options.actionButtonOptions = Item("action");
        options.drawOptions = Item("draw");
        options.turnOptions = Item("turn");
        options.filterOptions = Item("filters");
        // The message parts go onto the options object itself, so its localScale is the one the
        // show and hide steps change.
        Message("lobby_options", go);
        // Only these two keys are set beforehand; the first assertion shows what the other three
        // start as.
        PlayerPrefs.SetInt("sound_check", 0);
        PlayerPrefs.SetInt("from_or_under", 0);
        Scene.Frames(1);

        lobby.OnBtnClick("options");
        Scene.Frames(10, 0.1f);

        Assert.IsType<OptionsBlock>(controller.Active);
        Assert.Equal(new[] { "OFF", "TO RIGHT", "ON", "TO THE RIGHT", "ON" }, new[] { options.soundOptions.state.text,
            options.actionButtonOptions.state.text, options.drawOptions.state.text, options.turnOptions.state.text, options.filterOptions.state.text });

        // Each button flips its own setting once, in the same order as the items checked.
        foreach (string button in new[] { "sound", "action_button", "draw", "turn", "filters" })
        {
            lobby.OnBtnClick(button);
        }

        Assert.Equal(new[] { "ON", "TO LEFT", "OFF", "TO THE LEFT", "OFF" }, new[] { options.soundOptions.state.text,
            options.actionButtonOptions.state.text, options.drawOptions.state.text, options.turnOptions.state.text, options.filterOptions.state.text });
        // Every flip is written to its PlayerPrefs key at once, while the options screen is still
        // open.
        Assert.Equal(new[] { 1, 0, 0, 1, 0 }, new[] { PlayerPrefs.GetInt("sound_check"), PlayerPrefs.GetInt("action_button_place"),
            PlayerPrefs.GetInt("draw_result"), PlayerPrefs.GetInt("from_or_under"), PlayerPrefs.GetInt("save_filters") });
        // The turn knob ends at the "on" position set up in Item.
        Assert.Equal(options.turnOptions.positions[1].position, options.turnOptions.knobe.transform.position);

        lobby.OnBtnClick("escape");
        Scene.Frames(5, 0.1f);
        Assert.IsType<LobbyBlock>(controller.Active);
        // Escape returns to the lobby and the hide shrinks the options object to zero scale.
        Assert.Equal(Vector3.zero, go.transform.localScale);
    }

    [Fact]
    public void WithTheDrawOptionOnAGameWhereBothFinishHasNoLoser()
    {
        MainGameController controller = Controller(Scene.StartMain());
        Scene.Frames(1);
        controller.players = new List<IPlayer> { new HumanPlayer("me", 0, new Deck()), new ProAIPlayer("ai", 1, new Deck()) };
        // Seat 1 finishes first and seat 0 second, both entries with the same second value.
        controller.playersDone = new List<int[]> { new[] { 1, 3 }, new[] { 0, 3 } };

        controller.DrawResult = true;
        controller.SetActiveLogic("gameover");
        // With the draw option on, neither player is the durak (-1) and no loss is counted.
        Assert.Equal(-1, controller.DurakPlayerIndex);
        Assert.Equal(0, controller.LoseCount);

        controller.DrawResult = false;
        controller.SetActiveLogic("gameover");
        Assert.Equal(0, controller.DurakPlayerIndex);
        // With it off, seat 0, which finished last, becomes the durak; LoseCount 1 also shows the
        // first run added no loss.
        Assert.Equal(1, controller.LoseCount);
    }

    [Fact]
    public void WithoutSavedFiltersTheLobbyResetsTheMultiplayerFilter()
    {
        MainGameController controller = Controller(Scene.StartMain());
        LobbyController lobby = Lobby();
        Scene.Frames(1);
        controller.MultiplayerFilter = "bets:100_players:2_cards:36_game:1,0_mode:1,0";
        // A narrowed filter with SaveFilters off checks the reset on entering the money games.
        controller.SaveFilters = false;

        lobby.OnBtnClick("multiplayer");

        Assert.IsType<MoneyGameLogic>(controller.Active);
        // The reset filter lists every bet from 25 to 10000 and 2 to 4 players.
        Assert.StartsWith("bets:25,50,100,250,500,1000,2500,5000,10000_players:2,3,4", controller.MultiplayerFilter);
        // 8 matches the index of the last of the nine bets in the reset filter.
        Assert.Equal(8, PlayerPrefs.GetInt("rightEdgeIndex"));
    }

    [Fact]
    public void RulesOpenFromTheProfileAndEscapeReturnsToIt()
    {
        MainGameController controller = Controller(Scene.StartMain());
        LobbyController lobby = Lobby();
        Canvas profileCanvas = Canvas("profile");
        Profile();
        Canvas rulesCanvas = Canvas("rules");
        // RulesController builds its page from prefabs (Resources "E25", "H50"...) that the
        // project does not ship, so a page view stands beside the project's RulesAssigner.
        GameObject go = new GameObject("Rules");
        Page page = go.AddComponent<Page>();
        go.AddComponent<RulesAssigner>();
        Scene.Frames(1);
        // The rules button sits on the profile, so the profile is opened first.
        lobby.OnBtnClick("profile");

        ((ProfileView)Object.FindObjectOfType(typeof(ProfileView))).OnBtnClick("rules");

        Assert.IsType<RulesBlock>(controller.Active);
        // Opening the rules shows the page once and swaps which canvas is on.
        Assert.Equal(new[] { "Show" }, page.shown);
        Assert.True(rulesCanvas.enabled);
        Assert.False(profileCanvas.enabled);

        // Escape on the page goes back through RulesAssigner to the profile, not to the lobby.
        page.Click("escape");

        Assert.IsType<ProfileBlock>(controller.Active);
        Assert.False(rulesCanvas.enabled);
        Assert.True(profileCanvas.enabled);
    }
}
