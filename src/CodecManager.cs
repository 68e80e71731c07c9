using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// Picks the codec for a value and writes or reads plain values. A type's codec is the one registered
/// for it, else for its nearest base type, else for an interface it has; with none, components and
/// plain objects go through the reflection codec, while engine objects held in fields are not saved
/// (written as null). A null in the saved data leaves the field as it is.
/// </summary>
[Serializable]
public class CodecManager
{
	private readonly Dictionary<Type, IObjectCodec> codecs = new Dictionary<Type, IObjectCodec>();
	private readonly IObjectCodec reflectionCodec = new ReflectionObjectCodec();
	private readonly IObjectCodec nullCodec = new NullCodec();

	public virtual void addCodec(IObjectCodec codec, Type[] types)
	{
		foreach (Type type in types) codecs[type] = codec;
	}

	/// <summary>
	/// The codec for an entity's component.
	/// </summary>
	public virtual IObjectCodec getCodec(Type type)
	{
		return findCodec(type) ?? reflectionCodec;
	}

	/// <summary>
	/// The codec for a value held in a field.
	/// </summary>
	public virtual IObjectCodec getFieldCodec(Type type)
	{
		return findCodec(type) ?? (typeof(UnityEngine.Object).IsAssignableFrom(type) ? nullCodec : reflectionCodec);
	}

	private IObjectCodec findCodec(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			if (codecs.TryGetValue(t, out IObjectCodec codec)) return codec;
		}
		foreach (Type face in type.GetInterfaces())
		{
			if (codecs.TryGetValue(face, out IObjectCodec codec)) return codec;
		}
		return null;
	}

	public virtual void writeNull(JsonWriter jsonWriter)
	{
		jsonWriter.Write(null as string);
	}

	public static bool isPlainValue(Type type)
	{
		return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
	}

	/// <summary>
	/// Writes a field's value. An entity reference is written through its codec as a component of
	/// the entity it names.
	/// </summary>
	public virtual void encode(object value, JsonWriter jsonWriter)
	{
		if (value == null || value is Delegate || (value is UnityEngine.Object engineObject && !engineObject))
		{
			writeNull(jsonWriter);
		}
		else if (value is string text)
		{
			jsonWriter.Write(text);
		}
		else if (value is bool flag)
		{
			jsonWriter.Write(flag);
		}
		else if (value is double || value is float || value is decimal)
		{
			jsonWriter.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
		else if (isPlainValue(value.GetType()))
		{
			jsonWriter.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		else if (value is IEntityWrapper wrapper)
		{
			if (wrapper.entity) getFieldCodec(value.GetType()).encode(wrapper.entity.transform, this, jsonWriter);
			else writeNull(jsonWriter);
		}
		else
		{
			getFieldCodec(value.GetType()).encode(value, this, jsonWriter);
		}
	}

	/// <summary>
	/// Reads a plain value saved by encode as the given type.
	/// </summary>
	public virtual object decodeValue(JsonData data, Type type)
	{
		object value;
		if (data.IsString) value = data.GetString();
		else if (data.IsBoolean) value = data.GetBoolean();
		else if (data.IsDouble) value = data.GetDouble();
		else if (data.IsLong) value = ((IJsonWrapper)data).GetLong();
		else value = data.GetInt();
		if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads a field of parent back: plain values are set, objects are decoded into the one the
	/// field holds by that object's codec.
	/// </summary>
	public virtual void decodeIntoProperty(object parent, string property, JsonData data)
	{
		System.Reflection.FieldInfo field = parent.GetType().GetField(property);
		if (field == null || data == null) return;
		if (isPlainValue(field.FieldType))
		{
			field.SetValue(parent, decodeValue(data, field.FieldType));
			return;
		}
		object current = field.GetValue(parent);
		getFieldCodec(current != null ? current.GetType() : field.FieldType).decodeIntoProperty(parent, property, data, this);
	}
}
