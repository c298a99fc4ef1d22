using LitJson;
using UnityEngine;

/// <summary>
/// 文件工具
/// </summary>
public static class FileUtils
{
    /// <summary>
    /// The JSON of a text file in Resources, or null when there is none.
    /// </summary>
    public static JsonData ReadResourceTextToJson(string path)
    {
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (asset == null)
            return null;
        JsonData data = JsonMapper.ToObject(asset.text);
        Resources.UnloadAsset(asset);
        return data;
    }
}
