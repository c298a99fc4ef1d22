// Stand-in for the Umeng analytics SDK's static API (Umeng.Analytics): called members only, each
// printed.
namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId)
        {
            SdkCall.Print("Umeng.Analytics.Event", eventId);
        }
    }
}
