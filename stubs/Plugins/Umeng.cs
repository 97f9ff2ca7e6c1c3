// Stand-in for the Umeng analytics SDK's Unity API: prints what it is given.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[Umeng] StartWithAppKeyAndChannelId appKey=" + appKey + " channelId=" + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[Umeng] SetLogEnabled " + value);
        }
    }
}
