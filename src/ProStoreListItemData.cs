/*
 * Holds one pro store list row: purchase details, name, sprite and its index within a list of
 * listLength rows.
 */
using System;

[Serializable]
public class ProStoreListItemData : TileData
{
    public string purchaseId;
    public bool canPurchase;
    public string price;
    public string name;
    public int listIndex;
    public int listLength;
    public BitmapSprite display;

    public ProStoreListItemData()
    {
    }
}
