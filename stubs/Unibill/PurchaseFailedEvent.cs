// Stand-in for the Unibill in-app billing plug-in: a purchase that did not go through.
namespace Unibill
{
    public class PurchaseFailedEvent
    {
        public PurchaseFailedEvent(PurchasableItem item)
        {
            PurchasedItem = item;
        }

        public PurchasableItem PurchasedItem { get; private set; }
    }
}
