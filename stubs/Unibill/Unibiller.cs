// Stand-in for the Unibill in-app billing plug-in (Unibiller, its static entry point). It reads
// the inventory resource and becomes ready, but no store is behind it: nothing is owned and a
// purchase the program starts fails. Only a test may complete a purchase, through
// completePurchaseForTest.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Unibill
{
    public static class Unibiller
    {
        public static event Action<UnibillState> onBillerReady;
        public static event Action<bool> onTransactionsRestored;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static event Action<PurchasableItem> onPurchaseRefunded;

        private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
        private static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
        private static int transactionCount;

        /// <summary>
        /// Reads the inventory resource, a JSON object whose "items" array holds {id, name,
        /// purchaseType}, and reports ready; a missing inventory is a critical error.
        /// </summary>
        public static void Initialise(object runtimeProducts)
        {
            var inventory = UnityEngine.Resources.Load("unibillInventory.json") as UnityEngine.TextAsset;
            if (inventory == null)
            {
                onBillerReady?.Invoke(UnibillState.CRITICAL_ERROR);
                return;
            }
            using (var document = JsonDocument.Parse(inventory.text))
            {
                foreach (var entry in document.RootElement.GetProperty("items").EnumerateArray())
                {
                    var id = entry.GetProperty("id").GetString();
                    if (items.ContainsKey(id))
                    {
                        continue;
                    }
                    var type = (PurchaseType)Enum.Parse(typeof(PurchaseType), entry.GetProperty("purchaseType").GetString());
                    items[id] = new PurchasableItem(id, entry.GetProperty("name").GetString(), type);
                }
            }
            onBillerReady?.Invoke(UnibillState.SUCCESS);
        }

        public static PurchasableItem GetPurchasableItemById(string id)
        {
            PurchasableItem item;
            return id != null && items.TryGetValue(id, out item) ? item : null;
        }

        public static int GetPurchaseCount(PurchasableItem item)
        {
            int count;
            return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
        }

        /// <summary>
        /// No store answers here, so the purchase fails.
        /// </summary>
        public static void initiatePurchase(PurchasableItem item, string developerPayload)
        {
            onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item));
        }

        /// <summary>
        /// Hands back the non-consumables bought so far, then reports the restore finished.
        /// </summary>
        public static void restoreTransactions()
        {
            foreach (var item in new List<PurchasableItem>(items.Values))
            {
                if (item.PurchaseType == PurchaseType.NonConsumable && GetPurchaseCount(item) > 0)
                {
                    onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, false, item.receipt, string.Empty));
                }
            }
            onTransactionsRestored?.Invoke(true);
        }

        /// <summary>
        /// Forgets the purchases recorded on this device.
        /// </summary>
        public static void clearTransactions()
        {
            purchaseCounts.Clear();
            foreach (var item in items.Values)
            {
                item.receipt = null;
            }
        }

        /// <summary>
        /// For tests only: completes a purchase of the item with the given store id as the store
        /// would, with a receipt of the form {json, signature} (no signature is made). Returns
        /// false when the item is not in the inventory.
        /// </summary>
        public static bool completePurchaseForTest(string id)
        {
            var item = GetPurchasableItemById(id);
            if (item == null)
            {
                return false;
            }
            transactionCount++;
            var transactionId = "test." + transactionCount;
            var purchaseData = JsonSerializer.Serialize(new Dictionary<string, object> {
                { "orderId", transactionId },
                { "productId", id },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
            });
            item.receipt = JsonSerializer.Serialize(new Dictionary<string, string> {
                { "json", purchaseData },
                { "signature", string.Empty }
            });
            purchaseCounts[id] = GetPurchaseCount(item) + 1;
            onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, true, item.receipt, transactionId));
            return true;
        }
    }
}
