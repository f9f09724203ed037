// The rules the single game rests on, each through the block MainGameController registers for it,
// on a fixed deal: which card beats which, who attacks first, MaxCountCard, the AI's choices, and
// the order of seats in SwitchPlayerBlock.
using System.Collections.Generic;
using System.Linq;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test lays a fixed deal with Deal, may put cards on the table with Attack, then activates
/// one named block of the controller and checks its fields, active block and recorded events. The
/// controller comes from a freshly started main scene switched to single mode. K builds cards from
/// short names, so tests and deals agree on ids, and Held returns the very Card objects the
/// controller holds, because flags such as IsTrumpCard are set on those. Blocks that act after a
/// pause get a single two-second frame.
/// </summary>
public class SingleGameRulesTests
{
    private readonly MainGameController c;
    /// <summary>
    /// Each entry is the event name, a space, then the arguments joined by spaces, cards written by
    /// CardId, so an event with no arguments reads like "on_drop_refresh ".
    /// </summary>
    private readonly List<string> events = new List<string>();

    public SingleGameRulesTests()
    {
        // xunit makes a new instance for each test, so each test gets its own fresh scene.
        c = (MainGameController)Scene.StartMain().Controller;
        Scene.Frames(1);
        c.MainGameMode = MainGameController.GameMode.Single;
        c.OnGlobalEvent += (sender, e) => events.Add(e.EventName + " " + string.Join(" ", e.Args.Select(a => a is Card ? ((Card)a).CardId : "" + a)));
    }

    /// <summary>"6C", "10H", "AS"; "XB"/"XR" are the black and red jokers. Ids as CardsGenerator gives them.</summary>
    private static Card K(string name)
    {
        // Suit is the index of the last character in "CDHSBR" and value the index of the rest:
        // "10H" gives suit 2, value 8, id "card_2_8"; "XR" gives suit 5, value 13.
        int suit = "CDHSBR".IndexOf(name[name.Length - 1]);
        int value = new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A", "X" }.ToList().IndexOf(name.Substring(0, name.Length - 1));
        return new Card(suit, value, "card_" + suit + "_" + value);
    }

    private Card Held(string name)
    {
        // Searches hands, then the deck, then the table's attack cards, never defense cards; First
        // throws if no card has the id.
        return c.hands.Concat(new[] { c.deck }).SelectMany(d => d.cards).Concat(c.tableCards.tablePair.Select(p => p.attackCard)).First(x => x.CardId == K(name).CardId);
    }

    /// <summary>Seat 0 human, the rest ProAIPlayer; the deck (trump card last) is marked by InitTrumpBlock.</summary>
    private void Deal(string deck, params string[] hands)
    {
        // Every collection is replaced so nothing carries over from the scene's own game or an
        // earlier Deal in the same test.
        c.deck = new Deck();
        c.drop = new Deck();
        c.tableCards = new ru.evrevex.durak.Table();
        c.queueAttackCards = new Queue<Card>();
        c.playersDone = new List<int[]>();
        c.hands = new List<Deck>();
        c.players = new List<IPlayer>();
        c.problemSuits = new List<Dictionary<Card.CardSuits, int>>();
        c.CountPlayers = hands.Length;
        foreach (string name in deck.Split(' '))
        {
            c.deck.Add(K(name));
        }
        for (int i = 0; i < hands.Length; i++)
        {
            Deck hand = new Deck();
            // RemoveEmptyEntries lets an empty string stand for an empty hand, as in "6C
            // 7C|6D||6H".
            foreach (string name in hands[i].Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                hand.Add(K(name));
            }
            c.hands.Add(hand);
            c.players.Add(i == 0 ? new HumanPlayer("YOU", 0, hand) : new ProAIPlayer("Player" + i, i, hand));
            // Each seat starts with a zero count for each of the four plain suits.
            c.problemSuits.Add(new[] { global::ru.evrevex.durak.Card.CardSuits.clubs, global::ru.evrevex.durak.Card.CardSuits.diamonds, global::ru.evrevex.durak.Card.CardSuits.hearts, global::ru.evrevex.durak.Card.CardSuits.spades }.ToDictionary(s => s, s => 0));
        }
        // Events are cleared after the trump is set, so tests see only those of the block they
        // activate.
        c.SetActiveLogic("inittrump");
        events.Clear();
    }

    /// <summary>Seat attacker has laid the cards given; seat defender is to answer.</summary>
    private void Attack(int attacker, int defender, params string[] table)
    {
        c.CurrentPlayerIndex = attacker;
        c.CurrentPlayer = c.players[attacker];
        c.ReflectPlayerIndex = defender;
        c.reflectPlayer = c.players[defender];
        // The attacker is also the stop seat.
        c.StopPlayerIndex = attacker;
        foreach (string pair in table)
        {
            string[] cards = pair.Split('+');
            TablePair tp = new TablePair(K(cards[0]));
            // Only the attack card is flagged, against the trump Deal set, so Deal must come
            // first; "8S+9S" is 8S beaten by 9S.
            tp.attackCard.IsTrumpCard = tp.attackCard.SuitCard == c.mainTrumpCard.SuitCard;
            if (cards.Length > 1)
            {
                tp.defenseCard = K(cards[1]);
            }
            c.tableCards.Add(tp);
        }
    }

