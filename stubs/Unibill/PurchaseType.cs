// Stand-in for the Unibill in-app billing plug-in: the kind of a store item.
namespace Unibill
{
    public enum PurchaseType
    {
        Consumable,
        NonConsumable
    }
}
