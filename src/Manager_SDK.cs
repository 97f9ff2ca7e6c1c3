/*
 * Connects the game to ad code on the Android side through the current activity's Java object,
 * choosing each call by mySDKType. Start gets the activity and invokes ShowBannerAd five seconds
 * later. mySDKType is set from outside, and then TellSDKType passes it over. OnRewarded takes a
 * string naming the ad that finished, then grants the matching reward and refreshes the UI.
 */
using UnityEngine;
using UnityEngine.UI;

//管理广告SDK调用
public class Manager_SDK : MonoBehaviour
{
	static private Manager_SDK _meInstance;
	public static Manager_SDK _Instance
    {
		get
        {
			return _meInstance;
        }
    }

	//当前激活的SDK
	public enum SDKType
	{
		VivoSDKType,
		GDTSDKType
	}
	private static AndroidJavaObject currentActivity;

	private AndroidJavaClass mJc;
	private AndroidJavaObject mJo;

	/// <summary>
	/// Stores an SDKType value as an int. Its default of 0 is VivoSDKType until it is changed.
	/// </summary>
	public int mySDKType;   //代表当前激活的SDK类型

	private void Awake() 
	{
		_meInstance = this;
	}
    private void Start()
    {
		// mJo is null until this runs, so every Java call in this class needs Start to have run
		// first.
		mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");

		// Invoked by name after 5 seconds, so it uses whatever mySDKType holds at that moment.
		Invoke("ShowBannerAd", 5);
    }

    //调用原生插屏
    public void LoadADInterstitia()
    {
		// Only GDTSDKType gets an interstitial. Any other type just logs.
		if (mySDKType == (int)SDKType.GDTSDKType)   //广点通的SDK
        {
			mJo.Call("LoadADInterstitia");
			return;
        }
		Debug.Log("GameLog:未接入插屏广告");
	}

	//插入类型
	public void TellSDKType()
    {
		// Sends the type as its number in text, for example "1" for GDTSDKType.
		mJo.Call("SetSDKType", mySDKType.ToString());
    }

	//加载激励广告
	public void ShowRewardAd(Type_AD _ADType,bool bCheckTime = true)
	{
		if (mySDKType == (int)SDKType.GDTSDKType)   //广点通的SDK
		{
			// The Type_AD value is sent as its member name.
			mJo.Call("LoadADRewardVideo", _ADType.ToString());
			return;
		}
		if (mySDKType == (int)SDKType.VivoSDKType)   //VIVO的SDK
		{
			mJo.Call("LoadADRewardVideoByVivo", _ADType.ToString());
			return;
		}
		Debug.LogError("定义超出种类!");
	}
	//加载Banner广告
	public void ShowBannerAd()
	{
		if (mySDKType == (int)SDKType.GDTSDKType)   //广点通的SDK
		{
			mJo.Call("LoadADBannerByGDT");
			return;
		}
		if (mySDKType == (int)SDKType.VivoSDKType)   //VIVO的SDK
		{
			mJo.Call("LoadADBannerByVivo");
			return;
		}
		Debug.LogError("加载Banner失败!请检查后端SDK配置!");
	}

	public void ShowInterstitialADActivity()
	{
		mJo.Call("LoadADInterstitia");
	}

	public void initVivoBannerView()
    {
		mJo.Call("");
    }


	////关闭游戏
	public void CloseGame(string text)
	{
		Debug.Log(text);
		Application.Quit();
	}

	public void OnRewarded(string aD_Type)
	{
		// Each case string matches one reward. An unknown string does nothing.
		switch (aD_Type)
		{
			case "AD_ReLive":
				UI_Result._Instance.CloseThisUI();
				UI_Reward._Instance.OpenUI("复活+1", false);
				// Continues with a third of the initial shot count, rounded down by integer
				// division.
				Manager_Game._Instance.ContinueGame(Const_Data.InitShotNum / 3);
				break;
			case "AD_S_Skin":
				UI_Scene._Instance.CompleteCallBack();
				break;
			case "AD_N_Skin":
			case "AD_T_Skin":
			case "AD_V_Skin":
				UI_Skin._Instance.CompleteCallBack();
				break;
			case "AD_Bomb":
				Manager_Game._Instance.MePlayer.m_BombNum++;
				UI_Main._Instance.RefreshUI(Type_MainUI.Type_Bomb);
				UI_Reward._Instance.OpenUI("ball_bomb", true);
				break;
			case "AD_LvUP":
				Manager_Game._Instance.MePlayer.m_Gold += Const_Data.nViewGold;
				UI_Main._Instance.RefreshUI(Type_MainUI.Type_Gold);
				UI_Reward._Instance.OpenUI("金币+" + Const_Data.nViewGold, false);
				break;
			case "AD_Random":
				Manager_Game._Instance.MePlayer.m_RadomNum++;
				UI_Main._Instance.RefreshUI(Type_MainUI.Type_Random);
				UI_Reward._Instance.OpenUI("ball_random", true);
				break;
			case "AD_RedPackage":
				// When AddRedPackageNum returns false, the limit panel is shown instead of the
				// reward.
				if (Manager_Game._Instance.AddRedPackageNum())
				{
					UI_Main._Instance.RefreshPackageNum();
					UI_GetPacke._Instance.OpenUI();
				}
				else
				{
					UI_PackgeMax._Instance.OpenUI();
				}
				break;
		}
	}
}