    [Theory]
    [InlineData("6H", "6C", "7C", true)]
    [InlineData("6H", "7C", "6C", false)]
    [InlineData("6H", "AC", "6H", true)]
    [InlineData("6H", "6H", "AC", false)]
    [InlineData("6H", "6C", "7D", false)]
    [InlineData("6H", "AH", "XR", true)]
    [InlineData("6H", "AS", "XB", true)]
    [InlineData("6H", "6H", "XB", false)]
    [InlineData("6S", "KD", "XB", true)]
    public void TheDefenderBeatsWithAHigherCardOfTheSuitATrumpOrTheJokerOfTheColour(string trump, string attack, string defense, bool beats)
    {
        // The deck is the trump alone and seat 1 holds only the defense card; for example, with
        // hearts trump, 7C beats 6C and XB beats AS.
        Deal(trump, "2C", defense);
        Attack(0, 1, attack);

        c.SetActiveLogic("defenseblock");
        Scene.Frames(1, 2f);

        Assert.Equal(beats ? K(defense).CardId : null, c.tableCards[0].defenseCard == null ? null : c.tableCards[0].defenseCard.CardId);
        // A defender that cannot beat takes, and the attack card stays unanswered.
        Assert.Equal(!beats, c.ReflectPlayerTake);
    }

    [Fact]
    public void TheTrumpIsTheLowestCardOfTheDeckThatIsNoJokerAndMarksTheJokerOfItsColour()
    {
        // The trump falls to 7S; spades are trump, so seat 0's XB and 8S are marked and seat 1's
        // XR and 8H are not.
        Deal("6C 7S XR", "XB 8S", "XR 8H");

        Assert.Equal(K("7S").CardId, c.mainTrumpCard.CardId);
        Assert.True(Held("XB").IsTrumpCard);
        Assert.True(Held("8S").IsTrumpCard);
        Assert.False(c.hands[1].cards.Any(x => x.IsTrumpCard));
        Assert.Equal(K("7S").CardId, PlayerPrefs.GetString("saved_trump_card"));
    }

    [Theory]
    [InlineData("8H 9C", "6H 7C", "9C", -1, true, 1, "6H")]
    [InlineData("6S 9C", "KS 7C", "9D", -1, true, 0, null)]
    [InlineData("8H", "KH", "9C", 1, true, 2, null)]
    [InlineData("8H", "KH", "9C", 1, false, 0, null)]
    [InlineData("8H", "KH", "9C", 0, false, 2, null)]
    public void TheLowestTrumpAttacksFirstAndAfterAGameTheSeatNextToTheLoser(string human, string ai1, string ai2, int durak, bool fromOrUnder, int first, string shown)
    {
        // With hearts trump, seat 1's 6H opens the first row; in the second, nobody holds a heart
        // and seat 0 starts showing nothing; after a game, loser 1 gives seat 2 or seat 0 by
        // FromOrUnder, and loser 0 with false gives seat 2.
        Deal("2H", human, ai1, ai2);
        c.DurakPlayerIndex = durak;
        c.FromOrUnder = fromOrUnder;
        c.IsFirstDraw = true;

        c.SetActiveLogic("initfirstplayer");

        Assert.Equal(first, c.CurrentPlayerIndex);
        Assert.Same(c.players[first], c.currentPlayer);
        Assert.Equal(shown == null ? new string[0] : new[] { "on_player_trump_card_show " + first + " " + K(shown).CardId }, events.Where(e => e.StartsWith("on_player_trump_card_show")));
        // A shown trump holds the block in InitFirstPlayerBlock; otherwise play goes straight to
        // AttackStepBlock.
        Assert.IsType(shown == null ? typeof(AttackStepBlock) : typeof(InitFirstPlayerBlock), c.Active);
    }

    [Theory]
    [InlineData(7, true, 5)]
    [InlineData(7, false, 6)]
    [InlineData(3, true, 3)]
    public void AtMostSixCardsAndFiveBeforeTheFirstDropButNoMoreThanTheDefenderHolds(int defenderCards, bool firstDrop, int max)
    {
        // Seat 1 defends with 7 or 3 cards: 5 before the first drop, 6 after, and 3 when it holds
        // only three.
        Deal("2H 3H 4H 5H", "6C 7C", string.Join(" ", new[] { "6D", "7D", "8D", "9D", "10D", "JD", "QD" }.Take(defenderCards)));
        c.IsFirstDrop = firstDrop;
        c.IsFirstDraw = true;
        c.CurrentPlayerIndex = 0;
        c.CurrentPlayer = c.players[0];

        c.SetActiveLogic("initcurrentplayer");

        Assert.Equal(max, c.MaxCountCard);
        Assert.Equal(max, PlayerPrefs.GetInt("max_count_card"));
        Assert.IsType<AttackStepBlock>(c.Active);
    }

