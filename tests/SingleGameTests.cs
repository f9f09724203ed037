// The single game through MainGameController as GameMainLogic creates it, with CardsGenerator on a
// GameObject as in the game. SingleGame gives the answers the views would give (TableView,
// HandsController, DeckView, DropView, SystemMessageView, CanvasActivatorController, ads) one frame
// after each on_* event, and plays the human's moves as TableView would apply them; online, the
// scene also holds the Photon controller, AFJsonRpc and the card table (OnlineTests).
using System;
using System.Collections.Generic;
using System.Linq;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using Xunit;

/// <summary>
/// Stands in for the game's views in tests: Answer records each controller event and queues the
/// reply a view would give, Deliver sends those replies on the next round, and HumanMove plays the
/// human's turn by fixed rules. Tests drive it with Play, Step and RunUntil, and can observe the
/// controller at each event through OnEvent.
/// </summary>
public sealed class SingleGame
{
    public readonly MainGameController C;
    /// <summary>
    /// Each event name, followed by its first argument when that is a string, in the order raised;
    /// tests check it with Contains and Last.
    /// </summary>
    public readonly List<string> Events = new List<string>();
    /// <summary>
    /// Replies queued by Answer and sent to the active block one round later by Deliver.
    /// </summary>
    private readonly Queue<object[]> answers = new Queue<object[]>();
    /// <summary>
    /// Cards already reported as placed, so RefreshTable answers each card once; on_table_clear
    /// empties both sets for the next round.
    /// </summary>
    private readonly HashSet<Card> shownAttack = new HashSet<Card>();
    private readonly HashSet<Card> shownDefense = new HashSet<Card>();
    private readonly int seed;
    /// <summary>
    /// Static, so the DurakUtils object is created once for the whole test process, even across
    /// SingleGame instances.
    /// </summary>
    private static bool cardTable;
    /// <summary>
    /// Called for every event before the standard reply is queued, so a test sees the controller's
    /// state at the moment the event was raised.
    /// </summary>
    public Action<string, object[]> OnEvent = delegate { };
    /// <summary>
    /// Runs each round after the human's move and before the frame advances.
    /// </summary>
    public Action Service = delegate { };
    /// <summary>
    /// Seconds of game time per frame, passed to Scene.Frames; the online constructor lowers it to
    /// 0.05.
    /// </summary>
    public float DeltaTime = 1.6f;

    /// <summary>A fresh program start, or (resume) a restart of the program on the saved settings.</summary>
    public SingleGame(int seed = 1, bool resume = false, bool online = false)
    {
        // Seeds the shuffle that Answer imposes on on_deck_refresh, so the same seed deals the
        // same game.
        this.seed = seed;
        GameMainLogic logic;
        if (resume)
        {
            // The engine is reset and PlayerPrefs reloaded before the main scene is built again,
            // so the new controller starts only from what was saved.
            Engine.Reset();
            PlayerPrefs.Reload();
            logic = Program.CreateMainScene().GetComponent<GameMainLogic>();
        }
        else
        {
            logic = Scene.StartMain();
        }
        new GameObject("CardsGenerator").AddComponent<CardsGenerator>();
        if (online)
        {
            // A device of its own for each test, so the servers' per-uuid state starts fresh.
            new GameObject("JsonRpc").AddComponent<AFJsonRpc>();
            AFJsonRpc.uuid = Guid.NewGuid().ToString("N");
            GameObject network = new GameObject("Network");
            network.AddComponent<PhotonMultiplayerController>();
            network.AddComponent<MultiPlayerAssigner>();
            // GetServerCardId in HumanMove depends on this table when the human's cards are sent
            // to the server.
            CardTable();
            DeltaTime = 0.05f;
        }
        C = (MainGameController)logic.Controller;
        // Subscribed before the first frame, so the lobby's events raised on that frame are
        // recorded and answered.
        C.OnGlobalEvent += Answer;
        Scene.Frames(1);
    }

