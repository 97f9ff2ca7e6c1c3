/*
 * Level-up popup, built from the Pre/UI_LvUp prefab the first time _Instance is read. OpenUI shows
 * the player's level and score, hides the main screen's destination ball and pops the panel in
 * with a bounce; ActObj, named as the tween's callback, turns on the success effect. Any of the
 * three choice buttons grants gold through Btn1_Click. Timed invokes then reveal the free button
 * and, a second later, the close button. Either of those shrinks the panel, and CloseUI hides it,
 * starts a new task and asks UI_Main to show the ball again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LvUp : UI_Base
{
    static UI_LvUp _meInstance = null;

    Format_Num m_LvNum;
    Format_Num m_ScoreNum;
    Format_Num m_GoldNum;

    GameObject m_BtnObj;
    GameObject m_FreeObj;
    GameObject m_CloseObj;
    GameObject m_BackObj;
    GameObject m_EffectObj;


    /// <summary>
    /// Zeroing offsetMin and offsetMax makes the new instance fill Root_UI when its anchors
    /// stretch. The cached reference means the prefab is loaded only once.
    /// </summary>
    public static UI_LvUp _Instance
    {
        get
        {
            if(_meInstance == null)
            {
                GameObject InsObj = (GameObject)GameObject.Instantiate(Resources.Load("Pre/UI_LvUp"));
                InsObj.transform.SetParent(Manager_Game._Instance.Root_UI);
                InsObj.transform.localEulerAngles = Vector3.zero;
                InsObj.transform.localScale = Vector3.one;
                RectTransform rect = InsObj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = InsObj.GetComponent<UI_LvUp>();
            }
            return _meInstance;
        }
    }

    void Awake()
    {

    }

    /// <summary>
    /// The non-null m_BackObj guard turns repeat calls from OpenUI into no-ops, so each button gets
    /// its Anima_Scale and callback only once.
    /// </summary>
    void Init()
    {
        if (m_BackObj != null)
            return;
        m_BackObj = transform.Find("Back").gameObject;
        m_EffectObj = transform.Find("Back/Type_Succes").gameObject;
        m_EffectObj.SetActive(false);
        m_LvNum = transform.Find("Back/Num_LV").GetComponent<Format_Num>();
        m_ScoreNum = transform.Find("Back/Num_Score").GetComponent<Format_Num>();
        m_GoldNum = transform.Find("Back/Num_Gold").GetComponent<Format_Num>();

        m_BtnObj = transform.Find("Back/BtnObj").gameObject;


        UI_Button btn = transform.Find("Back/Btn_Free").GetComponent<UI_Button>();
        m_FreeObj = btn.gameObject;
        Anima_Scale scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn_Free_Click);


        btn = transform.Find("Back/Btn_Close").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn_Close);
        m_CloseObj = btn.gameObject;


        // Btn_1, Btn_2 and Btn_3 all route to Btn1_Click, so every choice gives the same reward.
        btn = m_BtnObj.transform.Find("Btn_1").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn1_Click);



        btn = m_BtnObj.transform.Find("Btn_2").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn1_Click);

        btn = m_BtnObj.transform.Find("Btn_3").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn1_Click);


    }


    public void OpenUI()
    {
        Init();
        Manager_Game._Instance.AddUI(this);
        UI_Main._Instance.ActDestObj(false);
        // Reset to full size first, because closing leaves the panel at 0.2 scale.
        m_BackObj.transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        m_LvNum.ShowNum(Manager_Game._Instance.MePlayer.m_Lv, "Num_BW");
        m_ScoreNum.ShowNum(Manager_Game._Instance.MePlayer.m_CurScore, "Num_BW");
        m_GoldNum.gameObject.SetActive(false);
        m_BtnObj.SetActive(true);
        m_FreeObj.SetActive(false);
        m_CloseObj.SetActive(false);
        // This object and the name "ActObj" are handed to the tween helper as the callback target
        // for the 0.5 second bounce.
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f,  gameObject, "ActObj", iTween.EaseType.easeOutBounce);
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_LvUp);
    }

    public void ActObj()
    {
        m_EffectObj.SetActive(true);
    }

    private void Btn1_Click()
    {
        // The reward is added to the player's gold, and the main screen's gold readout is
        // refreshed, before the free and close buttons appear.
        int nReward = Const_Data.GetLVUPGold();
        m_BtnObj.SetActive(false);
        m_GoldNum.gameObject.SetActive(true);
        m_GoldNum.ShowNum_X(nReward, "Num_BY", "/money", true);
        Manager_Game._Instance.MePlayer.m_Gold += nReward;
        UI_Main._Instance.RefreshUI(Type_MainUI.Type_Gold);
        // Used as a one-shot: ShowBtnFree cancels its own repeat on its first call, one second
        // after the pick.
        InvokeRepeating("ShowBtnFree", 1.0f, 1.0f);
    }

    void ShowBtnFree()
    {
        m_FreeObj.SetActive(true);
        CancelInvoke("ShowBtnFree");
        // Chains the same pattern, so the close button appears one second after the free button
        // and two seconds after the pick.
        InvokeRepeating("ShowBtnClose", 1.0f, 1.0f);
    }

    void ShowBtnClose()
    {
        m_CloseObj.SetActive(true);
        CancelInvoke("ShowBtnClose");
    }

    void Btn_Free_Click()
    {
        Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_LvUP);
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f  , gameObject, "CloseUI", iTween.EaseType.easeInBack);
        // CancelInvoke with no name stops any pending ShowBtnFree or ShowBtnClose, so no button
        // pops back in while the panel shrinks.
        CancelInvoke();
    }

    void Btn_Close()
    {
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f  , gameObject, "CloseUI", iTween.EaseType.easeInBack);
        CancelInvoke();
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
        // Turning the effect off here keeps it hidden on the next OpenUI until the bounce callback
        // runs.
        m_EffectObj.SetActive(false);
        Manager_Task._Instance.CreateNewTask();
        // UI_Main ignores this request while Manager_Game still reports a UI open.
        UI_Main._Instance.ActDestObj(true);
    }
}
