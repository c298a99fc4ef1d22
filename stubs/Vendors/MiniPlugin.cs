// Stand-in for the native app-update plugin's static API: called members only, each printed.
public static class MiniPlugin
{
    public static void UpdateApp(string url)
    {
        SdkCall.Print("MiniPlugin.UpdateApp", url);
    }
}
