/*
 * Holds a pro store tile's purchase id, whether it can be bought, its price as text and whether a
 * banner shows. Its one constructor sets all four.
 */
using System;

[Serializable]
public class ProStoreTileData : TileData
{
    public string purchaseId;
    public bool canPurchase;
    public string price;
    public bool showBanner;


    public ProStoreTileData(string purchaseId, bool canPurchase, string price, bool showBanner)
    {
        this.purchaseId = purchaseId;
        this.canPurchase = canPurchase;
        this.price = price;
        this.showBanner = showBanner;
    }
}
