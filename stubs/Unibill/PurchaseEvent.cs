// Stand-in for the Unibill in-app billing plug-in: a completed purchase.
namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchaseEvent(PurchasableItem item, bool isNewPurchase, string receipt, string transactionId)
        {
            PurchasedItem = item;
            IsNewPurchase = isNewPurchase;
            Receipt = receipt;
            TransactionId = transactionId;
        }

        public PurchasableItem PurchasedItem { get; private set; }
        public bool IsNewPurchase { get; private set; }
        public string Receipt { get; private set; }
        public string TransactionId { get; private set; }
    }
}
