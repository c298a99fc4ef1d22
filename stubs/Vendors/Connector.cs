// Stand-in for the native web-view connector's static API (Connector.Connector): called members
// only, each printed.
namespace Connector
{
    public static class Connector
    {
        public static void ClearWebCookie()
        {
            SdkCall.Print("Connector.Connector.ClearWebCookie");
        }
    }
}
