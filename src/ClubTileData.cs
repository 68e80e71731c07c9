using System;

/// <summary>
/// Club house tile; the id (a MenuNames entry such as "clothing") picks the prefab and the screen it
/// opens.
/// </summary>
[Serializable]
public class ClubTileData : TileData
{
    private string _id;

    public ClubTileData(string id)
    {
        this.id = id;
    }

    public override object id
    {
        get { return _id; }
        set { _id = (string) value; }
    }
}
