using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Saves an engine's state as JSON: each entity by name with each of its components, every component
/// through the codec registered for its type (see CodecManager). Decoding writes the saved state over
/// the live entities and components of the same names and types, in order, then dispatches
/// decodeComplete(engine) so codecs can rebind references between entities.
/// </summary>
[Serializable]
public class JsonEngineCodec : IEngineCodec
{
	private readonly CodecManager codecManager = new CodecManager();
	private readonly Signal1 _encodeComplete = new Signal1(typeof(Engine));
	private readonly Signal1 _decodeComplete = new Signal1(typeof(Engine));

	public JsonEngineCodec()
	{
		codecManager.addCodec(new EntityWrapperObjectCodec(this), new Type[] { typeof(IEntityWrapper) });
	}

	public virtual Signal1 encodeComplete
	{
		get { return _encodeComplete; }
	}

	public virtual Signal1 decodeComplete
	{
		get { return _decodeComplete; }
	}

	public virtual void addCustomCodec(IObjectCodec codec, Type[] type)
	{
		codecManager.addCodec(codec, type);
	}

	/// <summary>
	/// The engine as a JSON string: {"type":"Engine","entities":[{"name":..,"components":[..]},..]}.
	/// </summary>
	public virtual object encodeEngine(Engine engine)
	{
		JsonWriter jsonWriter = new JsonWriter();
		jsonWriter.WriteObjectStart();
		jsonWriter.WriteKeyValue("type", engine.GetType().ToString());
		jsonWriter.WritePropertyName("entities");
		jsonWriter.WriteArrayStart();
		foreach (GameObject entity in engine.getEntities())
		{
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("name", entity.name);
			jsonWriter.WritePropertyName("components");
			jsonWriter.WriteArrayStart();
			foreach (Component component in entity.GetComponents<Component>())
			{
				codecManager.getCodec(component.GetType()).encode(component, codecManager, jsonWriter);
			}
			jsonWriter.WriteArrayEnd();
			jsonWriter.WriteObjectEnd();
		}
		jsonWriter.WriteArrayEnd();
		jsonWriter.WriteObjectEnd();
		encodeComplete.dispatch(engine);
		return jsonWriter.ToString();
	}

	/// <summary>
	/// Decodes over the entities under the given object.
	/// </summary>
	public virtual void decodeEngine(object encodedData, GameObject engine)
	{
		Engine entities = new Engine();
		entities.entityParent = engine.transform;
		decodeOverEngine(encodedData, entities);
	}

	public virtual void decodeOverEngine(object encodedData, Engine engine)
	{
		JsonData data = JsonMapper.ToObject(Convert.ToString(encodedData));
		foreach (JsonData entityData in data["entities"])
		{
			GameObject entity = engine.getEntityByName(entityData["name"].GetString());
			if (entity) decodeEntity(entity, entityData["components"]);
		}
		decodeComplete.dispatch(engine);
	}

	/// <summary>
	/// A saved component goes to the live component of the same type with the same place among the
	/// entity's components of that type.
	/// </summary>
	private void decodeEntity(GameObject entity, JsonData componentsData)
	{
		Component[] components = entity.GetComponents<Component>();
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (JsonData componentData in componentsData)
		{
			if (componentData == null || !componentData.IsObject || !componentData.ContainsKey("type")) continue;
			string type = componentData["type"].GetString();
			seen.TryGetValue(type, out int place);
			seen[type] = place + 1;
			foreach (Component component in components)
			{
				if (component.GetType().ToString() != type || place-- > 0) continue;
				codecManager.getCodec(component.GetType()).decodeIntoObject(component, componentData, codecManager);
				break;
			}
		}
	}
}
