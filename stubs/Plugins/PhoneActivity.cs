// Stand-in for the game's Android activity (com.unity3d.player.UnityPlayer.currentActivity) and its ad
// SDKs: prints each call; a rewarded video counts as watched and OnRewarded(name) goes to "Manager" on
// the next frame, as the activity's UnitySendMessage does.
using UnityEngine;

public class PhoneActivity : AndroidJavaObject
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", "currentActivity", new PhoneActivity());
    }

    public override void Call(string method, params object[] args)
    {
        Debug.Log("[Activity] " + method + "(" + string.Join(", ", args) + ")");
        if ((method == "LoadADRewardVideo" || method == "LoadADRewardVideoByVivo") && args.Length > 0)
        {
            string name = args[0].ToString();
            Host.Post(() =>
            {
                GameObject manager = GameObject.Find("Manager");
                if (manager != null) manager.SendMessage("OnRewarded", name);
            });
        }
    }
}