    /// <summary>
    /// Valid only once C.players is set; HumanMove checks for that before reading it.
    /// </summary>
    public IPlayer Human { get { return C.players[C.HumanPlayerIndex]; } }

    /// <summary>DurakUtils (in the game's scene) fills its static card table in Start, once per process.</summary>
    public static void CardTable()
    {
        if (!cardTable)
        {
            cardTable = true;
            new GameObject("utils").AddComponent<DurakUtils>();
        }
    }

    /// <summary>
    /// The message's first element is the event name, and the block that is active at that moment
    /// decides what it does.
    /// </summary>
    public void Send(params object[] message)
    {
        C.Active.Do(message);
    }

    /// <summary>Lobby "single_mode", then the configurator with the UI indexes given.</summary>
    public void Play(int type, int cards, int players, int throwIn)
    {
        // Step delivers the replies to the lobby click, such as end_canvas_activated for the
        // configurator canvas, so the configurator is active before the settings reach it.
        Send("end_button_clicked", new object[] { "single_mode" });
        Step();
        Send("end_set_game_type", new object[] { type });
        Send("end_set_count_cards", new object[] { cards });
        Send("end_set_count_players", new object[] { players });
        Send("end_set_throwin_mode", new object[] { throwIn });
        Send("end_button_clicked", new object[] { "play" });
    }

