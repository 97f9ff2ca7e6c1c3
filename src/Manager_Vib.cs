using UnityEngine;
using System.Text;
using System.Runtime.InteropServices;

#if UNITY_EDITOR || UNITY_EDITOR_64 || UNITY_EDITOR_OSX || UNITY_STANDALONE_OSX || UNITY_XBOX360 || UNITY_XBOXONE || UNITY_APPLETV
using UnityEngine.Assertions;
#endif

public class Manager_Vib : MonoBehaviour
{
    private static Manager_Vib _meInstance;
    public bool bShakeOn;    
    public static Manager_Vib _Instance { get { return _meInstance; } }
    public string PhoneCode { get { return strCode;} }
    string strCode = "";
    StringBuilder StrBuild = new StringBuilder();

    [DllImport("__Internal", EntryPoint = "GetIphoneADID")]
    private static extern string GetIphoneADID();

    private AndroidJavaObject JavaObject;

    void Awake()
    {
        _meInstance = this;
    }
    private AndroidJavaObject Jo
    {
        get {
            if (JavaObject == null)
            {
                AndroidJavaClass JC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                JavaObject = JC.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return JavaObject;
        }
    }

    void Start()
    {
        if (Jo != null)
        {
            Jo.Call("GetIMEICode");
        }
    }
    public void IMEICode(string str)
    {
        strCode = str;
    }

    public void ClickShakeBtn()
    {
        if (bShakeOn== false)
        {
            return;
        }
        if (Jo!=null)
        {
            Jo.Call("PlayShake");
        }
    }
}
