/*
 * Runs the core ball-merging loop as a scene-wide singleton: it puts a ball on the launcher, fires
 * it along the aim line, merges two touching balls of equal power into one ball of the next power,
 * and clears balls around a bomb. Live balls sit in m_BallList with a matching PowerList, and
 * recycled ones wait in two queues (normal and bomb); CollectBall is the only route from the live
 * list back into a queue. A shot arms a timer that FixedUpdate checks to spawn the next ball after
 * two seconds. When a merge reaches the current maximum power, the allowed power range moves up.
 * The red-package counters are saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class Manager_Game : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake and read through _Instance; it is null until Awake runs, and if two
    /// instances wake, the later one replaces the earlier.
    /// </summary>
    private static Manager_Game _meInstance;
   
    private bool m_bGameRun = false; //获取游戏是否在跑，这个主要用于主UI的打开关闭   
    /// <summary>
    /// Cached scene transforms, each filled on first access by its Root_ property below.
    /// </summary>
    private Transform m_ShotRoot;
    private Transform m_UIRoot;
    private Transform m_BornRoot;
    private Transform m_BallRoot;
    private Transform m_DestRoot;
    private Transform m_TextRoot;
    GameObject m_BallPre;
    GameObject m_BombPre;
    GameObject m_TextPre;
    private bool m_HasBorn = true;

    //主角数据
    public bool Shake_On = true;
    public Data_Player MePlayer = new Data_Player();
    /// <summary>
    /// Merge combo counter: ShotBall resets it to 0, and CombineBall raises it only while the next
    /// ball is still pending; a value of 2 or more plays the double-hit UI and effect.
    /// </summary>
    public int m_nDoubleHit = 0;

    bool m_bDHTime = false;

    //关于点击的红包
    public int OpenPackage = 5;
    /// <summary>
    /// 1-based index into Manager_GetURL's constList; OpenPackage holds the frequency of that
    /// entry.
    /// </summary>
    public int OpenPackageConst = 5;
    /// <summary>
    /// Saved to PlayerPrefs in OnDisable and read back in Start; AddPackageNum keeps the amount
    /// added by the latest AddRedPackageNum call.
    /// </summary>
    public float RedPackageNum;
    public float AddPackageNum;


    //下面的是测试数据
    public ForceMode Cur = ForceMode.Force;

    /// <summary>
    /// Points from the latest merge, 2 * (power - 1); Bomb_Collision also passes it as experience.
    /// </summary>
    private int ScoreNum = 0;
    Transform m_SceneRoot;

    public static Manager_Game _Instance
    {
        get
        {
            return _meInstance;
        }
    }

    /// <summary>
    /// Each Root_ property finds its object by path on first use and caches the result;
    /// GameObject.Find returns null for a missing path, so .transform then throws.
    /// </summary>
    public Transform Root_Scene
    {
        get
        {
            if (m_SceneRoot == null)
            {
                m_SceneRoot = GameObject.Find("SceneRoot").transform;
            }
            return m_SceneRoot;
        }
    }
    public Transform Root_Dest
    {
        get
        {
            if (m_DestRoot == null)
            {
                m_DestRoot = GameObject.Find("SceneRoot/Root_Dest").transform;
            }
            return m_DestRoot;
        }
    }
    public Transform Root_Born
    {
        get
        {
            if (m_BornRoot == null)
            {
                m_BornRoot = GameObject.Find("SceneRoot/Root_Born/ShotDir").transform;
            }
            return m_BornRoot;
        }
    }
    /// <summary>
    /// The launcher's ball object; ShotBall stretches and bounces its scale on every shot.
    /// </summary>
    public Transform Root_Shot
    {
        get
        {
            if (m_ShotRoot == null)
            {
                m_ShotRoot = GameObject.Find("SceneRoot/Root_Born/ShotDir/Ball").transform;
            }
            return m_ShotRoot;
        }
    }

    public Transform Root_Ball
    {
        get
        {
            if (m_BallRoot == null)
            {
                m_BallRoot = GameObject.Find("SceneRoot/Root_Ball").transform;
            }
            return m_BallRoot;
        }
    }
    public Transform Root_UI
    {
        get
        {
            if (m_UIRoot == null)
            {
                m_UIRoot = GameObject.Find("GUIRoot/Canvas_UI").transform;
            }
            return m_UIRoot;
        }
    }
    public Transform Root_Text
    {
        get
        {
            if (m_TextRoot == null)
            {
                m_TextRoot = GameObject.Find("SceneRoot/Root_Text").transform;
            }
            return m_TextRoot;
        }
    }
    public bool GameRunning
    {
        get {
            return m_bGameRun;
        }
        set
        {
            m_bGameRun = value;
        }
    }
    public bool HasBorn
    {
        get
        {
            return m_HasBorn;
        }
    }

    /// <summary>
    /// Sets the singleton and the constant tables first, then starts the package-index coroutine.
    /// </summary>
    private void Awake()
    {
        _meInstance = this;
        Const_Data.SetConstData();
        StartCoroutine(GetOpenPackageNum());
    }
    /// <summary>
    /// Waits two seconds before reading constList. It restores the saved index, or uses 1 when
    /// there is no saved value or the saved value is past the list end. For example, with 3 entries
    /// and a saved 4, the index becomes 1 and OpenPackage becomes constList[0].frequency.
    /// </summary>
    IEnumerator GetOpenPackageNum()
    {
        yield return new WaitForSeconds(2f);
        if (PlayerPrefs.HasKey("OpenPackageConst"))
        {
            OpenPackageConst = PlayerPrefs.GetInt("OpenPackageConst");
            if (OpenPackageConst> Manager_GetURL.getInstance().constList.Count)
            {
                OpenPackageConst = 1;
            }         
        }
        else
        {
            OpenPackageConst = 1;
        }
         Debug.Log("当前是第"+OpenPackageConst+ "次!");
        OpenPackage = Manager_GetURL.getInstance().constList[OpenPackageConst -1].frequency;
    }
    /// <summary>
    /// Moves to the next constList entry and wraps around: with 3 entries the index goes 2 → 3 → 1.
    /// The new index is saved at once, so it persists even without OnDestroy.
    /// </summary>
    public void ReflanshPackageNum()
    {
        OpenPackageConst += 1;
        if (OpenPackageConst > Manager_GetURL.getInstance().constList.Count)
        {
            OpenPackageConst = 1;
        }
        Debug.Log("当前是第" + OpenPackageConst + "次!");
        PlayerPrefs.SetInt("OpenPackageConst", OpenPackageConst);
        OpenPackage = Manager_GetURL.getInstance().constList[OpenPackageConst -1].frequency;
    }
    private void OnDestroy()
    {
        PlayerPrefs.SetInt("OpenPackageConst", OpenPackageConst);
    }
    /// <summary>
    /// Registers a UI at most once; IsUIAct returns true as soon as any registered UI reports
    /// IsAct.
    /// </summary>
    public void AddUI(UI_Base _UI)
    {
        if (!m_UIList.Contains(_UI))
        {
            m_UIList.Add(_UI);
        }
    }

    public bool IsUIAct()
    {
        for (int _index = 0; _index < m_UIList.Count; _index++)
        {
            if (m_UIList[_index].IsAct())
            {
                return true;
            }
        }

        return false;
    }

    private List<UI_Base> m_UIList = new List<UI_Base>();

    /// <summary>
    /// Runs when the guide ends. It builds a fresh game only when Start found no saved data, then
    /// starts autosave to persistentDataPath/user and marks the game as running.
    /// </summary>
    public void StartGame_After_Guid()
    {
        if (bStartNewGame)
        {
            StartNewGame();
            Debug.Log("no game ,create New Game");
        }

        //开始自动保存
        Manager_Local._Instance.StartThread_AutoSave(Application.persistentDataPath+"/user");
        GameRunning = true;

        //开始获取场景
        Manager_Scene._Instance.ChangePlaneTex(MePlayer.m_UseSceneID);
    }
    private void OnDisable()
    {
        PlayerPrefs.SetFloat("RedPackageNum", RedPackageNum);
    }
    /// <summary>
    /// Order matters here. The table renderers are looked up before ChangeSkin uses TableSkin,
    /// local data loads before RefreshBallTex reads the player's skin, and LoadLocaldata returning
    /// false means there is no save, so the guide is shown instead of restoring.
    /// </summary>
    private void Start()
    {
        RedPackageNum = PlayerPrefs.GetFloat("RedPackageNum");
        m_TableRender = GameObject.Find("SceneRoot/Table").GetComponent<MeshRenderer>();
        m_TableSkinRender = GameObject.Find("SceneRoot/Table/TableSkin").GetComponent<MeshRenderer>();

        Manager_Local._Instance.Load_By_GameInit();
        RefreshBallTex();

        // Keeps FixedUpdate from spawning a ball before the save is restored or the guide
        // finishes.
        bCreateNewBall = false;

        bStartNewGame = !Manager_Local._Instance.LoadLocaldata();
        
        UI_Main._Instance.OpenUI();
        Ctr_Line._Instance.SetAct(false);


        if (bStartNewGame)
        {
            UI_Main._Instance.SetShowGuide(true);
        }
        else
        {
            UI_Main._Instance.DestroyGuide();

            Manager_Local._Instance.RestoreGame();
            Debug.Log("Continue Game");

            UI_Main._Instance.ShowDestBall(m_nMaxPower, false);
            Ctr_Line._Instance.SetAct(true);
            //开始自动保存
            Manager_Local._Instance.StartThread_AutoSave(Application.persistentDataPath + "/user");
            GameRunning = true;
            Manager_Task._Instance.CreateNewTask();
            //开始获取场景
            Manager_Scene._Instance.ChangePlaneTex(MePlayer.m_UseSceneID);
            ChangeSkin(MePlayer.m_UseTableSkin);
        }

        Manager_Adapter._Instance.bcheck = true;

    }

    /// <summary>
    /// Returns every live ball to the pools and resets the power range to 1–6. Because fCreateTime
    /// starts at -2, the first spawn happens on the next FixedUpdate; later spawns come 2 s after
    /// the last shot.
    /// </summary>
    public void StartNewGame()
    {
        ClearAll();
        MePlayer.InitNewGame();

        m_nMinPower = 1;
        m_nMaxPower = 6;

        //开始新的生成
        bCreateNewBall = true;
        UI_Main._Instance.OpenUI();
        GameRunning = true;
        UI_Main._Instance.ShowDestBall(m_nMaxPower,true);
    }
    /// <summary>
    /// Requests a spawn only when the launcher is empty.
    /// </summary>
    public void CheckIsBorn()
    {
        bCreateNewBall = (m_BornBall == null);
    }

    //通过存储的数据来重建
    public void ContinueGame(int nShot)
    {
        // CreateNewBall uses one shot, so nShot 5 leaves 4 with a ball on the launcher, and nShot
        // 0 opens the result UI instead.
        MePlayer.m_Shot = nShot;
        CreateNewBall();
    }

    /// <summary>
    /// The step size depends on the current total. At 0 it jumps to 66.66. Up to 70 it adds a
    /// random 0.5–1.5, up to 80 a random 0.1–0.5, and up to 90 a random 0.01–0.1, each rounded to
    /// two decimals. Up to 95 it adds 0.01. Above 95 it adds nothing and returns false.
    /// </summary>
    public bool AddRedPackageNum()
    {
        if (RedPackageNum==0)
        {
            AddPackageNum = 66.66f;
            RedPackageNum += AddPackageNum;
            return true;
        }

        if (RedPackageNum <= 70)
        {
            AddPackageNum = (float)Math.Round(UnityEngine.Random.Range(0.5f,1.5f),2);
            RedPackageNum += AddPackageNum ;
            return true;
        }
        if (RedPackageNum <= 80)
        {
            AddPackageNum = (float)Math.Round(UnityEngine.Random.Range(0.1f, 0.5f), 2);
            RedPackageNum += AddPackageNum ;
            return true;
        }
        if (RedPackageNum <= 90)
        {
            AddPackageNum = (float)Math.Round(UnityEngine.Random.Range(0.01f, 0.1f), 2);
            RedPackageNum += AddPackageNum;
            return true;
        }
        if (RedPackageNum <= 95)
        {
            AddPackageNum = 0.01f;
            RedPackageNum += AddPackageNum;
            return true;
        }
        Debug.Log("达到获取上限");
        return false;
    }

    /// <summary>
    /// Rebuilds one saved ball. Saved positions and velocities are integers scaled by 100, so PosX
    /// 120 becomes x 1.2.
    /// </summary>
    public void RestoreBall(Data_SaveData data)
    {
        Ctr_Ball newBall = GetNewBall();
        newBall.InitBall((State_Ball)data.BallState, data.Step, Type_Ball.Type_Normal,false);
        newBall.SetAct(true);
        newBall.gameObject.GetComponent<SphereCollider>().isTrigger = true;

        // A saved launcher ball returns to the launcher with its physics body off and zero
        // velocity; every other ball goes back into play.
        if (data.BallState == (int)State_Ball.State_Born)
        {
            m_BornBall = newBall;
            m_BornBall.transform.SetParent(Root_Born);
            newBall.ActBody(false);
            newBall.SetVelocity(Vector3.zero);
            newBall.transform.localPosition = new Vector3(0, 0.5f, 0.5f);
            newBall.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            newBall.transform.SetParent(Root_Ball);
            newBall.ActBody(true);
            newBall.SetVelocity(new Vector3(data.MoveX * 0.01f, 0, data.MoveY * 0.01f));
            Vector3 vSet = newBall.transform.localPosition;
            vSet.x = data.PosX * 0.01f;
            vSet.z = data.PosY * 0.01f;


            //位置修正到墙内
            vSet.z = vSet.z < -0.9f ? -0.9f : vSet.z;
            vSet.z = vSet.z > 2.6f ? 2.6f : vSet.z;
            vSet.x = vSet.x < -1.4f ? -1.4f : vSet.x;
            vSet.x = vSet.x > 1.4f ? 1.4f : vSet.x;
            newBall.transform.localPosition = vSet;
            newBall.SetRunning(true);

        }
        newBall.transform.localScale = Vector3.one * newBall.ScaleValue;

        if (data.BallType == (int)Type_Ball.Type_Flash)
        {
            newBall.ChangeBallType(Type_Ball.Type_Flash);
        }
        Data_Skin curSkin = MePlayer.GetBallSkinData();
        if (curSkin != null)
            newBall.ChangeMater(curSkin.ID,curSkin.SkinType);

        // Each live ball gets an entry in both lists; CollectBall removes both.
        m_BallList.Add(newBall);
        PowerList.Add(newBall.PowerNum);
    }


    /// <summary>
    /// Bombs join m_BallList but not PowerList, and CollectBall sends them to the bomb queue. The
    /// bomb gets a -50° world tilt and pops in to 0.2 scale.
    /// </summary>
    public void CreateNewBomb(bool bNormal = true)
    {
        m_BornBall = GetNewBomb();
        m_BornBall.transform.SetParent(Root_Born);
        m_BornBall.transform.SetAsFirstSibling();
        m_BornBall.transform.localPosition = new Vector3(0, 0, 0.5f);
        m_BornBall.transform.eulerAngles = new Vector3(-50f,0,0);
        m_BornBall.InitBomb();
        m_BornBall.ActBody(false);
        Const_Data.ScaleToObj(m_BornBall.gameObject, Vector3.one * 0.2f, 0.5f, iTween.EaseType.easeOutBounce);
        Ctr_Line._Instance.SetAct(true);
        m_BallList.Add(m_BornBall);
        bCreateNewBall = false;
    }
    /// <summary>
    /// With bNormal false (used by CreateRandomBall), the out-of-shots check, the pop-in scale and
    /// the shot cost are all skipped.
    /// </summary>
    public void CreateNewBall(bool bNormal = true)
    {
        // When no shots remain, no ball is made and the result UI opens.
        if (bNormal && MePlayer.m_Shot <= 0 )
        {
            bCreateNewBall = false;
            UI_Result._Instance.OpenUI();
            /*
            资源消耗完了，不再生成新的小球了         
             */
            Debug.Log("失败了，询问是否要复活");
            return;
        }
        int iPower = GetRandomPower();
        m_BornBall = GetNewBall();
        m_BornBall.transform.SetParent(Root_Born);
        m_BornBall.transform.SetAsFirstSibling();
        m_BornBall.transform.localPosition = new Vector3(0, 0, 0.5f);
        m_BornBall.transform.localEulerAngles = Vector3.zero;
        m_BornBall.InitBall(State_Ball.State_Born, iPower, Type_Ball.Type_Normal);
        Data_Skin curSkin = MePlayer.GetBallSkinData();
        if(curSkin != null)
            m_BornBall.ChangeMater(curSkin.ID,curSkin.SkinType);
        m_BornBall.SetAct(true);
        m_BornBall.ActBody(false);
        m_BornBall.gameObject.GetComponent<SphereCollider>().isTrigger = true;
        if(bNormal)
        {
            Const_Data.ScaleToObj(m_BornBall.gameObject, Vector3.one*0.2f, 0.5f, iTween.EaseType.easeOutBounce);
        }
        Ctr_Line._Instance.SetAct(true);
        m_BallList.Add(m_BornBall);
        PowerList.Add(m_BornBall.PowerNum);
        bCreateNewBall = false;
        if (bNormal)
        {
            MePlayer.m_Shot--;
            UI_Main._Instance.RefreshUI(Type_MainUI.Type_ShotNum);
        }
        
    }

    /// <summary>
    /// Refuses to act if the launcher already holds a special ball. Otherwise it returns the
    /// current launcher ball to its pool and puts a bomb in its place; returns true when a bomb was
    /// placed.
    /// </summary>
    public bool CreateBombBall() 
    {
        if (m_BornBall != null && m_BornBall.IsSpecialBall())
        {
            m_BornBall.GetComponent<BoxCollider>().isTrigger = true;
            return false;
        }
        if (m_BornBall != null)
        {
            if (m_BornBall.GetComponent<BoxCollider>() != null)
            {
                m_BornBall.GetComponent<BoxCollider>().isTrigger = true;
            }
            CollectBall(m_BornBall);
        }

        CreateNewBomb();
        return true;
    }

    /// <summary>
    /// Turns the launcher ball into a random-type ball, spawning a free one first when the launcher
    /// is empty; returns false if the launcher ball is already special.
    /// </summary>
    public bool CreateRandomBall()
    {

        if (m_BornBall != null && m_BornBall.IsSpecialBall())
        {
            m_BornBall.GetComponent<BoxCollider>().isTrigger = true;
            return false;
        }

        if (m_BornBall == null)
        {
            if (m_BornBall != null && m_BornBall.GetComponent<BoxCollider>() != null)
            {
                m_BornBall.GetComponent<BoxCollider>().isTrigger = true;
            }
            CreateNewBall(false);
        }

        m_BornBall.ChangeBallType(Type_Ball.Type_Random);

        

        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Born);

        return true;
    }

    /// <summary>
    /// A ball counts as alive while it is in m_BallList; CollectBall is what removes it.
    /// </summary>
    public bool IsAlive(Ctr_Ball ball)
    {
        return m_BallList.Contains(ball);
    }

    /// <summary>
    /// Raises the maximum power by one and pulls the minimum up so the gap never exceeds
    /// Const_Data.Power_MinToMax. For example, if that gap were 4, max 6 → 7 would lift min from 1
    /// to 3. All live balls are then resized for their power.
    /// </summary>
    public void SetNextStepData()
    {
        m_nMaxPower++;
        if(m_nMinPower<(m_nMaxPower-Const_Data.Power_MinToMax))
        {
            m_nMinPower = m_nMaxPower - Const_Data.Power_MinToMax;
        }
        
        UI_Main._Instance.ShowDestBall(m_nMaxPower);
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UnLock);
        Manager_Task._Instance.RefreshTask(Type_Condition.Type_DestPower, m_nMaxPower);

        for (int _index = 0; _index < m_BallList.Count; _index++)
        {
            m_BallList[_index].ReSizeBall(m_BallList[_index].PowerNum);
        }
    }


    /// <summary>
    /// The launcher scale is set to y 1.16 and then eased to 0.812 (1.16 × 0.7) for a recoil
    /// effect. The ball moves under Root_Ball, its physics turns on, and it is pushed along the aim
    /// direction with ForceValue.
    /// </summary>
    public void ShotBall()
    {
        if(m_BornBall == null)
        {
            return;
        }
        Vector3 vSet = new Vector3(1f, 1.16f, 1f);
        Root_Shot.localScale = vSet;
        vSet.y *= 0.7f;
        Const_Data.ScaleToObj(Root_Shot.gameObject, vSet, 0.5f, iTween.EaseType.easeOutBounce);
        m_BornBall.transform.SetParent(Root_Ball);
        m_BornBall.ActBody(true);

        //设置初始力度
        m_BornBall.Ball_AddForce(Ctr_Line._Instance.GetDir(), ForceValue);

        // Clearing the launcher and stamping the time arms FixedUpdate's two-second respawn.
        m_BornBall = null;
        bCreateNewBall = true;
        fCreateTime = Time.time;
        Ctr_Line._Instance.SetAct(false);
        m_nDoubleHit = 0;
        Manager_Task._Instance.UpdateShotCnt(m_nMaxPower-1);

    }

    /// <summary>
    /// A collision between two balls may be reported by both of them, so the IsAlive check lets
    /// only the first report merge. Balls of different power are ignored.
    /// </summary>
    public void CombineBall(Ctr_Ball Ball1, Ctr_Ball Ball2)
    {
        
        if(!IsAlive(Ball1) || !IsAlive(Ball2) )
        {
            //有一方已经在之前的碰撞中合并过了
            return;
        }
        if(Ball1.PowerNum == Ball2.PowerNum)
        {

            int iColLv = Ball1.ColLv;

            //获得积分
            ScoreNum = 2 * (Ball2.PowerNum - 1);

            //向上合成的时候才需要去检查，不合成的时候（生成新球）不需要去检查
            if (bCreateNewBall)
            {
                m_nDoubleHit++;
                if (m_nDoubleHit >= 2)
                {
                    Debug.Log("m_nDoubleHit");
                    UI_Main._Instance.PlayDHit(m_nDoubleHit);

                }
                Debug.Log("m_nDoubleHit "+ m_nDoubleHit);
            }


            bool bFlashBall = false;
            if(Ball1.CheckBallType(Type_Ball.Type_Flash))
            {
                bFlashBall = true;
                MePlayer.AddGold(nFlashGold);
                
            }
            if (Ball2.CheckBallType(Type_Ball.Type_Flash))
            {
                bFlashBall = true;
                MePlayer.AddGold(nFlashGold);
            }
            MePlayer.AddScore(ScoreNum);
            bool bHaveLvUp = MePlayer.AddExp(nCombineExp);

            // Each merge gives back one shot.
            MePlayer.m_Shot++;
            UI_Main._Instance.RefreshUI(Type_MainUI.Type_ShotNum);
            

            Ctr_Ball newBall = GetNewBall();
            newBall.transform.SetParent(Root_Ball);


            // The new ball is placed at the midpoint of the two balls on the ground plane (y 0),
            // and the effect plays 1 unit above it.
            Vector3 vBall1Pos = Ball1.GetPos(false);
            Vector3 vBall2Pos = Ball2.GetPos(false);
            Vector3 vDir = vBall1Pos - vBall2Pos;
            vDir.y = 0f;
            Vector3 vSetPos = vBall2Pos + vDir*0.5f;
            vSetPos.y = 0f;
            newBall.transform.localPosition = vSetPos;

            vSetPos.y = 1f;

            if (bFlashBall)
            {
                PlayEffect(Type_Obj.Type_Gold, Root_Ball, vSetPos, Vector3.one, new Vector3(-90f,0,0), true);
            }
            else
            {
                PlayEffect((m_nDoubleHit >= 2) ? Type_Obj.Type_DHit : Type_Obj.Type_Combine, Root_Ball, vSetPos, Vector3.one, new Vector3(-90f, 0 , 0), true);
            }

            // The combined direction is read before both balls are collected; the merged ball is
            // pushed along it with 30% of the shot force.
            Vector3 vMoveDir = Ball1.GetMoveDir() + Ball2.GetMoveDir();

            CollectBall(Ball1);
            CollectBall(Ball2);

            newBall.InitBall(State_Ball.State_Move,Ball1.PowerNum+1,Type_Ball.Type_Normal,false);
            Data_Skin curSkin = MePlayer.GetBallSkinData();
            if(curSkin != null)
            {
                newBall.ChangeMater(MePlayer.GetBallSkinID(),curSkin.SkinType);
            }
          
            newBall.ActBody(true);
            Const_Data.ScaleToObj(newBall.gameObject, Vector3.one * newBall.ScaleValue * 0.5f, 0.6f, iTween.EaseType.easeOutBounce);
            newBall.Ball_AddForce(vMoveDir.normalized, ForceValue * 0.3f);
            m_BallList.Add(newBall);
            PowerList.Add(newBall.PowerNum);

            if(Const_Data.IsFlashBall())
            {
                newBall.ChangeBallType(Type_Ball.Type_Flash);
            }

            // Reaching the current top power raises the range; a new task is created here only
            // when this merge did not level the player up.
            if (newBall.PowerNum >= m_nMaxPower)
            {
                SetNextStepData();
                if (!bHaveLvUp)
                {
                    Manager_Task._Instance.CreateNewTask();
                }
               
            }
            newBall.gameObject.GetComponent<SphereCollider>().isTrigger = true;

            Manager_Task._Instance.RefreshTask(Type_Condition.Type_Combine,1, iColLv, newBall.BallType);
        }
    }
    /// <summary>
    /// Removes every other live ball within fBombRange of the bomb, then the bomb itself. The
    /// index-- makes up for CollectBall removing the item, so the ball that moved into that slot is
    /// checked next.
    /// </summary>
    public void Bomb_Collision(Ctr_Ball Bomb)
    {
        Vector3 vPos = Bomb.GetPos(false);
        for (int _index = 0; _index < m_BallList.Count; _index++)
        {
            if(m_BallList[_index] == Bomb)
            {
                continue;
            }
            if(Vector3.Distance(vPos, m_BallList[_index].GetPos(false)) <fBombRange)
            {
                CollectBall(m_BallList[_index--]);
                MePlayer.AddExp(ScoreNum);
            }
        }
        PlayEffect(Type_Obj.Type_Combine, Root_Ball, vPos, Vector3.one, new Vector3(-90f, 0, 0), true);
        CollectBall(Bomb);

    }
    /// <summary>
    /// Each CollectBall shrinks the list, and index-- keeps the loop at slot 0 until the list is
    /// empty.
    /// </summary>
    public void ClearAll()
    {
        for (int _index = 0; _index < m_BallList.Count; _index++)
        {
            //回收小球
            CollectBall(m_BallList[_index--]);
        }
    }

    /// <summary>
    /// Does nothing for a ball that is no longer live, so collecting the same ball twice has no
    /// effect. PowerList.Remove takes out one matching power value, not every match.
    /// </summary>
    public void CollectBall(Ctr_Ball scr)
    {
        if (m_BallList.Contains(scr))
        {         
            m_BallList.Remove(scr);
            if (scr.BallType == Type_Ball.Type_Bomb)
            {
                m_BombList.Enqueue(scr);
                scr.CollectMe();
                return;
            }
            if (PowerList.Contains(scr.PowerNum))
                PowerList.Remove(scr.PowerNum);
            m_CollectList.Enqueue(scr);
            scr.CollectMe();
        }
    }


    /// <summary>
    /// The upper bound sits Const_Data.PowerMaxOffet below the current maximum; how the bounds are
    /// treated is up to Const_Data.GetRandom.
    /// </summary>
    private int GetRandomPower()
    {
        int iMax = m_nMaxPower-Const_Data.PowerMaxOffet;
        return Const_Data.GetRandom(m_nMinPower, iMax);
    }

    /// <summary>
    /// Reuses a collected ball when one is queued; otherwise it creates a new one far above the
    /// scene at y 10000 until the caller positions it.
    /// </summary>
    private Ctr_Ball GetNewBall()
    {
        if(m_CollectList.Count >0)
        {
            return m_CollectList.Dequeue();
        }
        GameObject Obj = Instantiate(BallPre, new Vector3(0, 10000f, 0), Quaternion.identity);
        return Obj.GetComponent<Ctr_Ball>();
    }

    private Ctr_Ball GetNewBomb()
    {
        if (m_BombList.Count > 0)
        {
            return m_BombList.Dequeue();
        }
        GameObject Obj = Instantiate(BombPre, new Vector3(0, 10000f, 0), Quaternion.identity);
        return Obj.GetComponent<Ctr_Ball>();
    }

    /// <summary>
    /// The prefabs are loaded from Resources on first use and cached.
    /// </summary>
    GameObject BallPre
    {
        get
        {
            if(m_BallPre == null)
            {
                m_BallPre = Resources.Load("Ball") as GameObject;
            }
            return m_BallPre;
        }
    }

    GameObject BombPre
    {
        get
        {
            if (m_BombPre == null)
            {
                m_BombPre = Resources.Load("BoomBall") as GameObject;
            }
            return m_BombPre;
        }
    }

    public GameObject TextPre
    {
        get
        {
            if(m_TextPre == null)
            {
                m_TextPre = Resources.Load("Num") as GameObject;
            }
            return m_TextPre;
        }
    }

    /// <summary>
    /// Caches the name and texture of the ball skin in use; if the skin ID has no data, both stay
    /// unchanged.
    /// </summary>
    private void RefreshBallTex()
    {
        int ID = MePlayer.m_UseBallSkin;
        Data_Skin pSkinData = MePlayer.GetSkin(ID);
        if (pSkinData == null)
        {
            return;
        }
        m_strBallSkinName = pSkinData.PicName;
        m_BallTex = Manager_Asset._Instance.GetTex(pSkinData.PicName);

       

    }

    /// <summary>
    /// Unknown or locked skins are ignored. Ball and trail skins both set m_UseBallSkin and repaint
    /// every live ball.
    /// </summary>
    public void ChangeSkin(int id)
    {
        Data_Skin pSkinData = MePlayer.GetSkin(id);

        //监测是否解锁，如果没解锁，切换不成功
        if (pSkinData == null || pSkinData.bLock)
        {
            return;
        }
        //为小球换一个材质，换皮，换其它类型都找他
        if (pSkinData.SkinType == (int)Type_SkinPage.Type_Ball || pSkinData.SkinType == (int)Type_SkinPage.Type_Trail)
        {
            MePlayer.m_UseBallSkin = id;

            for (int _index = 0; _index < m_BallList.Count; _index++ )
            {
                m_BallList[_index].ChangeMater(pSkinData.ID ,pSkinData.SkinType);
            }
            UI_Main._Instance.ChangeDestBallSkin(m_nMaxPower);

        }            
        else if(pSkinData.SkinType == (int)Type_SkinPage.Type_Table)
        {
            Texture TableTex =  Manager_Asset._Instance.GetTex(pSkinData.PicName);
            if (TableTex != null)
            {

                // Fits the texture's longer side to 7.6 and keeps its aspect ratio: a 1024×512
                // texture gives a scale of 7.6 × 3.8. The skin ID is stored only when the texture
                // was found.
                float width = TableTex.width;
                float height = TableTex.height;
                Vector3 vSetSkinScale = Vector3.one;
                if (width > height)
                {
                    float f = width / height;
                    vSetSkinScale.x = 7.6f;
                    vSetSkinScale.y = 7.6f / f;
                }
                else
                {
                    float f = height / width;
                    vSetSkinScale.y = 7.6f;
                    vSetSkinScale.x = 7.6f / f;
                }
                MePlayer.m_UseTableSkin = pSkinData.ID;
                TableSkin.material.SetTexture("_MainTex", TableTex);
                TableSkin.transform.localScale = vSetSkinScale;

            }
        }
        
    }
    public List<Ctr_Ball> BallList
    {
        get
        {
            return m_BallList;
        }
    }

  

    public MeshRenderer Table
    {
        get
        {
            return m_TableRender;
        }
    }

    public MeshRenderer TableSkin
    {
        get
        {
            return m_TableSkinRender;
        }
    }

    public string BallSkin
    {
        get
        {
            return m_strBallSkinName;
        }
    }

    /// <summary>
    /// Textures loaded by name from Manager_Asset on first access and cached.
    /// </summary>
    Texture BombTex
    {
        get
        {
            if(m_BombTex == null)
            {
                m_BombTex = Manager_Asset._Instance.GetTex("ball_bomb");
            }
            return m_BombTex;
        }
    }
    Texture RandomTex
    {
        get
        {
            if (m_RandomTex== null)
            {
                m_RandomTex = Manager_Asset._Instance.GetTex("ball_random");
            }
            return m_RandomTex;
        }
    }





    /// <summary>
    /// Takes an effect from Manager_BackUP's pool and places it under BallParent, at a world
    /// position when vWorld is true and a local one otherwise. It sets StartTime and plays the
    /// sound for the DHit, Combine, Collision and Gold types.
    /// </summary>
    public Delay_Time PlayEffect(Type_Obj EffectType, Transform BallParent, Vector3 vPos, Vector3 vScale, Vector3 vAngle, bool vWorld = true)
    {
        Delay_Time obj = Manager_BackUP._Instance.GetEffectObj(EffectType);
        obj.transform.SetParent(BallParent);

        if (vWorld)
        {
            obj.transform.position = vPos;
        }
        else
        {
            obj.transform.localPosition = vPos;
        }
        obj.transform.localScale = vScale;
        obj.transform.localEulerAngles = vAngle;
        obj.gameObject.SetActive(true);
        obj.StartTime = true;
        switch (EffectType)
        {
            case Type_Obj.Type_DHit:
                Manater_Sound._Instance.PlaySound(Type_Sound.Sound_DHit);
                break;
            case Type_Obj.Type_Combine:
                Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Combine);
                break;
            case Type_Obj.Type_Collision:
                Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Hit);
                break;
            case Type_Obj.Type_Gold:
                Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Gold);
                break;
            default:
                break;
        }
        return obj;
    }


    //这里是小球的大小等测试数据
    public int m_nMinPower = 1; //当前可出现的小球的最小值
    /// <summary>
    /// StartNewGame resets this to 6.
    /// </summary>
    public int m_nMaxPower = 11; //当前可出现的小球的最大值
    /// <summary>
    /// Shot impulse; merged balls get 30% of it.
    /// </summary>
    public float ForceValue = 1000f;
    public float DefaultRadius = 0.5f;
    public float IntervalValue = 0.03f;
    public float DefaultWeight = 15f;
    public float WeightValue = 5f;
    public float fDragValue = 1f;
    public float fBombRange = 5f;
    public int nCombineExp = 1;
    public int nFlashGold = 20;
    public int UPForce = 100;
    /// <summary>
    /// Pools of collected normal balls and bombs that GetNewBall and GetNewBomb reuse.
    /// </summary>
    Queue<Ctr_Ball> m_CollectList = new Queue<Ctr_Ball>();
    Queue<Ctr_Ball> m_BombList = new Queue<Ctr_Ball>();
    List<Ctr_Ball> m_BallList = new List<Ctr_Ball>();
    /// <summary>
    /// One power value for each live normal ball, kept in step with m_BallList by RestoreBall,
    /// CreateNewBall, CombineBall and CollectBall.
    /// </summary>
    public List<int> PowerList = new List<int>();

    /// <summary>
    /// Ball waiting on the launcher; null between a shot and the next spawn.
    /// </summary>
    Ctr_Ball m_BornBall;
    bool bCreateNewBall = false;
    /// <summary>
    /// Time of the last shot or resume; FixedUpdate spawns once more than fIIntervalTime has passed
    /// since then.
    /// </summary>
    float fCreateTime = -2f;
    const float fIIntervalTime = 2f;
    string m_strBallSkinName;
    Texture m_BallTex;
    Texture m_BackTex;
    Texture m_BombTex;
    Texture m_RandomTex;


    MeshRenderer m_TableRender;
    MeshRenderer m_TableSkinRender;

    bool bGuild = false;
    bool bStartNewGame = false;
    /// <summary>
    /// The flag is cleared before spawning, so running out of shots opens the result UI only once
    /// instead of on every physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (bCreateNewBall )
        {
            if (Time.time - fCreateTime > fIIntervalTime)
            {
                bCreateNewBall = false;
                CreateNewBall();
            }
        }
    }


   


    /// <summary>
    /// Cancels a pending spawn; ResumeGame restarts the full two-second wait if the launcher is
    /// empty, or shows the aim line again if a ball is waiting.
    /// </summary>
    public void PauseGame()
    {
        bCreateNewBall = false;
    }

    public void ResumeGame()
    {
        if (m_BornBall == null)
        {           
            bCreateNewBall = true;
            fCreateTime = Time.time;
        }
        else
        {
            Ctr_Line._Instance.SetAct(true);

        }
    }
}