    /// <summary>Frames with the views' answers and the human's moves until done holds (checked before the human moves).</summary>
    public bool RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            Deliver();
            if (done())
            {
                return true;
            }
            Move();
        }
        return false;
    }

    public void Step()
    {
        Deliver();
        Move();
    }

    private void Deliver()
    {
        // Only the replies queued before this call are sent; replies to events raised by these
        // sends wait for the next round, which keeps each answer one frame after its event.
        int count = answers.Count;
        for (int i = 0; i < count; i++)
        {
            Send(answers.Dequeue());
        }
    }

    private void Move()
    {
        // The human moves only when no reply is pending, so it acts on a settled table, while the
        // service hook and the frame run on every round.
        if (answers.Count == 0)
        {
            HumanMove();
        }
        Service();
        Scene.Frames(1, DeltaTime);
    }

    private void Later(params object[] message)
    {
        answers.Enqueue(message);
    }

    private void Answer(object sender, LogicEventArgs e)
    {
        // For example, on_show_canvas with "configurator" is recorded as "on_show_canvas
        // configurator"; an empty or non-string first argument adds nothing.
        string first = e.Args != null && e.Args.Length > 0 ? e.Args[0] as string : null;
        Events.Add(e.EventName + (first != null ? " " + first : ""));
        OnEvent(e.EventName, e.Args);
        switch (e.EventName)
        {
            case "on_show_canvas":
                // Only these two canvases are answered; other canvases get no reply.
                if (first == "configurator" || first == "single_game")
                {
                    Later("end_canvas_activated");
                }
                break;
            case "on_show_message_and_hide":
                Later("end_message_hide_delay");
                break;
            // game_pause is answered with mod_message_show and the two game-over messages with
            // end_message_show; any other message, such as game_restart, gets no reply.
            case "on_show_message":
                if (first == "game_pause")
                {
                    Later("mod_message_show", new object[0]);
                }
                else if (first == "game_over_single" || first == "game_over_multiplayer")
                {
                    Later("end_message_show", new object[0]);
                }
                break;
            case "on_buttons_enable":
                // The transfer message of a trump: the human shows it as a ticket when offered.
                if (e.Args.Contains("TransferBeat"))
                {
                    Later(e.Args.Contains("TransferTicket") ? "btn_TransferTicket" : "btn_TransferBeat");
                }
                break;
            case "on_show_interstitial":
                // The ad's reply carries null as its one argument.
                Later("end_interstitial_showed", null);
                break;
            case "on_deck_refresh":
                // The test fixes the shuffle, so that each game is the same on every run.
                List<Card> cards = C.deck.cards.OrderBy(c => c.CardId, StringComparer.Ordinal).ToList();
                System.Random random = new System.Random(seed);
                C.deck.cards.Clear();
                C.deck.cards.AddRange(cards.OrderBy(c => random.Next()));
                Later("end_refresh_deck", new object[0]);
                break;
            case "on_hands_draw":
            // All three hand events share one reply.
            case "on_hand_refresh":
            case "on_hand_take_cards":
                Later("end_hands_draw", new object[0]);
                break;
            case "on_deck_fast_refresh":
                Later("end_refresh_fast_deck");
                break;
            case "on_trump_card_refresh":
                Later("end_refresh_trump_card", new object[0]);
                break;
            case "on_player_trump_card_show":
                Later("end_show_player_trump_card");
                break;
            case "on_drop_refresh":
                Later("end_refresh_drop", new object[0]);
                break;
            case "on_table_refresh":
                RefreshTable();
                break;
            case "on_table_fast_refresh":
                // TableView.FastRefresh places the restored cards at once, with no end events.
                foreach (TablePair pair in C.tableCards.tablePair)
                {
                    shownAttack.Add(pair.attackCard);
                    shownDefense.Add(pair.defenseCard);
                }
                break;
            case "on_table_clear":
                // Emptied so the next round's cards count as new.
                shownAttack.Clear();
                shownDefense.Clear();
                break;
        }
    }

    /// <summary>TableView.Refresh: each card new on the table reports the end of its move.</summary>
    private void RefreshTable()
    {
        // HashSet.Add is false for a card already shown, so a repeated refresh answers only new
        // cards. For example, a pair whose attack card was already shown and whose defense card
        // was just placed yields one end_refresh_table_after_defense.
        foreach (TablePair pair in C.tableCards.tablePair)
        {
            if (shownAttack.Add(pair.attackCard))
            {
                Later("end_refresh_table", new object[0]);
            }
            if (pair.defenseCard != null && shownDefense.Add(pair.defenseCard))
            {
                Later("end_refresh_table_after_defense", new object[0]);
            }
        }
    }

    /// <summary>
    /// True when the defense is the same suit with a higher value, a trump against a non-trump, a
    /// card of suit red against diamonds or hearts, or a card of suit black against clubs or
    /// spades. For example, a 9 of hearts beats a 7 of hearts, and a trump against a trump needs
    /// the first clause.
    /// </summary>
    private static bool Beats(Card attack, Card defense)
    {
        return (attack.SuitCard == defense.SuitCard && defense.ValueInt > attack.ValueInt)
            || (defense.IsTrumpCard && !attack.IsTrumpCard)
            || (defense.SuitCard == Card.CardSuits.red && (attack.SuitCard == Card.CardSuits.diamonds || attack.SuitCard == Card.CardSuits.hearts))
            || (defense.SuitCard == Card.CardSuits.black && (attack.SuitCard == Card.CardSuits.clubs || attack.SuitCard == Card.CardSuits.spades));
    }

    /// <summary>The human's moves: lowest card first, throw in a matching non-trump, beat with the lowest card that beats.</summary>
    private void HumanMove()
    {
        // No move before the players exist, or while attack cards are still queued for placing.
        if (C.players == null || C.queueAttackCards.Count > 0)
        {
            return;
        }
        IPlayer human = Human;
        // Non-trumps come first and each group is ascending, so hand[0] is the lowest non-trump,
        // or the lowest trump when only trumps are held.
        List<Card> hand = human.Hand.cards.OrderBy(c => c.IsTrumpCard).ThenBy(c => c.ValueInt).ToList();
        List<TablePair> table = C.tableCards.tablePair;
        bool online = C.MainGameMode == MainGameController.GameMode.Multiplayer;
        if ((C.Active is AttackStepBlock || C.Active is AttackStepMultiplayer) && C.currentPlayer == human && hand.Count > 0)
        {
            // On an empty table the lowest card opens; otherwise the first non-trump of a rank
            // already on the table, as an attack or a defense card, is thrown in.
            Card card = table.Count == 0 ? hand[0] : hand.FirstOrDefault(c => !c.IsTrumpCard && table.Any(p => p.attackCard.ValueCard == c.ValueCard || (p.defenseCard != null && p.defenseCard.ValueCard == c.ValueCard)));
            // With nothing to throw in, or the table at MaxCountCard pairs, the human presses the
            // action button instead.
            if (card == null || table.Count >= C.MaxCountCard)
            {
                Send("btn_ActionButton");
                return;
            }
            // TableView.AddCardToTable; online it also sends the card to the server.
            C.queueAttackCards.Enqueue(card);
            if (online)
            {
                // The card goes into the request collection as command 11 with its server card id.
                C.requestCmdCollection.Add(new object[] { 11, DurakUtils.GetServerCardId(card.CardId) });
            }
            card.Collection.Remove(card);
            C.tableCards.Add(new TablePair(card));
            // Offline, once more than one pair is on the table, the queued attack card ids are
            // saved comma-joined under saved_attack_queue.
            if (table.Count > 1 && !online)
            {
                PlayerPrefs.SetString("saved_attack_queue", string.Join(",", C.queueAttackCards.Select(c => c.CardId)));
                PlayerPrefs.Save();
            }
            // Queues end_refresh_table for the new card, as the view's refresh would.
            RefreshTable();
        }
        else if ((C.Active is DefenseStepBlock || C.Active is DefenseStepTransferableBlock || C.Active is DefenseStepMultiplayer
            || C.Active is DefenseStepTransferableMultiplayer) && C.reflectPlayer == human && !C.ReflectPlayerTake)
        {
            // A transfer is tried only in a transferable defense before any card on the table has
            // been beaten.
            if ((C.Active is DefenseStepTransferableBlock || C.Active is DefenseStepTransferableMultiplayer) && table.All(p => p.defenseCard == null))
            {
                // The index wraps: with two players, human 1 hands on to player 0.
                IPlayer next = C.players[(human.PlayerIndex + 1) % C.players.Count];
                // The card must match the first attack card's rank and not be used as a ticket,
                // and the next player must hold more cards than there are pairs, for example at
                // least 3 cards with 2 pairs.
                Card same = hand.FirstOrDefault(c => c.ValueCard == table[0].attackCard.ValueCard && !c.IsUsedAsTicket && next.Hand.Count > table.Count);
                if (same != null && !same.IsTrumpCard)
                {
                    // TableView: a card of the attack's rank that does not beat it comes back as a drop on the table.
                    GameObject go = new GameObject("card");
                    go.SetActive(false);
                    // The message carries the card's view, so a view is attached on an inactive
                    // object and linked back to the model.
                    same.view = go.AddComponent<CardView>();
                    same.view.model = same;
                    Send("end_check_contains_in_table_area", new object[] { true, same.view, "error_card_bad_defense" });
                    return;
                }
                // A trump of the attack's rank dropped on a non-trump attack card beats it; when
                // the controller then offers TransferBeat, Answer replies with the ticket or the
                // transfer button.
                if (same != null && !table[0].attackCard.IsTrumpCard)
                {
                    Send("end_check_contains_in_card_area", new object[] { table[0].attackCard, same });
                    return;
                }
            }
            TablePair open = table.FirstOrDefault(p => p.defenseCard == null);
            // The open pair is the first one not yet beaten, and the hand order makes the chosen
            // card the lowest non-trump that beats it before any trump.
            Card card = open == null ? null : hand.FirstOrDefault(c => Beats(open.attackCard, c));
            if (card == null)
            {
                // With no card that beats, the human presses the action button.
                Send("btn_ActionButton");
                return;
            }
            // TableView.AddCardAsDefenseCard: the card was dropped on the open attack card.
            Send("end_check_contains_in_card_area", new object[] { open.attackCard, card });
        }
    }
}

