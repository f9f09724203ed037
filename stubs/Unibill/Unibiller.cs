// Stand-in for the Unibill in-app billing plugin: nothing is ever paid. Purchases fail, counts are 0,
// restore succeeds with nothing restored; only a test may mark a purchase complete.
using System;
using System.Collections.Generic;
using UnityEngine;
using Unibill.Impl;

namespace Unibill
{
    public class PurchasableItem
    {
        public string Id;
        public string name;
        public string receipt;
        public PurchaseType PurchaseType;
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem;
        public string Receipt;
    }

    public static class Unibiller
    {
        public static event Action<UnibillState> onBillerReady;
        public static event Action<bool> onTransactionsRestored;
        public static event Action<PurchasableItem> onPurchaseCancelled;
        public static event Action<PurchasableItem> onPurchaseFailed;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static event Action<PurchasableItem> onPurchaseDeferred;
        public static event Action<PurchasableItem> onPurchaseRefunded;

        // The inventory: every product id the game has named so far, with its purchase count.
        private static readonly List<PurchasableItem> items = new List<PurchasableItem>();
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        public static PurchasableItem[] AllPurchasableItems
        {
            get { return items.ToArray(); }
        }

        public static void Initialise()
        {
            Debug.Log("Unibill: initialised without a store; purchases are not available");
            if (onBillerReady != null)
            {
                onBillerReady(UnibillState.SUCCESS);
            }
        }

        private static PurchasableItem Item(string id)
        {
            PurchasableItem item = items.Find(i => i.Id == id);
            if (item == null)
            {
                item = new PurchasableItem { Id = id, name = id, receipt = string.Empty, PurchaseType = PurchaseType.Consumable };
                items.Add(item);
            }
            return item;
        }

        public static int GetPurchaseCount(string id)
        {
            int n;
            return counts.TryGetValue(id, out n) ? n : 0;
        }

        public static int GetPurchaseCount(PurchasableItem item)
        {
            return GetPurchaseCount(item.Id);
        }

        public static void initiatePurchase(string id, string developerPayload)
        {
            PurchasableItem item = Item(id);
            Debug.Log("Unibill: no store, purchase of " + id + " failed");
            if (onPurchaseFailed != null)
            {
                onPurchaseFailed(item);
            }
        }

        public static void restoreTransactions()
        {
            if (onTransactionsRestored != null)
            {
                onTransactionsRestored(true);
            }
        }

        // For tests only: marks one purchase of id as paid with the given receipt.
        public static void CompletePurchaseForTest(string id, string receipt)
        {
            PurchasableItem item = Item(id);
            item.receipt = receipt;
            counts[id] = GetPurchaseCount(id) + 1;
            if (onPurchaseCompleteEvent != null)
            {
                onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = receipt });
            }
        }
    }
}

namespace Unibill.Impl
{
    public enum PurchaseType
    {
        Consumable
    }

    public enum UnibillState
    {
        SUCCESS
    }
}