    [Fact]
    public void TheAIOpensWithItsLowestPairAndKeepsItsTrump()
    {
        // 2H is last, so hearts are trump; seat 1 attacks holding 6C and 6D, and a six opens
        // rather than the trump 7H.
        Deal("2S 3S 4S 5S 2C 3C 4C 5C 2D 3D 4D 5D 3H 2H", "AC", "KS 6C 7H 6D");
        Attack(1, 0);

        c.SetActiveLogic("attackblock");
        Scene.Frames(1, 2f);

        Assert.IsType<DefenseStepBlock>(c.Active);
        Assert.Equal(global::ru.evrevex.durak.Card.CardValues.six, c.tableCards[0].attackCard.ValueCard);
    }

    [Fact]
    public void TheAIHoldsBackATrumpItCouldThrowInWhileTheDeckLasts()
    {
        // Seat 1 could throw in 9H after 9S but keeps it, so the seat switches, its two cards
        // stay, and the beaten pair goes to the drop.
        Deal("2H 3H 4H 5H", "AC", "9H KC");
        Attack(1, 0, "8S+9S");

        c.SetActiveLogic("attackblock");
        Scene.Frames(1, 2f);

        Assert.IsType<SwitchPlayerBlock>(c.Active);
        Assert.Equal(2, c.hands[1].Count);
        Assert.Equal(2, c.drop.Count);
    }

    [Fact]
    public void TheAIBeatsWithItsLowestCardThatBeatsSparingTheTrump()
    {
        // Against 6C, seat 1 answers with 7C, not KC or the trump 6H.
        Deal("2H 3H 4H 5H", "", "KC 6H 7C");
        Attack(0, 1, "6C");

        c.SetActiveLogic("defenseblock");
        Scene.Frames(1, 2f);

        Assert.Equal(K("7C").CardId, c.tableCards[0].defenseCard.CardId);
    }

    [Fact]
    public void TheAITransfersWithACardOfTheRankAndShowsATrumpOfTheRankAsATicket()
    {
        // With 6D seat 1 transfers, becoming attacker with seat 0 defending; in the second deal
        // the trump 6H is shown as a ticket, so no card is added and seat 0 still defends.
        Deal("2H 3H 4H 5H", "8C 9C", "6D 7C");
        Attack(0, 1, "6C");

        c.SetActiveLogic("defensetransferableblock");
        Scene.Frames(1, 2f);

        Assert.IsType<DefenseStepTransferableBlock>(c.Active);
        Assert.Same(c.players[0], c.reflectPlayer);
        Assert.Same(c.players[1], c.currentPlayer);
        Assert.Equal(new[] { K("6C").CardId, K("6D").CardId }, c.tableCards.tablePair.Select(p => p.attackCard.CardId));

        Deal("2H 3H 4H 5H", "8C 9C", "6H 7C");
        Attack(0, 1, "6C");
        c.SetActiveLogic("defensetransferableblock");
        Scene.Frames(1, 2f);

        Assert.Contains("on_player_trump_card_show 1 " + K("6H").CardId, events);
        Assert.True(Held("6H").IsUsedAsTicket);
        c.Active.Do("end_show_player_trump_card");
        Assert.Same(c.players[0], c.reflectPlayer);
        Assert.Single(c.tableCards.tablePair);
    }

    [Theory]
    [InlineData(false, 1, "6C 7C|6D|6S|6H", "2")]
    [InlineData(true, 1, "6C 7C|6D|6S|6H", "2,3")]
    [InlineData(false, 3, "6C 7C|6D|6S|6H", "0")]
    [InlineData(true, 1, "6C 7C|6D||6H", "3")]
    public void AfterAPassTheNextSeatThrowsInSkippingTheDefenderEmptyHandsAndWithoutTheThrowInRuleTheDefendersPartner(bool allThrowIn, int defender, string hands, string attackers)
    {
        Deal("2H 3H 4H 5H", hands.Split('|'));
        c.AllPlayersThrowIn = allThrowIn;
        // The defender is attacked by the seat before it: defender 1 by seat 0, defender 3 by seat
        // 2.
        int first = (defender + 3) % 4;
        Attack(first, defender, "8S+9S");
        List<int> order = new List<int>();

        c.SetActiveLogic("switchplayerblock");
        // Each pass either gives the attack to another seat, recorded here, or leaves
        // AttackStepBlock, which ends the loop.
        while (c.Active is AttackStepBlock)
        {
            order.Add(c.currentPlayer.PlayerIndex);
            c.SetActiveLogic("switchplayerblock");
        }

        Assert.Equal(attackers, string.Join(",", order));
        // The beaten pair goes to the drop, and a drop refresh is raised with no arguments.
        Assert.Equal(2, c.drop.Count);
        Assert.Contains("on_drop_refresh ", events);
    }
}