public class SingleGameTests
{
    private static bool Over(SingleGame game)
    {
        // The game counts as over only when the game-over block is active and the last event is
        // the single game's result buttons.
        return game.C.Active is GameOverBlock && game.Events.Last() == "on_set_game_result_buttons game_over_single";
    }

    private static string Ids(Deck deck)
    {
        // Sorted ids, so hands and decks compare regardless of card order.
        return string.Join(",", deck.cards.Select(c => c.CardId).OrderBy(id => id));
    }

    [Fact]
    public void ATwoPlayerThrowInGameRunsFromSingleModeToGameOverAndCountsTheResult()
    {
        SingleGame game = new SingleGame();

        game.Play(0, 0, 0, 0);

        Assert.True(game.RunUntil(() => Over(game)));
        Assert.Contains("on_cards_generate", game.Events);
        Assert.Contains("on_drop_refresh", game.Events);
        // The full 36-card set stays listed in dictDeck while the deck itself is played out to
        // zero.
        Assert.Equal(36, game.C.deck.dictDeck.Count);
        Assert.Equal(0, game.C.deck.Count);
        Assert.Equal(1, game.C.GameCount);
        int durak = game.C.DurakPlayerIndex;
        // LoseCount is 1 only when player 0 is the durak, and WinCount is 1 only when player 1 is;
        // a game with neither leaves both at 0.
        Assert.Equal(durak == 0 ? 1 : 0, game.C.LoseCount);
        Assert.Equal(durak == 1 ? 1 : 0, game.C.WinCount);
        Assert.Equal("gameover", PlayerPrefs.GetString("state"));
    }

