using UnityEngine;

/// <summary>
/// 平台插件: the channel platform's native object, for what the game asks of the platform itself.
/// </summary>
public class PlatformPlugin
{
    private readonly AndroidJavaObject m_pobjPlatform =
        new AndroidJavaClass("com.ifreeteam.unityplugin.Platform").GetStatic<AndroidJavaObject>("platform");

    public void OpenWebview(string url)
    {
        m_pobjPlatform.Call("OpenWebview", url);
    }
}
