/// <summary>
/// A base tile with a virtual id and an empty updateState that subclasses can override.
/// </summary>
public class TileData
{
	
	public virtual object id{get;set;}
	public virtual void updateState(){}
	
}
