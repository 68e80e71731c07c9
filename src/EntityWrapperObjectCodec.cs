/*
 * Encodes a reference to another entity as that entity's GameObject name, and resolves the name
 * back to a GameObject on decode. Resolution waits for the engine codec's decodeComplete signal,
 * so the lookup runs after the whole engine has been decoded.
 */
using System;
using Boo.Lang;
using UnityEngine;
using LitJson;

[System.Serializable]
public class EntityWrapperObjectCodec : IObjectCodec
{
	private IEngineCodec engineCodec;
	
	public EntityWrapperObjectCodec(IEngineCodec engineCodec) {
		this.engineCodec = engineCodec;
	}
	
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		var entityName = (@object as Component).gameObject.name;
		// An unnamed entity is only logged. Encoding goes on and writes the empty name, which
		// decode then skips.
		if (string.IsNullOrEmpty(entityName)) Debug.LogException(new Exception("Entity doesn't have a name. To encode an entity as a property that entity must be named."));
		
		jsonWriter.WriteObjectStart();
		jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
		jsonWriter.WriteKeyValue("entity", entityName);
		jsonWriter.WriteObjectEnd();
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		var entityWrapper = target as IEntityWrapper;
		if (entityWrapper == null) return;
		
		var entityName = @object["entity"].GetString();
		// addOnce registers the lookup for a single firing. An empty name schedules nothing and
		// leaves entity as it was.
		if (!string.IsNullOrEmpty(entityName)) engineCodec.decodeComplete.addOnce(delegate(Engine engine) {
			var component = engine.getEntityByName(entityName);
			entityWrapper.entity = component.gameObject;
		});
	}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
