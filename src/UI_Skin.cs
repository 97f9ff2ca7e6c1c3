/*
 * A singleton skin panel that pages through skin groups (background, table, VIP), creating one
 * Pre_SkinGroup per index on demand and reusing it afterwards. OpenUI runs Init once, shows group
 * 0 and plays the open animation. RefreshTile reads m_CurGroup to set the title and cache the
 * cheapest skin's price and ID in m_nUnlockGold and m_nUnlockID, which the gold button and the ad
 * reward then act on. The close button only starts a close animation; Anima_CloseEnd resets the
 * scene root and hides the panel. Page turns are throttled by m_InvokeTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UI_Skin : UI_Base
{
    private static UI_Skin _meInstance;
    /// <summary>
    /// Creates the prefab on first access. Awake also assigns _meInstance, so a copy already in the
    /// scene is picked up.
    /// </summary>
    public static UI_Skin _Instance {
        get {
            if (_meInstance == null) {
                GameObject obj = Instantiate(Resources.Load("Pre/UI_Skin") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_Skin>();
            }
            return _meInstance;
        }
    }

    //预制体原型
    public GameObject Pre_Skin {
        // Loaded from Resources on first access and cached in m_Pre_Skin.
        get {
            if (m_Pre_Skin == null) {
                m_Pre_Skin = Resources.Load("Pre/Pre_Skin") as GameObject;
            }
            return m_Pre_Skin;
        }
    }

    /// <summary>
    /// The minimum number of seconds between left and right page turns.
    /// </summary>
    private float m_InvokeTime=1;

    private GameObject m_Pre_Group;                                  //子界面组分页
    private GameObject m_Pre_Skin;                                   //子界面皮肤预制体
    /// <summary>
    /// Maps each group index to its page object, which is created once and then reused.
    /// </summary>
    private Dictionary<int, Pre_SkinGroup> m_GroupList = new Dictionary<int, Pre_SkinGroup>();
    private Transform m_Root_List;                                   //皮肤子界面预制体加载点
    private int m_CurGroup;                                          //当前游标
    private int m_MaxGroup;                                          //最大游标
    private Pre_Skin m_SelSkin;                                      //当前子皮肤
    private Pre_SkinGroup m_Group;                                   //当前子界面

    private int m_nUnlockGold;                                       //当前解锁金币
    private int m_nUnlockID;                                         //当前解锁ID
    private GameObject m_TaskObj;                                    //当前任务组件
    private Image m_Tilte;                                           //界面标题
    private Format_Num m_Btn1_Num;                                      //BTN1气泡数值
    private Format_Num m_Btn2_Num;                                      //BTN2气泡数值
    private Animator m_Anima;                                        //动画组件
    private RectTransform m_UIRect;                                  //UI Rect
    private float m_fClickTime;                                      //当前点击时间
    private bool bSyncToScene;                                       //是否同步场景变化
    private bool bCheckOrigin;
    //广告组件
    private Image m_NoticeBtn;                                       //广告界面按钮
    private GameObject m_NoticeIcon;                                 //广告界面图标

    private void Awake()
    {
        // Registers a copy that exists before the getter runs, so the getter does not instantiate
        // a second one.
        _meInstance = this;
    }

    //初始化界面
    private void Init()
    {
        // m_Pre_Group is set only in this method, so a non-null value means the buttons are
        // already wired.
        if (m_Pre_Group != null) return;
        //获取相关预制体节点
        m_Anima = transform.Find("UI").GetComponent<Animator>();
        m_UIRect = transform.Find("UI").GetComponent<RectTransform>();
        m_Pre_Group = Resources.Load("Pre/Child_Group") as GameObject;
        m_Root_List = transform.Find("UI/List_Skin");
        m_Tilte = transform.Find("UI/Title").GetComponent<Image>();
        //绑定相关的按钮事件
        UI_Button btnleft = transform.Find("UI/Btn_Left").GetComponent<UI_Button>();
        Anima_Scale btnleftAnima = btnleft.gameObject.AddComponent<Anima_Scale>();
        btnleftAnima.AddAnima("down", Const_Data.BtnDownAnima);
        btnleftAnima.AddAnima("up", Const_Data.BtnUpAnima);
        btnleft.SetAnimaCompent(btnleftAnima);
        btnleft.SetAnima("down", "up");
        btnleft.SetBtnCall(null, Btn_Left_Click);
        UI_Button btnright = transform.Find("UI/Btn_Right").GetComponent<UI_Button>();
        Anima_Scale btnrightAnima = btnright.gameObject.AddComponent<Anima_Scale>();
        btnrightAnima.AddAnima("down", Const_Data.BtnDownAnima);
        btnrightAnima.AddAnima("up", Const_Data.BtnUpAnima);
        btnright.SetAnimaCompent(btnrightAnima);
        btnright.SetAnima("down", "up");
        btnright.SetBtnCall(null, Btn_Right_Click);
        UI_Button btnclose = transform.Find("UI/Btn_Close").GetComponent<UI_Button>();
        Anima_Scale btncloseAnima = btnclose.gameObject.AddComponent<Anima_Scale>();
        btncloseAnima.AddAnima("down", Const_Data.BtnDownAnima);
        btncloseAnima.AddAnima("up", Const_Data.BtnUpAnima);
        btnclose.SetAnimaCompent(btncloseAnima);
        btnclose.SetAnima("down", "up");
        btnclose.SetBtnCall(null, Btn_Close_Click);
        UI_Button btngold = transform.Find("UI/Btn_Gold").GetComponent<UI_Button>();
        m_Btn1_Num = btngold.transform.Find("Num").GetComponent<Format_Num>();
        m_TaskObj = btngold.transform.Find("Task").gameObject;
        m_TaskObj.SetActive(false);
        Anima_Scale btngoldAnima = btngold.gameObject.AddComponent<Anima_Scale>();
        btngoldAnima.AddAnima("down", Const_Data.BtnDownAnima, 1F);
        btngoldAnima.AddAnima("up", Const_Data.BtnUpAnima);
        btngold.SetAnimaCompent(btngoldAnima);
        btngold.SetAnima("down", "up");
        btngold.SetBtnCall(null, Btn_Gold_Click);
        UI_Button btnnotice = transform.Find("UI/Btn_Notice").GetComponent<UI_Button>();
        m_NoticeBtn = btnnotice.transform.GetComponent<Image>();
        m_NoticeIcon = btnnotice.transform.Find("Notice").gameObject;
        m_Btn2_Num = btnnotice.transform.Find("Num").GetComponent<Format_Num>();
        btnnotice.SetBtnCall(null, Btn_NotickClick);
        Anima_Scale btnnoticeAnima = btnnotice.gameObject.AddComponent<Anima_Scale>();
        btnnoticeAnima.AddAnima("down", Const_Data.BtnDownAnima, 1F);
        btnnoticeAnima.AddAnima("up", Const_Data.BtnUpAnima);
        btnnotice.SetAnimaCompent(btnnoticeAnima);
        btnnotice.SetAnima("down", "up");
        // Page turns wrap within 0 to m_MaxGroup - 1. RefreshTile handles only 0, 1 and 2; any
        // other index leaves the previous title and prices in place.
        m_MaxGroup = Const_Data.MaxSkinType;
    }

    //开启界面
    public void OpenUI()
    {
        Init();
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        UI_Main._Instance.ActDestObj(false);
        // Every open starts at group 0, with that page playing its centre animation.
        m_CurGroup = 0;
        m_Group = GetSkinGroup(m_CurGroup);
        m_Group.InitData(m_CurGroup);
        m_Group.SetAct(true);
        m_Group.PlayAnima(Anima_Name.Group_C);
        RefreshTile();
        gameObject.SetActive(true);
        m_Anima.Play(Manager_Anima._Instance.GetAnimaHash(Anima_Name.Skin_Open), 0);
    }

    //界面开启动画回调
    public void Anima_OpenEnd()
    {
        // The open animation's end turns scene position syncing off in UI_Main.
        bSyncToScene = false;
        UI_Main._Instance.SetIsSyncPos(bSyncToScene);
    }

    //界面关闭动画回调
    public void Anima_CloseEnd()
    {
        bSyncToScene = false;
        // Resets the scene root first, then hides the panel, then tells UI_Main to stop syncing.
        Ctr_SceneRoot._Instance.ResetPos();
        CloseUI();
        UI_Main._Instance.SetIsSyncPos(bSyncToScene);
    }

    //获取皮肤页
    private Pre_SkinGroup GetSkinGroup(int nIndex)
    {
        // Creates a group the first time its index is asked for and returns the cached one
        // afterwards.
        if (!m_GroupList.ContainsKey(nIndex)) {
            GameObject obj = Instantiate(m_Pre_Group);
            obj.transform.SetParent(m_Root_List);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            Pre_SkinGroup skinGroup = obj.GetComponent<Pre_SkinGroup>();
            m_GroupList.Add(nIndex, skinGroup);
        }
        return m_GroupList[nIndex];
    }

    //刷新标题
    private void RefreshTile()
    {
        // Groups 0 and 1 differ only in their skin type and title: both show the gold price and
        // the ad-gold amount. Group 2 hides both numbers, shows the task object and swaps the ad
        // button to the free sprite.
        switch (m_CurGroup) {
            //背景
            case 0:
                m_Tilte.sprite = Manager_Asset._Instance.GetImage("title_ball");
                m_Tilte.SetNativeSize();
                m_nUnlockGold = Manager_Game._Instance.MePlayer.GetCheapestSkinGold((int)Skin_Type.Skin_BG);
                m_nUnlockID = Manager_Game._Instance.MePlayer.GetCheapestSkinID((int)Skin_Type.Skin_BG);
                m_Btn1_Num.ShowNum(m_nUnlockGold, "Num_Y");
                m_Btn2_Num.ShowNum(Const_Data.nViewGold, "Num_Y");
                m_Btn1_Num.gameObject.SetActive(true);
                m_Btn2_Num.gameObject.SetActive(true);
                m_TaskObj.SetActive(false);
                m_NoticeBtn.sprite = Manager_Asset._Instance.GetImage("btn_gold");
                m_NoticeIcon.gameObject.SetActive(true);
                break;
            //桌面
            case 1:
                m_Tilte.sprite = Manager_Asset._Instance.GetImage("title_table");
                m_Tilte.SetNativeSize();
                m_nUnlockGold = Manager_Game._Instance.MePlayer.GetCheapestSkinGold((int)Skin_Type.Skin_Table);
                m_nUnlockID = Manager_Game._Instance.MePlayer.GetCheapestSkinID((int)Skin_Type.Skin_Table);
                m_Btn1_Num.ShowNum(m_nUnlockGold, "Num_Y");
                m_Btn2_Num.ShowNum(Const_Data.nViewGold, "Num_Y");
                m_Btn1_Num.gameObject.SetActive(true);
                m_Btn2_Num.gameObject.SetActive(true);
                m_TaskObj.SetActive(false);
                m_NoticeBtn.sprite = Manager_Asset._Instance.GetImage("btn_gold");
                m_NoticeIcon.gameObject.SetActive(true);
                break;
            //VIP
            case 2:
                m_nUnlockGold = Manager_Game._Instance.MePlayer.GetCheapestSkinGold((int)Skin_Type.Skin_VIPBall);
                m_nUnlockID = Manager_Game._Instance.MePlayer.GetCheapestSkinID((int)Skin_Type.Skin_VIPBall);
                m_Tilte.sprite = Manager_Asset._Instance.GetImage("title_vipball");
                m_Tilte.SetNativeSize();
                m_Btn1_Num.gameObject.SetActive(false);
                m_Btn2_Num.gameObject.SetActive(false);
                m_TaskObj.SetActive(true);
                m_NoticeBtn.sprite = Manager_Asset._Instance.GetImage("btn_free");
                m_NoticeIcon.gameObject.SetActive(false);
                break;
        }
    }

    //关闭界面
    private void CloseUI()
    {
        // Hides every cached group but keeps it. Setting m_Group to null means the next page turn
        // skips the outgoing animation.
        foreach (KeyValuePair<int, Pre_SkinGroup> key in m_GroupList) {
            key.Value.SetAct(false);
        }
        m_Group = null;
        gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }

    //向右
    private void Btn_Right_Click()
    {
        // Ignores clicks made within m_InvokeTime of the last turn; for example, a click at 10.4 s
        // after a turn at 10.0 s is dropped.
        if (Time.time - m_fClickTime < m_InvokeTime) {
            return;
        }
        // Decrements with wrap. With m_MaxGroup 3, the order is 0 → 2 → 1 → 0.
        if (m_CurGroup == 0) {
            m_CurGroup = m_MaxGroup;
        }
        m_CurGroup -= 1;
        if (m_Group != null) {
            // The outgoing page animates out before the next group is fetched and animated in.
            m_Group.PlayAnima(Anima_Name.Group_ToRight);
        }
        m_Group = GetSkinGroup(m_CurGroup);
        m_Group.InitData(m_CurGroup);
        m_Group.SetAct(true);
        m_Group.PlayAnima(Anima_Name.Group_LTC);
        RefreshTile();
        // The time is recorded only when a turn actually happens.
        m_fClickTime=Time.time;
    }

    //向左
    private void Btn_Left_Click()
    {
        if (Time.time - m_fClickTime < m_InvokeTime)
        {
            return;
        }
        // Increments with wrap, going from the last group back to 0.
        if (m_CurGroup >= m_MaxGroup - 1) {
            m_CurGroup = -1;
        }
        m_CurGroup += 1;
        if (m_Group != null) {
            m_Group.PlayAnima(Anima_Name.Group_ToLeft);
        }
        m_Group = GetSkinGroup(m_CurGroup);
        m_Group.InitData(m_CurGroup);
        m_Group.SetAct(true);
        m_Group.PlayAnima(Anima_Name.Group_RTC);
        RefreshTile();
        m_fClickTime = Time.time;
    }

    //金币购买最便宜
    private void Btn_Gold_Click()
    {
        // Only groups 0 and 1 can be bought with gold; the VIP group returns here.
        if (m_CurGroup < 0 || m_CurGroup > 1) return;
        // Gold equal to the price is enough.
        if (Manager_Game._Instance.MePlayer.m_Gold < m_nUnlockGold) {
            return;
        }
        Manager_Game._Instance.MePlayer.m_Gold -= m_nUnlockGold;
        UI_Main._Instance.RefreshUI(Type_MainUI.Type_Gold);
        Manager_Game._Instance.MePlayer.AddOneToSkin(m_nUnlockID,true);
        // Reloads the page to reflect the purchase. RefreshTile then recomputes the cheapest skin,
        // so the next click targets a new ID and price.
        m_Group.InitData(m_CurGroup);
        RefreshTile();
    }

    //看广告重置
    private void Btn_NotickClick()
    {
        // Type_AD.Max stays in place for any group outside 0 to 2.
        Type_AD type = Type_AD.Max;
        switch (m_CurGroup) {
            case 0:
                type = Type_AD.AD_N_Skin;
                break;
            case 1:
                type = Type_AD.AD_T_Skin;
                break;
            case 2:
                type = Type_AD.AD_V_Skin;
                break;
        }
        Manager_SDK._Instance.ShowRewardAd(type, true);
    }
    //广告回调
    public void CompleteCallBack()
    {
        //金币
        if (m_CurGroup >= 0 && m_CurGroup < 2) {
            UI_Reward._Instance.OpenUI("金币+" + Const_Data.nViewGold, false);
            Manager_Game._Instance.MePlayer.m_Gold += Const_Data.nViewGold;
            UI_Main._Instance.RefreshUI(Type_MainUI.Type_Gold);
        } else if (m_CurGroup == 2) {//加解锁
            Data_Skin info = Manager_Game._Instance.MePlayer.GetSkin(m_nUnlockID);
            if (info == null) return;
            UI_Reward._Instance.OpenUI(info.ID + "/" + info.SkinName, true);
            Manager_Game._Instance.MePlayer.AddOneToSkin(m_nUnlockID, true);
            m_Group.InitData(m_CurGroup);
            RefreshTile();
        }
    }

    //关闭界面
    private void Btn_Close_Click()
    {
        // Does not call CloseUI directly. It turns syncing on, passes the UI's anchored position
        // to Ctr_SceneRoot and plays the close animation, and Anima_CloseEnd finishes the close.
        bSyncToScene = true;
        UI_Main._Instance.SetIsSyncPos(bSyncToScene);
        bCheckOrigin = true;
        Ctr_SceneRoot._Instance.SetBeginPos(m_UIRect.anchoredPosition);
        m_Anima.Play(Manager_Anima._Instance.GetAnimaHash(Anima_Name.Skin_Close));
    }
}
