/// <summary>
/// Encodes an Engine into data and decodes data into a GameObject or over an existing Engine, with
/// completion signals and pluggable per-type object codecs.
/// </summary>
public interface IEngineCodec
{
	void addCustomCodec(IObjectCodec codec, System.Type[] type);
	
	[Boo.Lang.DuckTyped]
	object encodeEngine(Engine engine);
	void decodeEngine(object encodedData, UnityEngine.GameObject engine);
	void decodeOverEngine(object encodedData, Engine engine);
	
	Signal1 encodeComplete
	{
		[Boo.Lang.DuckTyped]
		get;
			
	}
	Signal1 decodeComplete
	{
		[Boo.Lang.DuckTyped]
		get;
			
	}
}
