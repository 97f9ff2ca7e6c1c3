/*
 * A lazily created singleton panel for browsing scene skins one at a time, unlocking them and
 * choosing which one is used. OpenUI wires the buttons once through Init, pauses the game and
 * shrinks the scene root and the main UI's UPObj with a bounce tween. It then hides the ball, text
 * and born roots, builds the skin list and page markers on the first open only, and shows index 0.
 * RefreshChild is the one place that turns the current Data_Skin into button visibility, progress,
 * title and a plane-texture preview; every click handler changes the player data or m_CurIndex and
 * then calls it. CloseUI reverses the open steps and restores the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UI_Scene : UI_Base
{
    private static UI_Scene _meInstance;
    /// <summary>
    /// On first access this instantiates the prefab under Root_UI and zeroes offsetMin and
    /// offsetMax so the rect's edges sit exactly on its anchors. It does not activate the object;
    /// OpenUI does that.
    /// </summary>
    public static UI_Scene _Instance {
        get {
            if (_meInstance == null) {
                GameObject obj = Instantiate(Resources.Load("Pre/UI_Scene")as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_Scene>();
            }
            return _meInstance;
        }
    }
    private Image m_FillPic;                                      //进度图片，注意fill类型为水平倒计
    private Image m_Title;                                        //标题
    private Format_Num m_NumScr;                                  //百分比数
    private Format_Num m_GoldNum;                                 //金币数
    private List<Data_Skin> m_SceneList;                          //资源列表
    /// <summary>
    /// m_CurIndex indexes m_SceneList and m_PageList in parallel, so both lists must have the same
    /// length.
    /// </summary>
    private int m_CurIndex;                                       //列表游标
    /// <summary>
    /// Equals the skin count, so valid indices run from 0 to m_MaxIndex - 1.
    /// </summary>
    private int m_MaxIndex;                                       //列表最大
    private GameObject m_UnLockObj;                               //已解锁标记
    private GameObject m_GoldObj;                                 //金币解锁按钮节点
    private GameObject m_FreeObj;                                 //免费解锁按钮节点
    private GameObject m_ProgressObj;                             //进度节点
    private GameObject m_UseBtn;                                  //启用按钮
    /// <summary>
    /// Holds the "pt" child of each page marker rather than the marker itself; entry i is lit while
    /// skin i is shown.
    /// </summary>
    private List<GameObject> m_PageList = new List<GameObject>(); //页面进度标记
    /// <summary>
    /// The marker already present in the prefab, cloned as the template when more markers are
    /// needed.
    /// </summary>
    private GameObject m_PtObj;                                   //页面进度标记实例模板
    void Awake()
    {
    }
    private void Init()
    {
        // m_FillPic is assigned only here, so a non-null value means the wiring is done. Without
        // this guard, each OpenUI would add another Anima_Scale to every button.
        if (m_FillPic != null) return;
        m_FillPic = transform.Find("ProGress/Fill").GetComponent<Image>();
        m_NumScr = transform.Find("ProGress/Num").GetComponent<Format_Num>();
        m_FillPic.fillAmount = 1;
        m_Title = transform.Find("Title").GetComponent<Image>();
        m_PtObj = transform.Find("Back/0").gameObject;
        // Seeds the list with the template's own "pt", so marker 0 is the one already in the
        // prefab.
        m_PageList.Clear();
        m_PageList.Add(m_PtObj.transform.Find("pt").gameObject);
        m_PageList[0].SetActive(false);
        m_UseBtn = transform.Find("Btn_Use").gameObject;
        m_UseBtn.SetActive(false);
        m_ProgressObj = transform.Find("ProGress").gameObject;
        // Each button gets its own Anima_Scale with "down" and "up" clips before its callback is
        // bound. Only the second callback slot of SetBtnCall is filled.
        UI_Button btn = transform.Find("Btn_Unlock").GetComponent<UI_Button>();
        m_UnLockObj = btn.gameObject;
        Anima_Scale scale = m_UnLockObj.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, UnLock_Click);

        btn = transform.Find("Btn_Gold").GetComponent<UI_Button>();
        m_GoldObj = btn.gameObject;
        m_GoldNum = m_GoldObj.transform.Find("Gold").GetComponent<Format_Num>();
        scale = m_GoldObj.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Gold_Click);

        btn = transform.Find("Btn_Free").GetComponent<UI_Button>();
        m_FreeObj = btn.gameObject;
        scale = m_FreeObj.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Free_Click);

        btn = m_UseBtn.GetComponent<UI_Button>();
        scale = m_UseBtn.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Use_Click);

        btn = transform.Find("Btn_Left").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Left_Click);

        btn = transform.Find("Btn_Right").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Right_Click);

        btn = transform.Find("Btn_Close").GetComponent<UI_Button>();
        scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, CloseUI);
    }
    //开启界面
    float fOrignalValue;
    /// <summary>
    /// Stores the scene root's x scale before shrinking so that CloseUI can tween back to it. The x
    /// value is applied to all three axes; for example, 1.25 shrinks to 1.0 over 0.5 s.
    /// </summary>
    public void OpenUI()
    {
        Init();
        Manager_Game._Instance.AddUI(this);
        Manager_Game._Instance.PauseGame();
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        fOrignalValue = Manager_Game._Instance.Root_Scene.localScale.x;
        float value = fOrignalValue * 0.8F;
        iTween.ScaleTo(Manager_Game._Instance.Root_Scene.gameObject, iTween.Hash("x", value, "y", value, "z", value, "time", 0.5F, "easeType", iTween.EaseType.easeOutBounce));
        UI_Main._Instance.ActObj_WhenSceneOpen(false);
        UI_Main._Instance.bUPdateSync = true;
        // The tween's oncomplete calls AnimaEnd on UI_Main's object, and bUPdateSync is set just
        // before the tween starts.
        iTween.ScaleTo(UI_Main._Instance.UPObj, iTween.Hash("x", 0.8F, "y", 0.8F, "z", 0.8F, "time", 0.5F, "easeType", iTween.EaseType.easeOutBounce, "oncompletetarget", UI_Main._Instance.gameObject, "oncomplete", "AnimaEnd"));
        gameObject.SetActive(true);
        Manager_Game._Instance.Root_Ball.gameObject.SetActive(false);
        Manager_Game._Instance.Root_Text.gameObject.SetActive(false);
        Manager_Game._Instance.Root_Born.gameObject.SetActive(false);
        //初始化界面数据，首先生成页面游标数量
        if (m_SceneList == null) {
            m_SceneList = new List<Data_Skin>();
            foreach (var key in Manager_Game._Instance.MePlayer.GetSkinList((int)Skin_Type.Skin_Sence)) {
                m_SceneList.Add(key.Value);
            }
            //游标算法
            m_MaxIndex = m_SceneList.Count;
            // Brings the marker count in line with the skin count. For example, 5 skins against 1
            // marker clones 4 markers named "1" to "4". If there are fewer skins than markers,
            // entries are removed from the end of the list.
            int value_D = m_MaxIndex - m_PageList.Count;
            if (value_D > 0) {
                for (int i = 0; i < value_D; i++) {
                    GameObject obj = Instantiate(m_PtObj);
                    obj.transform.SetParent(m_PtObj.transform.parent);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localEulerAngles = Vector3.zero;
                    GameObject ptObj = obj.transform.Find("pt").gameObject;
                    ptObj.SetActive(false);
                    m_PageList.Add(ptObj);
                    // Names each clone after its list index, matching the template's name "0".
                    obj.name = (m_PageList.Count - 1).ToString();
                }
            } else {
                value_D = -value_D;
                for (int i = 0; i < value_D; i++) {
                    Destroy(m_PageList[m_PageList.Count - 1]);
                    m_PageList.RemoveAt(m_PageList.Count - 1);
                }
            }
        }
        // Every open starts at the first skin, so at least one scene skin must exist or
        // RefreshChild has no valid index.
        m_CurIndex = 0;
        RefreshChild(m_CurIndex);
    }
    //刷新子项数据
    private void RefreshChild(int nIndex)
    {
        // Lights exactly one marker, the one for nIndex.
        for (int i = 0; i < m_PageList.Count; i++) m_PageList[i].SetActive(nIndex == i);
        Data_Skin info = m_SceneList[nIndex];
        bool bUse = info.ID == Manager_Game._Instance.MePlayer.m_UseSceneID;
        // Unlocked skins that are not in use show the Use button. Locked skins show progress plus
        // either the gold and free buttons, while CurCnt < MaxCnt, or the unlock button once the
        // count is reached. Unlocked skins show none of the three.
        m_UseBtn.SetActive(!info.bLock && !bUse);
        m_ProgressObj.SetActive(info.bLock);
        m_GoldObj.SetActive(info.CurCnt < info.MaxCnt && info.bLock);
        m_FreeObj.SetActive(info.CurCnt < info.MaxCnt && info.bLock);
        m_UnLockObj.SetActive(info.CurCnt >= info.MaxCnt && info.bLock);
        m_Title.sprite = Manager_Asset._Instance.GetImage(info.SkinName);
        m_Title.SetNativeSize();
        // For example, CurCnt 3 and MaxCnt 5 give 0.6, shown as 60. CurCnt 7 and MaxCnt 5 give
        // 1.4, which is clamped to 1 and shown as 100.
        float value = (float)info.CurCnt / info.MaxCnt;
        value = value > 1 ? 1 : value;
        m_FillPic.fillAmount = value;
        int num = (int)(value * 100);
        m_NumScr.ShowNum_X(num, "Num_P", "/P", false);
        m_GoldNum.ShowNum(info.UnLockCost, "Num_Y");
        // Previews the shown skin on the plane with true. Use_Click applies it with false, and
        // CloseUI's RestoreScene returns to the stored scene.
        Manager_Scene._Instance.ChangePlaneTex(info.ID, true);
    }
    //关闭界面
    private void CloseUI()
    {
        Manager_Game._Instance.ResumeGame();
        gameObject.SetActive(false);
        Manager_Game._Instance.Root_Ball.gameObject.SetActive(true);
        Manager_Game._Instance.Root_Text.gameObject.SetActive(true);
        Manager_Game._Instance.Root_Born.gameObject.SetActive(true);
        // Tweens back to the scale saved in OpenUI, so this relies on OpenUI having run first.
        iTween.ScaleTo(Manager_Game._Instance.Root_Scene.gameObject, iTween.Hash("x", fOrignalValue, "y", fOrignalValue, "z", fOrignalValue, "time", 0.5F, "easeType", iTween.EaseType.easeOutBounce));
        iTween.ScaleTo(UI_Main._Instance.UPObj, iTween.Hash("x", 1F, "y", 1F, "z", 1F, "time", 0.5F, "easeType", iTween.EaseType.easeOutBounce, "oncompletetarget", UI_Main._Instance.gameObject, "oncomplete", "AnimaEnd"));
        UI_Main._Instance.bUPdateSync = true;
        UI_Main._Instance.ActObj_WhenSceneOpen(true);
        //场景历史缓存
        Manager_Scene._Instance.RestoreScene();
    }
    //解锁场景
    private void UnLock_Click()
    {
        Data_Skin info = m_SceneList[m_CurIndex];
        // Unlocks only once the count has reached MaxCnt. It clears bLock on the shared Data_Skin
        // object in the list and spends no gold.
        if (info.CurCnt >= info.MaxCnt) {
            info.bLock = false;
            RefreshChild(m_CurIndex);
        }
    }
    //金币购买场景
    private void Gold_Click()
    {
        Data_Skin info = m_SceneList[m_CurIndex];
        // Gold equal to the cost is enough; for example, 100 gold buys a cost of 100 and leaves 0.
        if (info.UnLockCost > Manager_Game._Instance.MePlayer.m_Gold) {
            return;
        }
        Manager_Game._Instance.MePlayer.m_Gold -= info.UnLockCost;
        UI_Main._Instance.RefreshUI(Type_MainUI.Type_Gold);
        Manager_Game._Instance.MePlayer.AddOneToSkin(info.ID, true);
        RefreshChild(m_CurIndex);
    }
    //广告解锁场景
    private void Free_Click()
    {
        // CompleteCallBack reads m_CurIndex when it runs, not when the ad was requested.
        Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_S_Skin, true);
    }
    //广告回调
    public void CompleteCallBack()
    {
        Data_Skin info = m_SceneList[m_CurIndex];
        UI_Reward._Instance.OpenUI("解锁次数+1", false);
        // Uses false here, where Gold_Click passes true for the same skin.
        Manager_Game._Instance.MePlayer.AddOneToSkin(info.ID, false);
        RefreshChild(m_CurIndex);
    }
    //左移
    private void Left_Click()
    {
        // Wraps from the first skin to the last; with 4 skins, 0 goes to 3.
        if (m_CurIndex <= 0) {
            m_CurIndex = m_MaxIndex - 1;
        } else {
            m_CurIndex -= 1;
        }
        RefreshChild(m_CurIndex);
    }
    //右移
    private void Right_Click()
    {
        RefreshChild(m_CurIndex);
        // Wraps from the last skin back to 0.
        if (m_CurIndex >= m_MaxIndex - 1) {
            m_CurIndex = 0;
        } else {
            m_CurIndex += 1;
        }
        RefreshChild(m_CurIndex);
    }
    //使用场景
    private void Use_Click()
    {
        Data_Skin info = m_SceneList[m_CurIndex];
        // Once the ID is set, the following RefreshChild hides the Use button for this skin.
        Manager_Game._Instance.MePlayer.m_UseSceneID = info.ID;
        Manager_Scene._Instance.ChangePlaneTex(info.ID, false);
        RefreshChild(m_CurIndex);
    }
}
