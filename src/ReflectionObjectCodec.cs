using System;
using System.Reflection;
using Boo.Lang;
using LitJson;

/// <summary>
/// Saves an object's public fields by name, each through the codec manager, as a JSON object tagged
/// with the object's type; decoding writes the saved fields back into a live object.
/// </summary>
[Serializable]
public class ReflectionObjectCodec : IObjectCodec
{
	public ReflectionObjectCodec() {}

	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		if (@object == null) {
			codecManager.writeNull(jsonWriter);
			return null;
		}
		jsonWriter.WriteObjectStart();
		jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
		foreach (FieldInfo field in @object.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			jsonWriter.WritePropertyName(field.Name);
			codecManager.encode(field.GetValue(@object), jsonWriter);
		}
		jsonWriter.WriteObjectEnd();
		return null;
	}

	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		if (target == null || @object == null || !@object.IsObject) return;
		foreach (string key in @object.Keys) {
			if (key != "type") codecManager.decodeIntoProperty(target, key, @object[key]);
		}
	}

	/// <summary>
	/// Decodes into the object the field already holds; a struct is written back into the field.
	/// </summary>
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		FieldInfo field = parent.GetType().GetField(property);
		object value = field.GetValue(parent);
		if (value == null) return;
		decodeIntoObject(value, @object, codecManager);
		if (value.GetType().IsValueType) field.SetValue(parent, value);
	}
}