    [Fact]
    public void ATransferableGamePassesTheAttackOnToTheNextPlayer()
    {
        SingleGame game = new SingleGame();
        List<string> transfers = new List<string>();
        game.OnEvent = (name, args) =>
        {
            if (name == "on_set_timer_color" && game.C.Active is SwitchReflectPlayerBlock)
            {
                // Recorded as "from>to pairs ranks", for example "0>1 2 six", at the timer-color
                // event of each switch of the reflecting player.
                transfers.Add(game.C.currentPlayer.PlayerIndex + ">" + game.C.reflectPlayer.PlayerIndex + " " + game.C.tableCards.Count + " " + string.Join(",", game.C.tableCards.tablePair.Select(p => p.attackCard.ValueCard).Distinct()));
            }
        };

        game.Play(1, 0, 0, 0);

        Assert.True(game.RunUntil(() => Over(game)));
        Assert.Contains(transfers, t => t.StartsWith("0>1 2 "));
        Assert.Contains(transfers, t => t.StartsWith("1>0 2 "));
        Assert.Contains(transfers, t => t.StartsWith("0>1 1 "));
        // The rank part is a single word, so every transfer passes on cards of one distinct rank.
        Assert.All(transfers, t => Assert.Matches("^(0>1|1>0) [1-6] [a-z]+$", t));
    }

    [Fact]
    public void AFourPlayerGameWithTheThrowInRuleKeepsTheDefendersPartnerOut()
    {
        SingleGame game = new SingleGame();
        List<int> partnersAttacking = new List<int>();
        int attacks = 0;
        game.OnEvent = (name, args) =>
        {
            // Counts attack timer starts while every hand still holds cards; args[0] is the
            // attacker, args[1] the step.
            if (name == "on_start_timer_single" && (string)args[1] == "attack" && game.C.players.All(p => p.Hand.Count > 0))
            {
                attacks++;
                // The defender's partner sits two seats on: defender 1 gives partner 3, defender 3
                // gives partner 1.
                if ((int)args[0] == (game.C.ReflectPlayerIndex + 2) % 4)
                {
                    partnersAttacking.Add((int)args[0]);
                }
            }
        };

        // Player index 2 and throw-in index 1 give the four-player game without throw-in by all,
        // as asserted below.
        game.Play(0, 0, 2, 1);

        Assert.True(game.RunUntil(() => Over(game)));
        Assert.Equal(4, game.C.players.Count);
        Assert.False(game.C.AllPlayersThrowIn);
        // More than four attacks means the check ran past a single round.
        Assert.True(attacks > 4);
        Assert.Empty(partnersAttacking);
    }

