using System.Collections;
using LitJson;

/// <summary>
/// JsonData.Contains(key), which the NuGet LitJson lacks: true when the data is an object that
/// holds the key; and Field(key), the text of a key, empty when it is missing or null.
/// </summary>
public static class JsonDataExtensions
{
    public static bool Contains(this JsonData data, string key)
    {
        return data != null && data.IsObject && ((IDictionary)data).Contains(key);
    }

    public static string Field(this JsonData data, string key)
    {
        return data.Contains(key) && data[key] != null ? data[key].ToString() : string.Empty;
    }
}
