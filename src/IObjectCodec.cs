/// <summary>
/// Per-type codec that writes an object through a LitJson writer and decodes JSON into an object or
/// a named property.
/// </summary>
public interface IObjectCodec
{
	[Boo.Lang.DuckTyped]
	object encode(object @object, CodecManager codecManager, LitJson.JsonWriter jsonWriter);
	void decodeIntoObject(object target, LitJson.JsonData @object, CodecManager codecManager);
	void decodeIntoProperty(object parent, string property, LitJson.JsonData @object, CodecManager codecManager);
}