    [Fact]
    public void RestartFromThePauseMenuDealsANewGame()
    {
        SingleGame game = new SingleGame();
        game.Play(0, 0, 0, 0);
        // Waits until an attack step follows the first drop.
        Assert.True(game.RunUntil(() => game.C.Active is AttackStepBlock && !game.C.IsFirstDrop));

        game.Send("mod_btnGamePause");
        // Step delivers mod_message_show, the reply to the pause message, before the restart
        // buttons are pressed.
        game.Step();
        game.Send("mod_btnGameRestart");
        game.Send("mod_btnYesRestart");

        Assert.IsType<RestartGameBlock>(game.C.Active);
        Assert.True(game.RunUntil(() => game.C.Active is AttackStepBlock));
        Assert.Contains("on_show_message game_pause", game.Events);
        Assert.Contains("on_show_message game_restart", game.Events);
        Assert.Equal(-1, game.C.DurakPlayerIndex);
        Assert.True(game.C.IsFirstDrop);
        Assert.Equal(0, game.C.drop.Count);
        // Two hands of six: 12 cards in hands and on the table, and 36 − 12 = 24 left in the deck.
        Assert.Equal(12, game.C.hands.Sum(h => h.Count) + game.C.tableCards.Count);
        Assert.Equal(24, game.C.deck.Count);
        Assert.Equal(1, PlayerPrefs.GetInt("gamepause_enable"));
    }

    [Fact]
    public void ExitToTheLobbyAndContinueTheSavedGameAfterARestartOfTheProgram()
    {
        SingleGame game = new SingleGame();
        game.Play(0, 0, 0, 0);
        // Waits for the human's own attack on an empty table after at least one drop, so there is
        // a mid-game state to save.
        Assert.True(game.RunUntil(() => game.C.Active is AttackStepBlock && game.C.currentPlayer == game.Human && game.C.tableCards.Count == 0 && game.C.drop.Count > 0));
        string[] hands = game.C.hands.Select(Ids).ToArray();
        string trump = game.C.mainTrumpCard.CardId;
        int drop = game.C.drop.Count;

        game.Send("mod_btnGamePause");
        game.Send("mod_btnMainMenu");
        Assert.IsType<LobbyBlock>(game.C.Active);
        Application.Quit();

        SingleGame resumed = new SingleGame(resume: true);
        Assert.NotSame(game.C, resumed.C);
        // With a saved game, single_mode asks whether to start anew or continue, before continue
        // is sent.
        resumed.Send("end_button_clicked", new object[] { "single_mode" });
        Assert.Contains("on_show_message newgame_or_continue", resumed.Events);
        resumed.Send("end_button_clicked", new object[] { "continue" });

        Assert.True(resumed.RunUntil(() => resumed.C.Active is AttackStepBlock));
        Assert.Equal(hands, resumed.C.hands.Select(Ids).ToArray());
        Assert.Equal(trump, resumed.C.mainTrumpCard.CardId);
        Assert.Equal(drop, resumed.C.drop.Count);
        // The deck holds what neither the drop nor the hands hold; for example, a drop of 4 and
        // two hands of 6 leave 36 − 4 − 12 = 20.
        Assert.Equal(36 - drop - hands.Sum(h => h.Split(',').Length), resumed.C.deck.Count);
        // The saved turn is restored as well: the human attacks first.
        Assert.Same(resumed.Human, resumed.C.currentPlayer);
        Assert.True(resumed.RunUntil(() => Over(resumed)));
    }
}
