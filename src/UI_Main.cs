/*
 * Main in-game HUD. It shows score, top score, level, experience, gold, the bomb, random-ball and
 * shot counts, the destination ball, a task panel and the corner menu buttons. Init resolves child
 * objects once and fills m_RefreshList, a table of refresh methods indexed by Type_MainUI. OpenUI
 * runs every filled entry and RefreshUI runs one, so other classes edit the shared Data_Player and
 * then push the change by type. The lock_Up and lock_Down panels follow the world points Root_Dest
 * and Root_Born, either on demand or every physics step through FixedUpdate. Popups call
 * ActDestObj to hide the destination ball while they are open and to restore it afterwards.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Text;

public class UI_Main : UI_Base
{
    /// <summary>
    /// Awake also sets this, so whichever instance wakes registers itself.
    /// </summary>
    static UI_Main _meInstance = null;
    /// <summary>
    /// Holds AddInfo's running log; AddOtherInfo bypasses it.
    /// </summary>
    StringBuilder strBuild = new StringBuilder();

    public Text InfoText;

    Animator m_DHitAnima;
    Format_Num m_DHit;
    Format_Num m_Gold;
    Format_Num m_CurScore;
    Format_Num m_TopScore;
    Format_Num m_LVText;
    Image m_LvExp;
    Format_Num m_RadomBall_Num;
    Format_Num m_BombBall_Num;
    Format_Num m_shotNum;
    Image m_TaskFill;
    Text m_TaskText;
    Image m_BombPic;
    Image m_RandomPic;
    Text m_PackageNum;
    GameObject m_Obj_Skin;
    GameObject m_Obj_System;
    GameObject m_Obj_RedPackage;
    GameObject m_Obj_Scene;
    GameObject m_TaskObj;
    GameObject m_Notice_Random;
    GameObject m_Notice_Bomb;

    Transform m_ShotObj;

    RectTransform m_LockUPTrans;       
    RectTransform m_LockDownTrans;

    public bool m_bSyncPos = false;
    Data_Player MePlayer;

    UI_Guide m_GuideScr;

    MeshRenderer m_BallRender;
    Format_Num m_BallLVText;

    delegate void DelRefreshUI();
    /// <summary>
    /// Sized to Type_MainUI.Max, so every enum value below Max has a slot. Init binds eight of
    /// them, and OpenUI skips slots left null.
    /// </summary>
    DelRefreshUI[] m_RefreshList = new DelRefreshUI[(int)Type_MainUI.Max];

    GameObject m_DestObj;
    Ball_LvUP m_LvUpAnima;
    GameObject m_BombEffect;


    public static UI_Main _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                // Instantiate runs Awake, which already stores the new component; the assignment
                // below stores the same reference. Zero offsets make the instance fill Root_UI
                // when its anchors stretch.
                GameObject InsObj = (GameObject)GameObject.Instantiate(Resources.Load("Pre/UI_Main"));
                InsObj.transform.SetParent(Manager_Game._Instance.Root_UI);
                InsObj.transform.localEulerAngles = Vector3.zero;
                InsObj.transform.localScale = Vector3.one;
                RectTransform rect = InsObj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = InsObj.GetComponent<UI_Main>();
            }
            return _meInstance;
        }
    }

    public void AddOtherInfo(string str)
    {
        // Replaces the text outright without touching strBuild, so the next AddInfo call brings
        // the accumulated log back.
        InfoText.text = str;
    }
    public void AddInfo(string str , bool bClear = false)
    {
        if (bClear)
        {
            // Setting Length to 0 empties the builder but keeps its buffer.
            strBuild.Length = 0;
        }
        // Each entry ends with a newline; AddInfo("a") followed by AddInfo("b") shows "a\nb\n".
        strBuild.Append(str+"\n");
        InfoText.text = strBuild.ToString();
    }

    public GameObject UPObj
    {
        get
        {
            return m_LockUPTrans.gameObject;
        }
    }
    public GameObject DownObj
    {
        get
        {
            return m_LockDownTrans.gameObject;
        }
    }
    void Awake()
    {
        _meInstance = this;
    }

    void Init()
    {
        // The non-null m_LockUPTrans guard makes the lookups and button wiring run once.
        // SetShowGuide and DestroyGuide call Init as well, so they work even before OpenUI.
        if (m_LockUPTrans != null)
            return;
        m_DestObj = transform.Find("lock_Up/Back/DestBall").gameObject;
        m_PackageNum = transform.Find("btn_redPackage/PackageNum").gameObject.GetComponent<Text>();
        // Rounded to two decimals for display, so 3.14159 shows as 3.14; RefreshPackageNum repeats
        // the same rounding.
        m_PackageNum.text = Math.Round(Manager_Game._Instance.RedPackageNum, 2).ToString();
        m_LvUpAnima = m_DestObj.GetComponent<Ball_LvUP>();
        m_BallRender = transform.Find("lock_Up/Back/DestBall/BallPic").GetComponent<MeshRenderer>();
        m_BallLVText = transform.Find("lock_Up/Back/DestBall/Num").GetComponent<Format_Num>();
        m_GuideScr = transform.Find("UI_Guide").GetComponent<UI_Guide>();
        m_GuideScr.Init();
        m_GuideScr.SetAct(false);
        m_DHitAnima = transform.Find("D_Hit").GetComponent<Animator>();
        m_Gold = transform.Find("Gold/GoldNum").GetComponent<Format_Num>();
        m_LockUPTrans = transform.Find("lock_Up").GetComponent<RectTransform>();
        m_LockDownTrans = transform.Find("lock_Down").GetComponent<RectTransform>();
        m_DHit = m_DHitAnima.transform.Find("Num").GetComponent<Format_Num>();
        m_CurScore = transform.Find("lock_Up/Back/Score_Cur").GetComponent<Format_Num>();
        m_TopScore = transform.Find("lock_Up/Back/Score_Top").GetComponent<Format_Num>();
        m_LVText = transform.Find("lock_Up/Back/Lv_Num/LvNum").GetComponent<Format_Num>();
        m_shotNum = transform.Find("lock_Down/shotnum").GetComponent<Format_Num>();
        m_ShotObj = transform.Find("lock_Down/shot");
        // The aim indicator starts unrotated; RotateShotObj turns it later.
        m_ShotObj.localEulerAngles = Vector3.zero;


        m_LvExp = transform.Find("lock_Up/Back/Lv_Exp").GetComponent<Image>();

        UI_Button btn = transform.Find("btn_skin").GetComponent<UI_Button>();
        m_Obj_Skin = btn.gameObject;
        Anima_Scale scale = m_Obj_Skin.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn_Skin_Click);

        btn = transform.Find("btn_redPackage").GetComponent<UI_Button>();
        m_Obj_RedPackage = btn.gameObject;
        scale = m_Obj_RedPackage.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn_RedPackage_Click);


        btn = transform.Find("btn_system").GetComponent<UI_Button>();
        m_Obj_System = btn.gameObject;
        scale = m_Obj_System.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn_System_Click);

        btn = transform.Find("btn_Scene").GetComponent<UI_Button>();
        m_Obj_Scene = btn.gameObject;
        scale = m_Obj_Scene.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Btn_Scene_Click);


        btn = transform.Find("lock_Down/btn_Bomb").GetComponent<UI_Button>();
        // The bomb and random buttons get press and release callbacks but no scale animation. The
        // press swaps in the ball_down sprite, and the click handler restores ball_up.
        btn.SetBtnCall(Btn_Bomb_Down, Btn_Bomb_Click);
        m_BombPic = btn.transform.GetComponent<Image>();
        m_Notice_Bomb = btn.transform.Find("ToNotice").gameObject;
        m_BombBall_Num = btn.transform.Find("Num").GetComponent<Format_Num>();
        m_BombEffect = btn.transform.Find("BombFire").gameObject;

        btn = transform.Find("lock_Down/btn_Random").GetComponent<UI_Button>();
        btn.SetBtnCall(Btn_Random_Down,Btn_Random_Click);
        m_RandomPic = btn.transform.GetComponent<Image>();
        m_Notice_Random = btn.transform.Find("ToNotice").gameObject;
        m_RadomBall_Num = btn.transform.Find("Num").GetComponent<Format_Num>();
        // The task button is a standard Unity Button wired through onClick, not a UI_Button.
        Button taskBtn = transform.Find("Collect/btn_collect").GetComponent<Button>();
        taskBtn.onClick.AddListener(Btn_Task_Click);
        m_TaskObj = transform.Find("Collect").gameObject;
        m_TaskFill = taskBtn.transform.Find("fill").GetComponent<Image>() ;
        m_TaskText = transform.Find("Collect/Desc/Desc").GetComponent<Text>();
        m_TaskObj.SetActive(false);

        // Only these eight types have handlers. For any type other than Max, RefreshUI indexes
        // this table directly.
        m_RefreshList[(int)Type_MainUI.Type_Lv] = RefreshLV;
        m_RefreshList[(int)Type_MainUI.Type_Exp] = RefreshExp;
        m_RefreshList[(int)Type_MainUI.Type_Gold] = RefreshGold;
        m_RefreshList[(int)Type_MainUI.Type_Score] = RefreshScore;
        m_RefreshList[(int)Type_MainUI.Type_TopScore] = RefreshTopScore;
        m_RefreshList[(int)Type_MainUI.Type_Bomb] = RefreshBomb;
        m_RefreshList[(int)Type_MainUI.Type_Random] = RefreshRadom;
        m_RefreshList[(int)Type_MainUI.Type_ShotNum] = RefreshShotNum;

    }

    private void Btn_RedPackage_Click()
    {
        UI_RedPacke._Instance.OpenUI();
    }

    public void OpenUI()
    {
        Init();
        // Cached here and read by every Refresh method, which therefore depend on OpenUI having
        // run first.
        MePlayer = Manager_Game._Instance.MePlayer;
        for (int i = 0; i < m_RefreshList.Length; i++)
        {
            if (m_RefreshList[i] != null)
            {
                m_RefreshList[i]();
            }
        }
        m_TaskObj.SetActive(false);
        gameObject.SetActive(true);
        // Places the lock panels at the current world points once the HUD is active.
        RefreshLockPos();
    }

    public void ActDestObj(bool bact)
    {
        // Showing is refused while Manager_Game reports a UI open, so closing one popup does not
        // bring the ball back over another. Hiding always goes through, and the bomb effect
        // follows the same flag.
        if (bact && Manager_Game._Instance.IsUIAct())
        {
            return;
        }

        m_DestObj.SetActive(bact);
        m_BombEffect.SetActive(bact);
    }

    public bool IsDestBallAct()
    {
        return m_DestObj.activeSelf;
    }

    public void SetShowGuide(bool bAct)
    {
        Init();
        m_GuideScr.SetAct(bAct);
        // The destination ball is hidden while the guide shows, and requested back when the guide
        // hides.
        ActDestObj(bAct == false);
    }

    public void DestroyGuide()
    {
        Init();
        m_GuideScr.DestroyMe();
        ActDestObj(true);
    }

    public void ActShot(bool bAct)
    {
        m_shotNum.gameObject.SetActive(bAct);
    }

    public void RotateShotObj(Vector3 vAngle)
    {
        m_ShotObj.localEulerAngles = vAngle;
    }

    public void ChangeDestBallSkin(int nPower)
    {
        // The texture key is the skin ID, a slash and the ball level, so skin ID 3 at level 2
        // loads "3/2". Reading Renderer.material gives this renderer its own material instance, so
        // the change does not reach other renderers that share it.
        int level = Manager_Math._Instance.GetBallLV(nPower);

        // 获取皮肤数据
        Data_Skin skinData = Manager_Game._Instance.MePlayer.GetBallSkinData();
        // 设置的贴图
        m_BallRender.material.SetTexture("_MainTex", Manager_Asset._Instance.GetTex(skinData.ID + "/" + level));
    }

    public void ShowDestBall(int nPower , bool bLvUP = false)
    {
        // With bLvUP set, the Ball_LvUP animation takes over and this method changes neither the
        // texture nor the number.
        if( bLvUP)
        {
            m_LvUpAnima.StartAnima(nPower);
            return;
        }
        int level = Manager_Math._Instance.GetBallLV(nPower);

        // 获取皮肤数据
        Data_Skin skinData = Manager_Game._Instance.MePlayer.GetBallSkinData();
        // 设置的贴图
        m_BallRender.material.SetTexture("_MainTex", Manager_Asset._Instance.GetTex(skinData.ID + "/" + level));
        // Unlike ChangeDestBallSkin, this also writes the power value onto the ball.
        m_BallLVText.ShowNum_Ball(nPower, "Num_Ball");
    }


    public void SetTask(float fProgress ,  string strInfo )
    {
        m_TaskObj.SetActive(true);
        // fillAmount takes the progress as a 0 to 1 fraction; for example, 0.4 fills 40% of the
        // bar.
        m_TaskFill.fillAmount = fProgress;
        m_TaskText.text = strInfo;
    }

    public void HideTask()
    {
        m_TaskObj.SetActive(false);
    }

    public void RefreshUI(Type_MainUI TypeUi )
    {
        // Max is only the count of types and has no slot in the table, so it is ignored.
        if (TypeUi == Type_MainUI.Max)
            return;
        m_RefreshList[(int)TypeUi]();
    }
    public void RefreshPackageNum()
    {
        m_PackageNum.text = Math.Round(Manager_Game._Instance.RedPackageNum, 2).ToString();
    }
    public void RefreshLV()
    {
        m_LVText.ShowNum_Center(MePlayer.m_Lv,"Num_W");
    }

    public void RefreshBomb()
    {
        // Exactly one of the two is visible: the count while bombs remain, or the notice badge at
        // zero or below.
        m_BombBall_Num.gameObject.SetActive((MePlayer.m_BombNum > 0));
        m_BombBall_Num.ShowNum_X(MePlayer.m_BombNum, "Num_W", "/X", true);
        m_Notice_Bomb.SetActive((MePlayer.m_BombNum <= 0));
    }

    public void RefreshRadom()
    {
        // Same rule as RefreshBomb, applied to random balls.
        m_RadomBall_Num.gameObject.SetActive((MePlayer.m_RadomNum > 0));
        m_RadomBall_Num.ShowNum_X(MePlayer.m_RadomNum, "Num_W" ,"/X" ,true);

        m_Notice_Random.SetActive((MePlayer.m_RadomNum <= 0));
    }

    public void RefreshShotNum()
    {
        m_shotNum.ShowNum_X(MePlayer.m_Shot, "Num_W","/X" , true);
    }

    public void RefreshGold()
    {
        // Gold goes through ShowNumByStep, unlike the other readouts, which use ShowNum or
        // ShowNum_X.
        m_Gold.ShowNumByStep(MePlayer.m_Gold,"Num_W");
    }
    public void RefreshExp()
    {
        // The float cast avoids integer division: 30 of 120 experience gives 0.25 instead of 0.
        m_LvExp.fillAmount = (float)MePlayer.m_CurExp / MePlayer.m_MaxExp;
    }
    public void RefreshScore()
    {
        m_CurScore.ShowNum(MePlayer.m_CurScore, "Num_S");
    }
    public void RefreshTopScore()
    {
        m_TopScore.ShowNum(MePlayer.m_MaxScore, "Num_T");
    }

    public void SetLockDownPos(Vector3 vPos)
    {
        // WorldToViewportPoint returns 0 to 1 across the camera view, and scaling by the canvas
        // size converts that to canvas units. For example, (0.5, 0.25) on a 1080 by 1920 canvas
        // becomes (540, 480). anchoredPosition is measured from the anchor, so the panel matches
        // the world point when it is anchored at the canvas's lower-left corner. Converting to
        // Vector2 drops z.
        Vector3 viewportPos = Manager_Touch._Instance.WolrdCamera.WorldToViewportPoint(vPos);
        viewportPos.x *= Manager_Touch._Instance.CanvasRect.sizeDelta.x;
        viewportPos.y *= Manager_Touch._Instance.CanvasRect.sizeDelta.y;
        m_LockDownTrans.anchoredPosition = viewportPos;
    }

    public void SetLockUpPos(Vector3 vPos)
    {
        // Same mapping as SetLockDownPos, applied to the upper panel.
        Vector3 viewportPos = Manager_Touch._Instance.WolrdCamera.WorldToViewportPoint(vPos);
        viewportPos.x *= Manager_Touch._Instance.CanvasRect.sizeDelta.x;
        viewportPos.y *= Manager_Touch._Instance.CanvasRect.sizeDelta.y;
        m_LockUPTrans.anchoredPosition = viewportPos;
    }

    public void RefreshLockPos()
    {
        SetLockUpPos(Manager_Game._Instance.Root_Dest.position);
        SetLockDownPos(Manager_Game._Instance.Root_Born.position);
    }

    public void PlayDHit( int nNum   )
    {
        // The object is activated before Play so the Animator can start the DHit_Show state, whose
        // hash comes from Manager_Anima.
        m_DHitAnima.gameObject.SetActive(true);
        m_DHit.ShowNum_X(nNum, "Num_BW" ,"/X" , true);
        m_DHitAnima.Play(Manager_Anima._Instance.GetAnimaHash(Anima_Name.DHit_Show));
    }

    private void Btn_Skin_Click()
    {
        UI_Skin._Instance.OpenUI();
    }

    private void Btn_System_Click()
    {
        UI_System._Instance.OpenUI();
        // 展示广告
        Manager_SDK._Instance.LoadADInterstitia();
    }
    private void Btn_Scene_Click()
    {
        UI_Scene._Instance.OpenUI();
    }

    public void ChangeTableSkin()
    {

    }

    private void Btn_Random_Down()
    {
        m_RandomPic.sprite = Manager_Asset._Instance.GetImage("ball_down");
    }

    void Btn_Random_Click()
    {

        // Presses are ignored while the game is not running.
        if (Manager_Game._Instance.GameRunning == false)
            return;
        m_RandomPic.sprite = Manager_Asset._Instance.GetImage("ball_up");
        if (Manager_Game._Instance.MePlayer.m_RadomNum > 0)
        {
            // The count drops only when CreateRandomBall reports success. With none left, a
            // rewarded ad is offered instead.
            if (Manager_Game._Instance.CreateRandomBall())
            {
                Manager_Game._Instance.MePlayer.m_RadomNum--;
                RefreshUI(Type_MainUI.Type_Random);
            }
        }
        else
        {
            Btn_Radom_Notice_Click();
        }
    }

    private void Btn_Bomb_Down()
    {
        m_BombPic.sprite = Manager_Asset._Instance.GetImage("ball_down");
    }
    void Btn_Bomb_Click()
    {

        if (Manager_Game._Instance.GameRunning == false)
            return;
        m_BombPic.sprite = Manager_Asset._Instance.GetImage("ball_up");
        if (Manager_Game._Instance.MePlayer.m_BombNum > 0)
        {
            // Same rule as the random ball: the bomb count drops only when CreateBombBall
            // succeeds.
            if (Manager_Game._Instance.CreateBombBall() )
            {
                Manager_Game._Instance.MePlayer.m_BombNum--;
                RefreshUI(Type_MainUI.Type_Bomb);
            }
        }
        else
        {
            Btn_Bomb_Notcie_Click();
        }
    }

    void Btn_Task_Click()
    {
        // Opens the task popup with the description of Manager_Task's current ActTask.
        UI_Task._Instance.ShowTask(Manager_Task._Instance.ActTask.strDesc);
    }


    void Btn_Bomb_Notcie_Click()
    {
        Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_Bomb);

    }


    void Btn_Radom_Notice_Click()
    {
        Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_Random);
    }

    public void ActObj_WhenSceneOpen(bool bAct)
    {
        // The four corner menu buttons and the whole lower lock panel are toggled together.
        m_Obj_Scene.SetActive(bAct);
        m_Obj_Skin.SetActive(bAct);
        m_Obj_System.SetActive(bAct);
        m_Obj_RedPackage.SetActive(bAct);
        DownObj.SetActive(bAct);
    }

    public void SetIsSyncPos(bool bAct)
    {
        m_bSyncPos = bAct;       
    }
    public bool bUPdateSync = false;
    public void AnimaEnd()
    {
        // Ends the continuous sync that FixedUpdate performs every physics step.
        bUPdateSync = false;
    }
    void FixedUpdate()
    {
        // m_bSyncPos requests a single update and is cleared after it runs. bUPdateSync keeps the
        // panels updating every physics step until AnimaEnd clears it.
        if (m_bSyncPos || bUPdateSync  )
        {
            RefreshLockPos();
            m_bSyncPos = false;
        }
    }
}
