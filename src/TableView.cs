/*
 * Lays out the cards on the table and decides where a dragged card lands. Refresh and FastRefresh
 * read the Table pairs received in Init. Refresh gives new views table settings and animates them
 * into a grid of up to three columns and two rows through RefreshSpacing, placing each defence
 * card offset from its attack card; FastRefresh places the same grid at once without animation.
 * The transition-end handlers reparent the views and raise OnResult events.
 * CheckContainsInTableArea takes a dropped card and either adds it as an attack, offers it as a
 * defence after rank and suit checks, or reports a rejection through OnResult. Init must run
 * first, since each public method uses the table, controller or lists it sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using ru.evrevex.durak;
using ru.evrevex.logic;

public class TableView : GameComponentBase, IGameComponent
{

    /// <summary>
    /// Scene markers whose world x (left, right) and y (top, bottom) bound the grid that
    /// RefreshSpacing and FastRefresh fill.
    /// </summary>
    public GameObject rightEdgePos;
    public GameObject leftEdgePos;
    public GameObject TopEdgePos;
    public GameObject BottomEdgePos;
    public GameObject centerEdgePos;

    /// <summary>
    /// Two corners of the drop zone: InTableArea treats element 0 as the top-left bound and element
    /// 1 as the bottom-right.
    /// </summary>
    public GameObject[] edgePosition;
    public GameObject[] cardsPosition;

    private Table collection;

    /// <summary>
    /// Attack card views in the order they were added; a view's index decides its grid slot.
    /// </summary>
    private List<CardView> views;
    /// <summary>
    /// Defence views are added only when their move ends (or in FastRefresh), so a defence card
    /// still moving is not yet listed here.
    /// </summary>
    private List<CardView> defenseViews;

    private int cardWidth = 200;
    private int cardHeight = 250;
    private float spacing = 50;
    private float extra = 20;

    /// <summary>
    /// Keyed by defence card id despite the name: the target (20 right, 35 down from its attack
    /// card) where HandleOnMoveDefCardEnd snaps that defence card.
    /// </summary>
    private Dictionary<string, Vector3> savedAttackCardPos = new Dictionary<string, Vector3>();

    /// <summary>
    /// Every table card is scaled to 70% on arrival.
    /// </summary>
    private Vector3 tableScale = new Vector3(0.7f, 0.7f, 0.7f);

    private MainGameController controller;

    public GameObject sizeDelta;

    public override event DLogicEvent OnResult;


    public void Init(params object[] args)
    {
        // The caller wraps the real arguments in one object[]: element 0 is the Table, element 1
        // the MainGameController.
        args = args[0] as object[];
        collection = (Table)(args[0]);
        controller = (MainGameController)args[1];
        views = new List<CardView>();
        defenseViews = new List<CardView>();

        double aspectRatio = (Screen.width * 1.0f) / (Screen.height * 1.0);

        double cardAspectRatio = 50 * aspectRatio / (4.0/3.0);

        double addCardAspectRatio = 20 * aspectRatio / (4.0 / 3.0);

        var rightEdgePos1 = rightEdgePos.transform.position.x;
        var leftEdgePos2 = leftEdgePos.transform.position.x;
        float width = rightEdgePos1 - leftEdgePos2;

        // Both values scale with the on-screen width between the edge markers, e.g. width 650
        // gives spacing 60 and extra 20, width 325 gives 30 and 10.
        spacing = width * 60/650;
        extra = width * 20/650;
    }

    public void Refresh(params object[] args)
    {
        // Emptied here and refilled below and in RefreshSpacing, so only defence cards that still
        // have a move to finish keep a target.
        savedAttackCardPos.Clear();
        for (int i = 0; i < collection.Count; i++)
        {
            Card first = collection[i].attackCard;
            Card second = collection[i].defenseCard;

            // A view already in views was set up earlier; only new attack cards get table settings
            // and handlers, and HandleOnMoveEnd removes itself after the first move.
            if (views.IndexOf(first.view) == -1)
            {
                CardView view = first.view;
                view.isActiveToDrag = false;

                view.specialBorder.enabled = false;

                view.OnTransitionEnd += HandleOnMoveEnd;

                view.OnHoverTableCard += HandleOnHoverTableCard;
                views.Add(view);
                view.Flip("rubashka");
                view.ShadowHide();
                // With raycasts off the card cannot be picked up or hovered; EnableRaycastCard
                // turns them back on for attack cards.
                view.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                view.gameObject.tag = "Table";
                // Runs once per new attack card and re-lays out every attack view, so adding a
                // fourth card moves the first three into the upper of two rows.
                RefreshSpacing(null);
                Debug.Log(" attack card transition ->> " + view.model.CardId);
            }
            // Defence cards enter defenseViews only when their move ends, so this branch runs
            // again on each Refresh until then; removing the handler before adding it keeps a
            // single subscription.
            if ((second != null) && (defenseViews.IndexOf(second.view) == -1))
            {
                CardView view = second.view;
                view.isActiveToDrag = false;
                view.isActiveToHover = false;
                view.OnTransitionEnd -= HandleOnMoveDefCardEnd;
                view.OnTransitionEnd += HandleOnMoveDefCardEnd;
                view.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                view.Flip("rubashka");
                view.ShadowHide();
                view.gameObject.tag = "Table";
                // Target sits 20 right and 35 below the attack card's layout position, e.g. an
                // attack card at (300, 500) puts the defence card at (320, 465).
                Vector3 newPos = new Vector3(first.view.mainPosition.x + 20, first.view.mainPosition.y - 35, first.view.mainPosition.z);
                savedAttackCardPos[view.model.CardId] = newPos;
                Debug.Log(" defense card transition ->> " + view.model.CardId);
                view.InitScale(view.transform.localScale, tableScale);
                view.InitTransition(newPos);
            }
        }
    }

    public void RefreshSpacing(params object[] args)
    {
        // Columns are the attack card count capped at three; each column is width/columns wide and
        // cards sit at its centre, e.g. width 600 with five cards gives x offsets 100, 300, 500,
        // 100, 300 from the left edge.
        int max_items = views.Count;
        if (max_items > 3) max_items = 3;
        var rightEdgePos1 = rightEdgePos.GetComponent<RectTransform>().position.x;
        var leftEdgePos2 = leftEdgePos.GetComponent<RectTransform>().position.x;
        float width = rightEdgePos1 - leftEdgePos2;
        float spaceBetweenCards = width / max_items;
        float offsetX = spaceBetweenCards / 2;
        float cardPosX = offsetX;
        float cardPosY = 0;
        // Reused as the row count: one row up to three cards, two from four on. Height is bottom
        // minus top, so row centres step from the top edge toward the bottom edge, at half the
        // height with one row, or a quarter and three quarters with two.
        max_items = 1;
        if (views.Count > 3) max_items = 2;
        var BottomEdgePos1 = BottomEdgePos.GetComponent<RectTransform>().position.y;
        var TopEdgePos2 = TopEdgePos.GetComponent<RectTransform>().position.y;
        float height = BottomEdgePos1 - TopEdgePos2;

        float spaceBetweenCardsY = height / max_items;
        float offsetY = spaceBetweenCardsY / 2;
        float cardPosY2 = offsetY;
        // With no views the column division gives an infinite float, but the loop body never runs.
        for (int i = 0; i < views.Count; i++)
        {
            int positionInRow = 0;
            // Indices 3 to 5 fill the second row, with 3 resetting x to the first column; every
            // other index stays in the first row with x advancing one column per card, which
            // includes index 6 and beyond.
            switch (i)
            {
                case 3:
                    cardPosX = offsetX;
                    cardPosY2 = spaceBetweenCardsY + offsetY;
                    positionInRow = 0;
                    break;
                case 4:
                    positionInRow = 1;
                    cardPosY2 = spaceBetweenCardsY + offsetY;
                    break;
                case 5:
                    positionInRow = 2;
                    cardPosY2 = spaceBetweenCardsY + offsetY;
                    break;
                default:
                    positionInRow = i;
                    cardPosY2 = offsetY;
                    break;
            }
            if (positionInRow > 0)
            {
                cardPosX += spaceBetweenCards;
            }
            // z is taken from the view's current position, so depth stays as it was.
            Vector3 newPosition = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + cardPosX, TopEdgePos.GetComponent<RectTransform>().position.y + cardPosY2, views[i].GetComponent<RectTransform>().position.z);

            // mainPosition is where HandleOnMoveEnd snaps the card and the point Refresh measures
            // the defence offset from.
            views[i].mainPosition = newPosition;
            views[i].InitTransition(newPosition);
            views[i].InitScale(views[i].transform.localScale, tableScale);

            // Finds this attack card's pair so its defence card follows to the new slot, recording
            // the target for HandleOnMoveDefCardEnd.
            for (int j = 0; j < collection.Count; j++)
            {
                if (collection[j].attackCard == views[i].model)
                {
                    if (collection[j].defenseCard != null)
                    {
                        savedAttackCardPos[collection[j].defenseCard.CardId] = new Vector3(newPosition.x + 20, newPosition.y - 35, newPosition.z);
                        collection[j].defenseCard.view.InitTransition(new Vector3(newPosition.x + 20, newPosition.y - 35, newPosition.z));
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Places every table card at once with no transitions or event handlers, using SetSprite
    /// rather than Flip. Views are appended without a presence check, so each call lists them
    /// again; the grid below matches RefreshSpacing.
    /// </summary>
    public void FastRefresh(params object[] args)
    {
        for (int i = 0; i < collection.Count; i++)
        {
            Card first = collection[i].attackCard;
            Card second = collection[i].defenseCard;

            if (first != null)
            {
                CardView view = first.view;
                view.isActiveToDrag = false;
                view.specialBorder.enabled = false;

                view.SetSprite();

                view.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                view.ShadowHide();
                view.gameObject.tag = "Table";

                views.Add(view);
            }
            if (second != null)
            {
                CardView view = second.view;
                view.isActiveToDrag = false;
                view.isActiveToHover = false;

                view.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                view.SetSprite();
                view.ShadowHide();
                view.gameObject.tag = "Table";

                defenseViews.Add(view);
            }
        }

        int max_items = views.Count;
        if (max_items > 3) max_items = 3;
        var rightEdgePos1 = rightEdgePos.GetComponent<RectTransform>().position.x;
        var leftEdgePos2 = leftEdgePos.GetComponent<RectTransform>().position.x;
        float width = rightEdgePos1 - leftEdgePos2;
        float spaceBetweenCards = width / max_items;
        float offsetX = spaceBetweenCards / 2;
        float cardPosX = offsetX;
        float cardPosY = 0;
        max_items = 1;
        if (views.Count > 3) max_items = 2;
        var BottomEdgePos1 = BottomEdgePos.GetComponent<RectTransform>().position.y;
        var TopEdgePos2 = TopEdgePos.GetComponent<RectTransform>().position.y;
        float height = BottomEdgePos1 - TopEdgePos2;

        float spaceBetweenCardsY = height / max_items;
        float offsetY = spaceBetweenCardsY / 2;
        float cardPosY2 = offsetY;
        for (int i = 0; i < views.Count; i++)
        {
            int positionInRow = 0;
            switch (i)
            {
                case 3:
                    cardPosX = offsetX;
                    cardPosY2 = spaceBetweenCardsY + offsetY;
                    positionInRow = 0;
                    break;
                case 4:
                    positionInRow = 1;
                    cardPosY2 = spaceBetweenCardsY + offsetY;
                    break;
                case 5:
                    positionInRow = 2;
                    cardPosY2 = spaceBetweenCardsY + offsetY;
                    break;
                default:
                    positionInRow = i;
                    cardPosY2 = offsetY;
                    break;
            }
            if (positionInRow > 0)
            {
                cardPosX += spaceBetweenCards;
            }
            Vector3 newPosition = new Vector3(leftEdgePos.GetComponent<RectTransform>().position.x + cardPosX, TopEdgePos.GetComponent<RectTransform>().position.y + cardPosY2, views[i].GetComponent<RectTransform>().position.z);

            // Reparenting before assigning the world position keeps that position; in the other
            // order, SetParent with worldPositionStays false would move the card.
            views[i].transform.SetParent(transform, false);
            views[i].mainPosition = newPosition;
            views[i].transform.position = newPosition;
            views[i].transform.localScale = tableScale;
            // Defence cards get the same 20 right, 35 down offset, placed directly and not
            // recorded in savedAttackCardPos.
            for (int j = 0; j < collection.Count; j++)
            {
                if (collection[j].attackCard == views[i].model)
                {
                    if (collection[j].defenseCard != null)
                    {
                        collection[j].defenseCard.view.transform.SetParent(transform, false);
                        collection[j].defenseCard.view.transform.position = new Vector3(newPosition.x + 20, newPosition.y - 35, newPosition.z);
                        collection[j].defenseCard.view.transform.localScale = tableScale;
                    }
                    break;
                }
            }
        }
    }

    private void HandleOnMoveEnd(params object[] args)
    {
        // Reparents the arrived attack card under the table, enables hover and snaps it back to
        // mainPosition, since reparenting with worldPositionStays false moves it. It then
        // unsubscribes, so later re-layout moves of the same card raise no EventOnRefreshTableEnd.
        Debug.Log("move attack card end " + ((CardView)(args[0])).model.CardId);
        ((CardView)(args[0])).transform.SetParent(transform, false);
        ((CardView)(args[0])).isActiveToHover = true;
        ((CardView)(args[0])).GetComponent<RectTransform>().position = ((CardView)(args[0])).mainPosition;

        ((CardView)(args[0])).OnTransitionEnd -= HandleOnMoveEnd;
        OnResult(this, new LogicEventArgs("EventOnRefreshTableEnd"));
    }

    private void HandleOnMoveDefCardEnd(params object[] args)
    {
        // Snaps the card to the target recorded in Refresh or RefreshSpacing and only then lists
        // it in defenseViews, which ends Refresh re-handling it.
        Debug.Log("move defense card end " + ((CardView)(args[0])).model.CardId);
        // A defence card whose target position was cleared in the meantime is only unsubscribed;
        // it is neither added to defenseViews nor reported.
        if (savedAttackCardPos.ContainsKey(((CardView)args[0]).model.CardId))
        {
            ((CardView)(args[0])).transform.SetParent(transform, false);
            ((CardView)(args[0])).GetComponent<RectTransform>().position = savedAttackCardPos[((CardView)args[0]).model.CardId];

            ((CardView)args[0]).OnTransitionEnd -= HandleOnMoveDefCardEnd;
            defenseViews.Add(((CardView)(args[0])));
            OnResult(this, new LogicEventArgs("EventOnRefreshTableAfterDefenseEnd"));
        }
        else
        {
            ((CardView)args[0]).OnTransitionEnd -= HandleOnMoveDefCardEnd;
        }
    }

    /// <summary>
    /// Removes itself on the first hover, so the border colour is set once per subscription: green
    /// while the attack card is undefended, red once defended. If no pair holds the card, nothing
    /// changes.
    /// </summary>
    private void HandleOnHoverTableCard(params object[] args)
    {
        ((CardView)args[0]).OnHoverTableCard -= HandleOnHoverTableCard;
        foreach (TablePair item in collection)
        {
            if (item.attackCard == ((CardView)args[0]).model)
            {
                if (item.defenseCard == null)
                {
                    ((CardView)args[0]).SetColorSpecialBorder("green");
                }
                else
                {
                    ((CardView)args[0]).SetColorSpecialBorder("red");
                }
                return;
            }
        }
    }

    /// <summary>
    /// args[0] wraps the dragged CardView and its drop position. Raycasts on attack cards are
    /// turned off and highlights cleared before the drop is judged.
    /// </summary>
    public void CheckContainsInTableArea(params object[] args)
    {
        Debug.Log("CHECK IN TABLE AREA ");
        DisableRaycastCard(null);
        DisableTableCardsLight();

        args = args[0] as object[];
        CardView card = (CardView)args[0];
        // InCardArea finds a target only when the human is the reflectPlayer; otherwise cardUnder
        // is null and the drop is handled as an attack.
        CardView cardUnder = InCardArea((Vector3)(args[1]), card);

        if (cardUnder == null)
        {
            // A drop outside the table area is rejected with a false flag and an empty message.
            bool inTableArea = InTableArea((Vector3)args[1]);
            Debug.Log("in table area = " + inTableArea);
            if (inTableArea)
            {
                AddCardToTable((Card)card.model);
            }
            else
            {
                OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", false, card, string.Empty));
            }
        }
        else
        {
            // Even with a card under the drop, the drop point itself must be inside the table area
            // before a defence is tried.
            if (InTableArea((Vector3)args[1]))
            {
                AddCardAsDefenseCard((Card)cardUnder.model, (Card)card.model);
            }
            else
            {
                OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", false, card, string.Empty));
            }
        }
    }

    /// <summary>
    /// Inclusive box test: x between the two corners' x, y between element 1's y and element 0's y;
    /// e.g. corners (0, 400) and (800, 100) accept (800, 250) but not (810, 250).
    /// </summary>
    private bool InTableArea(Vector3 cardPos)
    {
        if ((cardPos.x >= edgePosition[0].transform.position.x)
            && (cardPos.x <= edgePosition[1].transform.position.x)
            && (cardPos.y <= edgePosition[0].transform.position.y)
            && (cardPos.y >= edgePosition[1].transform.position.y))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only when the human is the reflectPlayer can a card be targeted, and only if the dragged
    /// card's own position lies in the table area.
    /// </summary>
    private CardView InCardArea(Vector3 cardPos, CardView card)
    {
        if (controller.reflectPlayer.PlayerIndex == controller.HumanPlayerIndex)
        {
            if (InTableArea(card.transform.position) == true)
            {
                int cardUnderOver = 0;
                CardView cardUnder = null;

                foreach (TablePair item in collection)
                {
                    if (item.defenseCard == null)
                    {
                        cardUnder = item.attackCard.view;
                        ++cardUnderOver;
                    }
                }

                // With exactly one undefended attack card that card is the target wherever the
                // drop lands; otherwise the nearest attack view to the drop is used, defended or
                // not, or null when views is empty.
                if (cardUnderOver == 1)
                    return cardUnder;

                return FindNearestCard(cardPos, card);
            }
        }
        return null;
    }

    /// <summary>
    /// Validates only drops by the human current player whose saved state is attack, defense or
    /// defense_transfer; any other case reports true with an empty message and the card is not
    /// added.
    /// </summary>
    private void AddCardToTable(Card model)
    {
        Debug.Log("add card to table " + controller.Active.GetType());

        string state = string.Empty;

        // The state key depends on the game mode; any other mode matches none of the states below.
        if (controller.MainGameMode == MainGameController.GameMode.Single)
        {
            state = PlayerPrefs.GetString("state", string.Empty);
        }

        else if (controller.MainGameMode == MainGameController.GameMode.Multiplayer)
        {
            state = PlayerPrefs.GetString("state_multiplayer", string.Empty);
        }

        if (controller.currentPlayer.PlayerIndex == controller.HumanPlayerIndex)
        {
            if (state == "attack" || state == "defense" || state == "defense_transfer")
            {
                // Rejected with error_card_count once tableCards holds MaxCountCard pairs.
                if (controller.tableCards.Count >= controller.MaxCountCard)
                {
                    OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", false, model.view, "error_card_count"));
                    return;
                }

                // The first card on an empty table is accepted whatever its rank; unlike the
                // matching branch below, it does not save the attack queue.
                if (controller.tableCards.Count == 0)
                {
                    // Order: queue the card, send it in multiplayer, remove it from its current
                    // collection, add a new undefended pair, then Refresh to lay it out.
                    controller.queueAttackCards.Enqueue(model);
                    SendAttackCardToCard(model);
                    model.Collection.Remove(model);
                    controller.tableCards.Add(new TablePair(model));
                    Refresh(null);
                    return;
                }

                for (int i = 0; i < controller.tableCards.Count; i++)
                {
                    // A later attack needs the rank of any attack or defence card on the table,
                    // e.g. a nine is allowed when a seven was beaten by a nine.
                    if (controller.tableCards[i].attackCard.ValueCard == model.ValueCard || (controller.tableCards[i].defenseCard != null && controller.tableCards[i].defenseCard.ValueCard == model.ValueCard))
                    {
                        controller.queueAttackCards.Enqueue(model);
                        SendAttackCardToCard(model);
                        model.Collection.Remove(model);
                        controller.tableCards.Add(new TablePair(model));
                        if (controller.MainGameMode == MainGameController.GameMode.Single)
                        {
                            SaveAttackQueue();
                        }
                        Refresh(null);
                        return;
                    }
                }
                // No rank matched, so the card is refused with error_card_bad_attack.
                OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", false, model.view, "error_card_bad_attack"));
            }
            else
            {
                OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", true, model.view, string.Empty));
            }
        }
        else
        {
            OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", true, model.view, string.Empty));
        }
    }

    /// <summary>
    /// Only in multiplayer: queues a command array of 11 and the server id for the card on
    /// requestCmdCollection; single play sends nothing.
    /// </summary>
    private void SendAttackCardToCard(Card model)
    {
        if (controller.MainGameMode == MainGameController.GameMode.Multiplayer)
        {
            controller.requestCmdCollection.Add(new object[] {11, DurakUtils.GetServerCardId(model.CardId)});
        }
    }

    /// <summary>
    /// Stores the queued attack card ids as one comma-joined string, oldest first, e.g. ids A and B
    /// become A,B once the trailing comma is cut, then flushes PlayerPrefs to disk.
    /// </summary>
    private void SaveAttackQueue()
    {
        string saved_attack_queue = string.Empty;
        foreach (Card c in controller.queueAttackCards.ToArray())
        {
            saved_attack_queue += c.CardId + ",";
        }
        if (saved_attack_queue.Length > 0)
        {
            saved_attack_queue = saved_attack_queue.Substring(0, saved_attack_queue.Length - 1);
        }
        Debug.LogError("saved_attack_queue = " + saved_attack_queue);
        PlayerPrefs.SetString("saved_attack_queue", saved_attack_queue);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Checked only when the human is the reflectPlayer: the pair with the same CardId must be
    /// undefended and CheckPlayCardAsDefenseCard must pass to raise EventOnCheckContainsInCardArea
    /// with both cards; otherwise error_card_bad_defense. No matching pair, or another player,
    /// gives an empty message.
    /// </summary>
    private void AddCardAsDefenseCard(Card attackCard, Card defenseCard)
    {
        Debug.Log("add card as defense " + controller.Active.GetType());

        if (controller.reflectPlayer.PlayerIndex == controller.HumanPlayerIndex)
        {
            foreach (TablePair item in collection)
            {
                Debug.Log(item.attackCard.CardId + " " + attackCard.CardId);
                if (item.attackCard.CardId == attackCard.CardId)
                {
                    Debug.Log(item.defenseCard);
                    if (item.defenseCard == null && CheckPlayCardAsDefenseCard(attackCard, defenseCard) == true)
                    {
                        OnResult(this, new LogicEventArgs("EventOnCheckContainsInCardArea", attackCard, defenseCard));
                    }
                    else
                    {
                        OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", true, defenseCard.view, "error_card_bad_defense"));
                    }
                    return;
                }
            }
        }

        OnResult(this, new LogicEventArgs("EventOnCheckContainsInTableArea", true, defenseCard.view, string.Empty));
    }

    /// <summary>
    /// Returns true on the first rule that holds: same suit and higher ValueInt; trump on
    /// non-trump; red on diamonds or hearts; black on clubs or spades. A ten of hearts beats a six
    /// of hearts and a trump six beats a non-trump ace, while trump on trump passes only by the
    /// suit rules.
    /// </summary>
    private bool CheckPlayCardAsDefenseCard(Card attackCard, Card defenseCard)
    {
        Debug.Log("attack card desc =" + attackCard.ToString());
        Debug.Log("defense card desc = " + defenseCard.ToString());
        if ((attackCard.SuitCard == defenseCard.SuitCard) && (defenseCard.ValueInt > attackCard.ValueInt))
        {
            return true;
        }
        if ((defenseCard.IsTrumpCard == true) && (attackCard.IsTrumpCard == false))
        {
            return true;
        }
        if (defenseCard.SuitCard == Card.CardSuits.red)
        {
            if ((attackCard.SuitCard == Card.CardSuits.diamonds) || (attackCard.SuitCard == Card.CardSuits.hearts))
            {
                return true;
            }
        }
        if (defenseCard.SuitCard == Card.CardSuits.black)
        {
            if ((attackCard.SuitCard == Card.CardSuits.clubs) || (attackCard.SuitCard == Card.CardSuits.spades))
            {
                return true;
            }
        }
        return false;
    }

    public void Clear(params object[] args)
    {
        // Defence cards subscribe HandleOnMoveDefCardEnd, not HandleOnMoveEnd, so removing
        // HandleOnMoveEnd from defenseViews leaves that handler attached.
        foreach (var item in views)
        {
            item.OnTransitionEnd -= HandleOnMoveEnd;
            item.OnHoverTableCard -= HandleOnHoverTableCard;
        }
        foreach (var item in defenseViews)
        {
            item.OnTransitionEnd -= HandleOnMoveEnd;
            item.OnHoverTableCard -= HandleOnHoverTableCard;
        }
        // Emptying both lists makes the next Refresh treat every table card as new and subscribe
        // it again.
        views.Clear();
        defenseViews.Clear();
    }

    /// <summary>
    /// Only attack card views regain raycasts, so they can receive pointer events such as hover
    /// again; defence cards are left as they are.
    /// </summary>
    public void EnableRaycastCard(params object[] args)
    {
        foreach (TablePair item in collection)
        {
            item.attackCard.view.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    public void DisableRaycastCard(params object[] args)
    {
        foreach (TablePair item in collection)
        {
            item.attackCard.view.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    /// <summary>
    /// args[0] wraps the dragged Card and a mode. On enter, when the human is the reflectPlayer,
    /// each undefended attack card turns green if the dragged card could beat it and red otherwise;
    /// exit clears those borders; any other mode does nothing.
    /// </summary>
    public void SetTableCardLight(params object[] args)
    {
        args = args[0] as object[];
        string mode = (string)args[1];
        switch (mode)
        {
            case "enter":
                if (controller.reflectPlayer.PlayerIndex == controller.HumanPlayerIndex)
                {
                    foreach (TablePair item in collection)
                    {
                        if (item.defenseCard == null)
                        {
                            if (CheckPlayCardAsDefenseCard(item.attackCard, (Card)args[0]))
                            {
                                item.attackCard.view.SetColorSpecialBorder("green");
                            }
                            else
                            {
                                item.attackCard.view.SetColorSpecialBorder("red");
                            }
                        }
                    }
                }
                break;
            case "exit":
                DisableTableCardsLight();
                break;

        }
    }

    /// <summary>
    /// Only borders of undefended attack cards are turned off; defended ones keep theirs.
    /// </summary>
    private void DisableTableCardsLight()
    {
        foreach (TablePair item in collection)
        {
            if (item.defenseCard == null)
            {
                item.attackCard.view.specialBorder.enabled = false;
            }
        }
    }

    /// <summary>
    /// Unity calls this on exit; in single play with attack cards still queued, the table and each
    /// non-null hand, with its index, are saved.
    /// </summary>
    void OnApplicationQuit()
    {
        if (controller != null && controller.MainGameMode == MainGameController.GameMode.Single && controller.queueAttackCards.Count > 0)
        {
            if (controller.tableCards != null)
            {
                controller.tableCards.SaveTable();
            }
            for (int i = 0; i < controller.hands.Count; i++)
            {
                if (controller.hands[i] != null)
                {
                    controller.hands[i].Saved(i);
                }
            }
        }
    }

    /// <summary>
    /// Linear search over attack views by distance to cardPos; strict less-than keeps the earlier
    /// view on ties, and an empty list returns null.
    /// </summary>
    private CardView FindNearestCard(Vector3 cardPos, CardView card)
    {
        CardView nearestCard = null;
        float minDistance = float.PositiveInfinity;
        Vector3 currentPosition = cardPos;
        foreach (CardView item in views)
        {
            float distance = Vector3.Distance(item.transform.position, currentPosition);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearestCard = item;
            }
        }
        return nearestCard;
    }
}
