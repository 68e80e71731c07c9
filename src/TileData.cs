public interface TileData
{
	
	/// <summary>
	/// id is typed object, so callers must cast it.
	/// </summary>
	object id{get;set;}
	void updateState();
	
}
