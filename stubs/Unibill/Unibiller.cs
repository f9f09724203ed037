// Stand-in for the Unibill in-app billing plugin: nothing is ever paid. The inventory comes from
// the game's Resources/unibillInventory.json resource; purchases fail on the next frame, counts are 0,
// restore succeeds with nothing restored; only a test may mark a purchase complete.
using System;
using System.Collections.Generic;
using System.Text.Json;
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

        // The inventory, read from the game's Unibill inventory resource (unibillInventory.json).
        private static List<PurchasableItem> items;
        private static readonly List<string> pending = new List<string>();
        private static StoreAnswerer answerer;

        public static PurchasableItem[] AllPurchasableItems
        {
            get
            {
                foreach (PurchasableItem item in Inventory())
                {
                    item.receipt = PlayerPrefs.GetString("unibill.receipt." + item.Id, string.Empty);
                }
                return Inventory().ToArray();
            }
        }

        public static void Initialise()
        {
            Debug.Log("Unibill: initialised without a store (" + Inventory().Count + " items); purchases are not available");
            if (onBillerReady != null)
            {
                onBillerReady(UnibillState.SUCCESS);
            }
        }

        private static List<PurchasableItem> Inventory()
        {
            if (items == null)
            {
                items = new List<PurchasableItem>();
                TextAsset inventory = Resources.Load("unibillInventory.json") as TextAsset;
                if (inventory != null)
                {
                    using (JsonDocument doc = JsonDocument.Parse(inventory.text))
                    {
                        foreach (JsonElement e in doc.RootElement.GetProperty("purchasableItems").EnumerateArray())
                        {
                            items.Add(new PurchasableItem { Id = e.GetProperty("id").GetString(), name = e.GetProperty("name").GetString(), receipt = string.Empty, PurchaseType = PurchaseType.Consumable });
                        }
                    }
                }
            }
            return items;
        }

        // An id outside the inventory gets an item of its own that is not listed.
        private static PurchasableItem Item(string id)
        {
            PurchasableItem item = Inventory().Find(i => i.Id == id);
            if (item == null)
            {
                Debug.LogError("Unibill: unknown item " + id);
                item = new PurchasableItem { Id = id, name = id, receipt = string.Empty, PurchaseType = PurchaseType.Consumable };
            }
            return item;
        }

        // Purchase counts and receipts are kept in PlayerPrefs, as Unibill keeps its transaction history.
        public static int GetPurchaseCount(string id)
        {
            return PlayerPrefs.GetInt("unibill.count." + id, 0);
        }

        public static int GetPurchaseCount(PurchasableItem item)
        {
            return GetPurchaseCount(item.Id);
        }

        // As a store answers after its own window, the answer comes on the next frame: the purchase
        // fails unless a test has completed it meanwhile.
        public static void initiatePurchase(string id, string developerPayload)
        {
            if (!answerer)
            {
                answerer = new GameObject("Unibill").AddComponent<StoreAnswerer>();
                UnityEngine.Object.DontDestroyOnLoad(answerer.gameObject);
            }
            pending.Add(id);
        }

        private static void AnswerPending()
        {
            foreach (string id in pending.ToArray())
            {
                pending.Remove(id);
                Debug.Log("Unibill: no store, purchase of " + id + " failed");
                if (onPurchaseFailed != null)
                {
                    onPurchaseFailed(Item(id));
                }
            }
        }

        private class StoreAnswerer : MonoBehaviour
        {
            void Update()
            {
                AnswerPending();
            }

            // The store connection goes with it: unanswered purchases are dropped.
            void OnDestroy()
            {
                pending.Clear();
            }
        }

        public static void restoreTransactions()
        {
            if (onTransactionsRestored != null)
            {
                onTransactionsRestored(true);
            }
        }

        // For tests only: marks one purchase of id as paid with the given receipt (answering a
        // pending purchase of it).
        public static void CompletePurchaseForTest(string id, string receipt)
        {
            pending.Remove(id);
            PurchasableItem item = Item(id);
            item.receipt = receipt;
            PlayerPrefs.SetInt("unibill.count." + id, GetPurchaseCount(id) + 1);
            PlayerPrefs.SetString("unibill.receipt." + id, receipt);
            PlayerPrefs.Save();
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
