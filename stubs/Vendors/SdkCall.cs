// Shared by the vendor stand-ins: prints a call as "[sdk] <class>.<method>(<args>)", as the device
// stand-in prints "[android] ...".
internal static class SdkCall
{
    public static string Print(string name, params object[] args)
    {
        UnityEngine.Debug.Log("[sdk] " + name + "(" + string.Join(", ", args) + ")");
        return string.Empty;
    }
}
