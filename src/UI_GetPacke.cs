/*
 * Popup panel that shows the player's red-package totals from Manager_Game, with buttons that
 * animate it closed. The first access to _Instance loads the prefab from Resources, parents it
 * under the game's UI root and caches the component. OpenUI fills the texts, saves RedPackageNum
 * to PlayerPrefs, registers with Manager_Game and plays a bounce scale while hiding UI_Main's
 * destination objects. CloseUI hides the panel and shows those objects again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_GetPacke : UI_Base
{
    static UI_GetPacke _meInstance;

    public static UI_GetPacke _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                GameObject obj = Instantiate(Resources.Load("Pre/UI_GetPacke") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                // Zero offsets set the rect's edges equal to its anchor edges.
                rect.offsetMax = Vector2.zero;
                rect.offsetMin = Vector2.zero;
                _meInstance = obj.GetComponent<UI_GetPacke>();
            }
            return _meInstance;
        }
    }

    #region UIParament
    GameObject m_BackObj;
    Text m_TotalCash;
    Text m_LastCash;
    Text m_GetCash;
    #endregion
    public void OpenUI()
    {
        Init();
        // Amount remaining to 100, rounded to two places: RedPackageNum 37.456 gives 62.54.
        m_LastCash.text = "再赚" + Math.Round(100 - Manager_Game._Instance.RedPackageNum, 2) + "即可提现";

        PlayerPrefs.SetFloat("RedPackageNum", Manager_Game._Instance.RedPackageNum);

        m_TotalCash.text = Math.Round(Manager_Game._Instance.RedPackageNum, 2) + "元";
        m_GetCash.text = Manager_Game._Instance.AddPackageNum + "元";
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        gameObject.SetActive(true);
        // The scale is reset before the tween so a reopened panel does not start from the 0.2
        // scale left by closing.
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.one * 0.2f, 0.5f, iTween.EaseType.easeOutBounce);
        UI_Main._Instance.ActDestObj(false);
    }

    void Init()
    {
        // Runs once, so the buttons and their Anima_Scale components are wired only on the first
        // OpenUI.
        if (m_BackObj != null)
        {
            return;
        }
        m_BackObj = transform.Find("Back").gameObject;
        //Text注册
        m_TotalCash = transform.Find("Back/totalCash").GetComponent<Text>();
        m_LastCash = transform.Find("Back/lastCash").GetComponent<Text>();
        m_GetCash = transform.Find("Back/GetCash").GetComponent<Text>();


        // OpenUI overwrites these texts right after Init returns.
        m_LastCash.text = "再赚" + (100 - Manager_Game._Instance.RedPackageNum) + "元即可提现！";
        m_TotalCash.text = "" + Manager_Game._Instance.RedPackageNum;
        m_GetCash.text = "" + Manager_Game._Instance.AddPackageNum;

        UI_Button btn = transform.Find("Back/btn_GetCash").GetComponent<UI_Button>();
        Anima_Scale scale = btn.gameObject.AddComponent<Anima_Scale>();

        // The cash button acts on release only.
        btn.SetBtnCall(null, BtnGetCash, null);


        btn = transform.Find("Back/btn_MakeMoney").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();

        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");

        btn.SetBtnCall(null, BtnMakeMoney, null);



        btn = transform.Find("Back/btn_Close").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();

        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");

        // btn_Close uses the same release handler as btn_MakeMoney, so both close the panel.
        btn.SetBtnCall(null, BtnMakeMoney, null);
    }

    void BtnMakeMoney()
    {
        // Shrinks the back panel to 0.2 and passes this object and the name "CloseUI" as the end
        // callback. The name must match the CloseUI method.
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
    void BtnGetCash()
    {
        Debug.Log("别点了，钱不够");
    }
    public void CloseUI()
    {
        gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);

    }
}
