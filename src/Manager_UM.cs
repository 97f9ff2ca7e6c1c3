/*
 * Starts Umeng analytics when the scene starts, with logging off and the channel set to Android in
 * Awake so it is ready before Start uses it.
 */
using UnityEngine;
using Umeng;

public class Manager_UM : MonoBehaviour
{
    private static Manager_UM _meInstance;
    public static Manager_UM _Instance { get { return _meInstance; } }
    public string strChannel = "";

    void Awake()
    {
        _meInstance = this;
        strChannel = "Android";
    }

    void Start()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", strChannel);
        Umeng.Analytics.SetLogEnabled(false);
    }
}
