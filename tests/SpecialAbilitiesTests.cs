// Special abilities of online games (drop, opponents' cards, top card): the rules of the controller
// that a server-driven game (OnlineTests) does not reach; the tests hand the replies to the
// controller as PhotonMultiplayerController does (QueuePut), in the form the code parses:
// buy "21|result|id|tickets", refresh "22|result|id|seat|...|cards".
using System.Collections.Generic;
using System.Linq;
using ru.evrevex.durak;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SpecialAbilitiesTests
{
    /// <summary>
    /// Delegates to MenuTests.Ui.
    /// </summary>
    private static T Ui<T>(string name) where T : Component
    {
        return MenuTests.Ui<T>(name);
    }

    /// <summary>
    /// dynamic lets one helper fill the same-named fields on each of the three ability view types;
    /// it returns the same view so calls can nest inline.
    /// </summary>
    private static T Ability<T>(T view) where T : MonoBehaviour
    {
        dynamic v = view;
        v.abilityImage = Ui<Image>("image");
        v.ticketPriceObj = new GameObject("price");
        v.greenContur = Ui<Image>("contur");
        v.headerText = Ui<Text>("header");
        v.button = Ui<Button>("button");
        return view;
    }

    /// <summary>
    /// Gives every field the view reads an empty or stub object; SpecialAbilitiesAssigner is added
    /// last, once all of them are set.
    /// </summary>
    internal static SpecialAbilitiesView View()
    {
        GameObject go = new GameObject("SpecialAbilities");
        SpecialAbilitiesView view = go.AddComponent<SpecialAbilitiesView>();
        view.mainCanvas = Ui<Canvas>("canvas");
        view.mainButton = Ui<Button>("main").gameObject;
        view.mainButton.AddComponent<ShowMessage>();
        view.tableCardsPanel = new GameObject("table");
        view.tableContent = Ui<TableCardsInfoView>("content");
        // All four suit arrays share one empty array.
        view.tableContent.clubs = view.tableContent.diamonds = view.tableContent.hearts = view.tableContent.spades = new GameObject[0];
        view.tableContent.tableLineForHide = new GameObject[0];
        view.mainPlayersSwitchContainer = new GameObject("switch");
        view.playersSwitchButtons = new[] { new GameObject("p1"), new GameObject("p2"), new GameObject("p3") };
        view.playersSwitchButtonsText = MenuTests.Texts(3);
        view.playersSwitchButtonsImage = new[] { Ui<Image>("i1"), Ui<Image>("i2"), Ui<Image>("i3") };
        view.textToLocalization = new Text[0];
        view.infoAnim = Ui<Animation>("anim");
        view.bg = Ui<Image>("bg");
        view.bg.gameObject.AddComponent<Canvas>();
        view.getDropView = Ability(Ui<GetDropView>("drop"));
        view.getOpponentCardsView = Ability(Ui<GetOpponentCardsView>("opponents"));
        GetTopCardView top = Ability(Ui<GetTopCardView>("top"));
        top.content = new GameObject("topContent");
        // One sprite for each of the four suit indexes.
        top.suits = Enumerable.Range(0, 4).Select(i => Sprite.Create(null, new Rect(), new Vector2())).ToArray();
        top.suitImage = new[] { Ui<Image>("suit") };
        top.valueText = new[] { Ui<Text>("value") };
        view.getTopCardView = top;
        go.AddComponent<SpecialAbilitiesAssigner>();
        return view;
    }

    private static List<string> Sent(MainGameController controller)
    {
        // Turns queued requests into their string form and clears the queue, so each call sees
        // only requests made since the last one.
        List<string> sent = controller.socketRequestQueue.Select(c => c.ToRequest()).ToList();
        controller.socketRequestQueue.Clear();
        return sent;
    }

    /// <summary>A controller from the start with a deck, as InitMultiplayer leaves it, abilities on as after a deal.</summary>
    private static SpecialAbilitiesController Abilities(out MainGameController controller, int players = 2)
    {
        // Started and run for a frame, with the card table loaded, before the deck is replaced by
        // a single card.
        controller = (MainGameController)Scene.StartMain().Controller;
        SingleGame.CardTable();
        Scene.Frames(1);
        controller.deck = new Deck();
        controller.deck.Add(new Card(0, 5, "card_0_5"));
        SpecialAbilitiesController abilities = new SpecialAbilitiesController(controller, players);
        controller.specAbilitiesController = abilities;
        // Abilities are active and not yet refreshed, as after a deal.
        abilities.SetActiveAbility(true);
        abilities.IsRefreshToFalse();
        return abilities;
    }

    [Fact]
    public void ClicksNeedAnActiveAbilityAndEnoughTicketsAndRefreshOnlyWhatIsNotRefreshed()
    {
        SpecialAbilitiesController abilities = Abilities(out MainGameController controller);
        List<string> shown = new List<string>();
        controller.OnGlobalEvent += (s, e) => { if (e.EventName == "on_sa_view_refresh") shown.Add((string)e.Args[0]); };
        controller.Tickets = 1;

        // With one ticket, ability 2 and the unknown id 7 send nothing, while ability 0 sends the
        // buy request "21|01|0".
        abilities.OnSpecAbilitiesClick(2);
        abilities.OnSpecAbilitiesClick(7);
        Assert.Empty(Sent(controller));

        abilities.OnSpecAbilitiesClick(0);
        Assert.Equal(new[] { "21|01|0" }, Sent(controller));

        // A purchased ability sends a refresh "22|1"; once refreshed, a click sends nothing and
        // only shows the view.
        abilities.abilities[1].IsPurchased = true;
        abilities.OnSpecAbilitiesClick(1);
        Assert.Equal(new[] { "22|1" }, Sent(controller));
        abilities.abilities[1].IsRefreshed = true;
        abilities.OnSpecAbilitiesClick(1);
        Assert.Empty(Sent(controller));
        Assert.Equal(new[] { "GetOpponentCards" }, shown);

        abilities.SetActiveAbility(false);
        // Inactive abilities ignore clicks: no further view event is raised.
        abilities.OnSpecAbilitiesClick(1);
        Assert.Single(shown);
    }

    [Fact]
    public void ARefusedBuyOnlyUpdatesTicketsAndWithAnEmptyDeckEndsTheTopCard()
    {
        SpecialAbilitiesController abilities = Abilities(out MainGameController controller);
        controller.Tickets = 9;

        // A refused buy, result 0, sets tickets to the reply's 4 without purchasing or sending
        // anything; the reply with code 99 changes nothing observed here.
        abilities.QueuePut("21|0|0|4");
        abilities.QueuePut("99|1|0|4");
        Scene.Frames(2);
        Assert.Equal(4, controller.Tickets);
        Assert.False(abilities.abilities[0].IsPurchased);
        Assert.Empty(Sent(controller));

        // With the deck empty, even a refused buy of ability 2 turns the top card off, while
        // ability 0 stays active.
        controller.deck.RemoveAt(0);
        abilities.QueuePut("21|0|2|4");
        Scene.Frames(1);
        Assert.False(((SpecialAbility)abilities.abilities[2]).IsActive);
        Assert.True(((SpecialAbility)abilities.abilities[0]).IsActive);
    }

    [Fact]
    public void TheTopCardServesOnceAGameWhileDropAndOpponentsHaveNoLimit()
    {
        SpecialAbilitiesController abilities = Abilities(out MainGameController controller);
        foreach (int id in new[] { 0, 1, 2 })
        {
            abilities.abilities[id].IsPurchased = true;
            // A successful refresh of each ability: seat 0 with card value 14.
            abilities.QueuePut("22|1|" + id + "|0|0|14");
        }
        Scene.Frames(3);

        // After the reset, the top card stays inactive while drop and opponents remain active, and
        // each refreshed flag is cleared.
        abilities.IsRefreshToFalse();

        Assert.Equal(new[] { true, true, false }, abilities.abilities.Values.Select(a => ((SpecialAbility)a).IsActive));
        Assert.False(abilities.abilities[0].IsRefreshed);

        // Clear makes the top card active again with an empty card id.
        abilities.Clear();
        abilities.IsRefreshToFalse();
        Assert.True(((SpecialAbility)abilities.abilities[2]).IsActive);
        Assert.Equal(string.Empty, ((GetTopCardAbility)abilities.abilities[2]).cardId);
    }
}
