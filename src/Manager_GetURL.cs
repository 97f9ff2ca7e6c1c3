/*
 * Fetches three remote settings once at startup, each in its own coroutine started from Awake. One
 * response is parsed into constList through courseStuNoticeData.DesJsonList, one sets the ad SDK
 * type on Manager_SDK and passes it on, and one sets the OpenUIad flag. The requests run
 * independently, so their results can arrive in any order. On an HTTP or network error each
 * request only logs, and its target keeps its previous value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.SceneManagement;

public class Manager_GetURL : MonoBehaviour
{
    //服务器地址
    string uRL = "http://config.example/xqj/BallData.json";


    //SDK加载顺序设置地址
    string uRL_SDK= "http://config.example/xqj/SDKbool.txt";

    //关闭红包弹窗广告地址
    string uRL_Closead = "http://config.example/xqj/CloseAD.txt";


    /// <summary>
    /// Set in Awake, so getInstance returns null until this component has awakened, and returns the
    /// last instance that did.
    /// </summary>
    private static Manager_GetURL instance;
    /// <summary>
    /// Stays at its default of false unless the response is exactly "0". "1" sets it false, and any
    /// other text leaves it unchanged.
    /// </summary>
    public bool OpenUIad;  //是否打开了关闭红包广告功能  

    /// <summary>
    /// Null until GetURLData succeeds, so code that reads it early in the game must handle null.
    /// </summary>
    public List<courseStuNoticeData> constList;

    public static Manager_GetURL getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        StartCoroutine(GetURLData());
        StartCoroutine(GetURLSDKData());
        StartCoroutine(GetRedPackeCloseData());
    }

    IEnumerator GetRedPackeCloseData()
    {

        //创建访问WWW
        UnityWebRequest webRequest = UnityWebRequest.Get(uRL_Closead);

        yield return webRequest.SendWebRequest();

        //判断是否访问出错
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.LogError("获取红包关闭显示参数有误！  " + webRequest.error);            
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            // The match is exact, so a response with a trailing newline or space matches neither
            // branch.
            if (webRequest.downloadHandler.text == "0")   //可以关闭红包广告
            {
                Debug.Log("当前打开了关闭弹广告功能");
                OpenUIad = true;       
            }
            else if (webRequest.downloadHandler.text == "1")   //不可以关闭
            {
                Debug.Log("当前禁止了关闭弹广告功能");
                OpenUIad = false;              
            }               
        }
        webRequest.Dispose();
    }

    IEnumerator GetURLSDKData()
    {

        //创建访问WWW
        UnityWebRequest webRequest = UnityWebRequest.Get(uRL_SDK);

        yield return webRequest.SendWebRequest();

        //判断是否访问出错
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.LogError("获取SDK参数有误！  " + webRequest.error);
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            // Only the exact texts "0" and "1" change mySDKType. Anything else is logged, and the
            // previous value is kept.
            if (webRequest.downloadHandler.text == "0")
            {
                Debug.Log("当前调用ViVO的SDK!");
                Manager_SDK._Instance.mySDKType = (int)Manager_SDK.SDKType.VivoSDKType;
            }
            else if (webRequest.downloadHandler.text == "1")
            {
                Debug.Log("当前调用广点通的SDK!");
                Manager_SDK._Instance.mySDKType = (int)Manager_SDK.SDKType.GDTSDKType;
            }
            else
            {
                Debug.Log("获取错误: " + webRequest.downloadHandler.text);
            }

            // Runs for every successful response, including unrecognised text, so the Java side
            // receives whatever mySDKType holds. It relies on Manager_SDK.Start having created the
            // Java object.
            Manager_SDK._Instance.TellSDKType();
        }
        webRequest.Dispose();
    }

    IEnumerator GetURLData()
    {

        //创建访问WWW
        UnityWebRequest webRequest = UnityWebRequest.Get(uRL);

        yield return webRequest.SendWebRequest();

        //判断是否访问出错
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.LogError("获取Json参数有误！  " + webRequest.error);
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            // On an error this line is skipped, and constList keeps its old value.
            constList = courseStuNoticeData.DesJsonList(webRequest.downloadHandler.text);


        }
        webRequest.Dispose();
    }
}
