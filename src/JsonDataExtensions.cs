using System.Collections;
using LitJson;

/// <summary>
/// JsonData.Contains(key), which the NuGet LitJson lacks: true when the data is an object that
/// holds the key.
/// </summary>
public static class JsonDataExtensions
{
    public static bool Contains(this JsonData data, string key)
    {
        return data != null && data.IsObject && ((IDictionary)data).Contains(key);
    }
}
