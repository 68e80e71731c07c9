// Stand-in for the Unibill in-app billing plug-in: one item of the inventory.
namespace Unibill
{
    public class PurchasableItem
    {
        public PurchasableItem(string id, string name, PurchaseType purchaseType)
        {
            Id = id;
            this.name = name;
            PurchaseType = purchaseType;
        }

        public string Id { get; private set; }
        public string name { get; private set; }
        public PurchaseType PurchaseType { get; private set; }

        // No store is reached here, so no price is known.
        public string localizedPriceString { get { return null; } }
        public string isoCurrencySymbol { get { return null; } }
        public decimal priceInLocalCurrency { get { return 0m; } }

        // The receipt of the last purchase of this item; null while it was never bought.
        public string receipt { get; internal set; }
    }
}
