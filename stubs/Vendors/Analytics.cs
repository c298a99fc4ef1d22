// Stand-in for the Umeng analytics SDK's static API (Umeng.Analytics): called members only, each
// printed.
namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            SdkCall.Print("Umeng.Analytics.StartWithAppKeyAndChannelId", appKey, channelId);
        }

        public static void Event(string eventId)
        {
            SdkCall.Print("Umeng.Analytics.Event", eventId);
        }
    }
}
