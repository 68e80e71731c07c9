/*
 * Writes JSON null for any value it is given, and ignores every decode request, so the target or
 * property is left untouched.
 */
using System;
using Boo.Lang;
using LitJson;

[System.Serializable]
public class NullCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		jsonWriter.Write(null as string);
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {}
}
