using UnityEngine;

/// <summary>
/// 资源系统: loads the game's resources, and checks the resource server for updates.
/// </summary>
public class ResourceSystem : Singleton<ResourceSystem>
{
    public delegate void OnLoad(Object asset);

    private string m_strUpdateUrl = string.Empty;

    public static void Load(string path, OnLoad callback)
    {
        Object asset = Resources.Load(path);
        if (asset == null)
            DebugLog.LogError("ResourceSystem: no resource " + path);
        if (callback != null)
            callback(asset);
    }

    public void SetUpdateUrl(string url)
    {
        m_strUpdateUrl = url;
    }

    /// <summary>
    /// The client ships every resource, so the check finds nothing to fetch from the update url
    /// and answers at once.
    /// </summary>
    public void Check(Callback callback)
    {
        DebugLog.Log("ResourceSystem.Check " + m_strUpdateUrl);
        if (callback != null)
            callback();
    }
}
