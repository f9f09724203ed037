/*
 * Connects the Unibill billing library to the game's logic events. Start subscribes seven handlers
 * to Unibiller events, and CloseShop removes the same seven, so the two lists must stay paired.
 * InitUnibill initialises the biller and keeps the MainGameController whose receipts list the
 * purchase and restore handlers add to, so it has to run before any of those callbacks arrive.
 * BuyItem and RestoreItems start store operations. Their outcomes return through the handlers as
 * named LogicEventArgs raised on OnResult.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.evrevex.durak;
using ru.evrevex.logic;

using Unibill;
using Unibill.Impl;

public class UnibillerController : GameComponentBase, IGameComponent {

    PurchasableItem[] items;
    MainGameController mgc;
        
    // Use this for initialization
    void Start () {
        // If the inventory resource is missing, the component switches its GameObject off and
        // returns before subscribing, so no billing callbacks reach it.
        if (Resources.Load("unibillInventory.json")==null) {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            gameObject.SetActive(false);
            return;
        }
        Unibiller.onBillerReady+=onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseCancelled+=onCancelled;
        Unibiller.onPurchaseFailed+=onFailed;
        Unibiller.onPurchaseCompleteEvent+=onPurchased;
        Unibiller.onPurchaseDeferred+=onDeferred;
        Unibiller.onPurchaseRefunded+=onPurchaseRefunded;
    }

    public void InitUnibill(params object[] args) {
        Unibiller.Initialise();
        items = Unibiller.AllPurchasableItems;

        // Arguments arrive wrapped: the outer params array holds one object[] whose first element
        // is the MainGameController.
        args = args[0] as object[];
        mgc = (MainGameController)args[0];
    }

    /// <summary>
    /// Must mirror the subscriptions in Start one for one, or a handler left attached keeps firing
    /// on this component.
    /// </summary>
    public void CloseShop(params object[] args) {
        Unibiller.onBillerReady-=onBillerReady;
        Unibiller.onTransactionsRestored -= onTransactionsRestored;
        Unibiller.onPurchaseCancelled-=onCancelled;
        Unibiller.onPurchaseFailed-=onFailed;
        Unibiller.onPurchaseCompleteEvent-=onPurchased;
        Unibiller.onPurchaseDeferred-=onDeferred;
        Unibiller.onPurchaseRefunded-=onPurchaseRefunded;
    }

    private void onPurchaseRefunded(PurchasableItem obj) {
        Debug.Log("Purchase refunded: " + obj.receipt);
    }

    private void onBillerReady(UnibillState state)  {
        Debug.Log("onBillerReady:" + state);
    }
    
    /// <summary>
    /// Raises the transactions restored event.
    /// </summary>
    /// <param name="success">If set to <c>true</c> success.</param>
    private void onTransactionsRestored(bool success)  {
        Debug.Log("Transactions restored.");
        List<string> resList = new List<string>();
        // Every item with a positive purchase count goes into the list sent on success. For
        // consumables, the stored receipt is also queued in mgc.receipts, and that happens even
        // when success is false.
        for (int i = 0; i < Unibiller.AllPurchasableItems.Length; i++) {
            Debug.Log(Unibiller.AllPurchasableItems[i].Id + " " + Unibiller.GetPurchaseCount(Unibiller.AllPurchasableItems[i].Id));
            if (Unibiller.GetPurchaseCount(Unibiller.AllPurchasableItems[i].Id) > 0)
            {
                resList.Add(Unibiller.AllPurchasableItems[i].Id);
                if (Unibiller.AllPurchasableItems[i].PurchaseType == PurchaseType.Consumable) {
                    mgc.receipts.Add(new Receipt(Unibiller.AllPurchasableItems[i].Id, Unibiller.AllPurchasableItems[i].receipt));
                }
            }
        }
        
        // Only the success event carries the restored ids; the failure event has no payload.
        if (success) {
            OnResult(this, new LogicEventArgs("EventOnTransactionsRestoredOk", resList));
        } else {
            OnResult(this, new LogicEventArgs("EventOnTransactionsRestoredFail"));
        }
    }
    
    private void onPurchased(PurchaseEvent e) {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        // The receipt is queued before the result event is raised, so listeners already find it in
        // mgc.receipts.
        mgc.receipts.Add(new Receipt(e.PurchasedItem.Id, e.Receipt));
        OnResult(this, new LogicEventArgs("EventOnPurchased", e.Receipt));

    }
    
    /// <summary>
    /// Raises the cancelled event.
    /// </summary>
    /// <param name="item">Item.</param>
    private void onCancelled(PurchasableItem item) {
        Debug.Log("Purchase cancelled: " + item.Id);
        // Cancellation and failure both report only the item id, under different event names.
        OnResult(this, new LogicEventArgs("EventOnPurchaseCancelled", item.Id));
    }
    
    private void onDeferred(PurchasableItem item) {
        Debug.Log("Purchase deferred blud: " + item.Id);
    }
    
    /// <summary>
    /// Raises the failed event.
    /// </summary>
    /// <param name="item">Item.</param>
    private void onFailed(PurchasableItem item) {
        Debug.Log("Purchase failed: " + item.Id);
        OnResult(this, new LogicEventArgs("EventOnPurchaseFailed", item.Id));
    }
    
    public void BuyItem(params object[] args) {
        Debug.Log(" BUY ITEM");
        // Uses the same wrapping as InitUnibill: args[0] is an object[] whose first element is the
        // product id string, passed with an empty second argument to initiatePurchase.
        args = args[0] as object[];
        Debug.Log((string)args[0]);
        Unibiller.initiatePurchase((string)args[0], string.Empty);
    }
    
    public void RestoreItems(params object[] args) {
        Debug.Log(" RESTORE ITEMS");
        Unibiller.restoreTransactions();
    }
    
    /// <summary>
    /// This is the outcome channel for every handler above. Raising an event with no subscriber
    /// throws in C#, so a listener must be attached before billing callbacks arrive.
    /// </summary>
    public override event DLogicEvent OnResult;
}
