using LitJson;

/// <summary>
/// The LitJson calls the codecs and DrawNode make that LitJson does not offer in that form: a key
/// and value in one call, and the typed getters it only implements as IJsonWrapper members.
/// </summary>
public static class LitJsonExtensions
{
    /// <summary>Writes the property name, then the value as JsonMapper writes it.</summary>
    public static void WriteKeyValue(this JsonWriter writer, string key, object value)
    {
        writer.WritePropertyName(key);
        JsonMapper.ToJson(value, writer);
    }

    public static string GetString(this JsonData data) { return ((IJsonWrapper)data).GetString(); }

    public static int GetInt(this JsonData data) { return ((IJsonWrapper)data).GetInt(); }

    public static double GetDouble(this JsonData data) { return ((IJsonWrapper)data).GetDouble(); }

    public static bool GetBoolean(this JsonData data) { return ((IJsonWrapper)data).GetBoolean(); }
}
