using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

//类对象说明都放Data_说明
public class Data_SaveData
{
    public int BallType;
    public int BallState;
    /// <summary>
    /// PosX/PosY and MoveX/MoveY hold the x and z of the position and velocity, multiplied by 100
    /// and truncated to int in AutoSave. For example, z = 1.237 is stored as 123.
    /// </summary>
    public int PosX;
    public int PosY;
    /// <summary>
    /// Holds the ball's PowerNum.
    /// </summary>
    public int Step;
    public int MoveX;
    public int MoveY;
}
//管理本地操作存储
public class Manager_Local : MonoBehaviour
{
    private string[] strName = { "Run", "ShotNum", "Exp", "Lv", "Score", "Top", "Skin", "Back", "Vip", "Gold", "Unlock", "Bomb", "Radom" };
    static private Manager_Local _meInstance;
    public static Manager_Local _Instance
    {
        get
        {
            return _meInstance;
        }
    }
    private void Awake()
    {
        _meInstance = this;
    }

    private StringBuilder m_strBuild = new StringBuilder();
    private string[] strData;
    /// <summary>
    /// Set by StartThread_AutoSave. The writer thread reads it on every pass, so a later change
    /// redirects the next save.
    /// </summary>
    public string strSavePath = "";
    /// <summary>
    /// Pool of Data_SaveData objects handed out by GetFreeData and returned by CollectData.
    /// </summary>
    private Queue<Data_SaveData> FreeList = new Queue<Data_SaveData>();

    private Thread childThread;
    /// <summary>
    /// Cleared in OnDestroy. The writer loop checks it before each save and then exits.
    /// </summary>
    private bool bRunTread = true;
    private Data_PlayerSaveData PlayData = new Data_PlayerSaveData();
    private void Start()
    {
    }
    public void Load_By_GameInit()
    {
        Data_Player MePlayer = Manager_Game._Instance.MePlayer;
        LoadConfig_Skin(MePlayer);
    }

    private void LoadConfig_Skin(Data_Player MePlayer)
    {
        // Yields null when Config/Skin is missing or is not a TextAsset, in which case no skin
        // data is loaded.
        TextAsset textAsset = Resources.Load("Config/Skin") as TextAsset;
        if (textAsset == null)
        {
            Debug.Log("Skin config is error");
            return;
        }
        string str = Encoding.UTF8.GetString(textAsset.bytes);

        MePlayer.LoadSkinData(str);
    }
    //GetData
    private Data_SaveData GetFreeData()
    {
        Data_SaveData Data = null;
        if (FreeList.Count > 0)
        {
            Data = FreeList.Dequeue();
        }

        if (Data == null)
        {
            Data = new Data_SaveData();
        }
        return Data;
    }
    public bool LoadLocaldata()
    {
        string strSaveData = Application.persistentDataPath + "/user";
        if (!File.Exists(strSaveData))
        {
            // With no save file, the player's defaults are checked, and false tells the caller
            // there is nothing to restore.
            Manager_Game._Instance.MePlayer.CheckInitData();
            return false; //文件不存在
        }
        FileStream fileRead = new FileStream(strSaveData, FileMode.Open);
        byte[] arrayByte = new byte[fileRead.Length];
        fileRead.Read(arrayByte, 0, arrayByte.Length);
        fileRead.Close();
        fileRead.Dispose();
        string strResult = Encoding.UTF8.GetString(arrayByte);
        strData = strResult.Split('\n');

        Data_PlayerSaveData DataSave = JsonUtility.FromJson<Data_PlayerSaveData>(strData[0]);
        // A save from another version is rejected before any game state is changed.
        if (DataSave.m_Ver != Const_Data.strVer)
        {
            return false;//版本不对
        }
        Manager_Game._Instance.MePlayer.InitFromSaveData(DataSave);
        Manager_Game._Instance.GameRunning = DataSave.m_bGameRun;

        Manager_Game._Instance.m_nMinPower = DataSave.m_nMinPower;
        Manager_Game._Instance.m_nMaxPower = DataSave.m_nMaxPower;
        // Keeps max above min. For example, with a stored min of 50 and max of 40, max becomes 50
        // + Const_Data.Power_MinToMax.
        Manager_Game._Instance.m_nMaxPower = Manager_Game._Instance.m_nMaxPower <= Manager_Game._Instance.m_nMinPower ? Manager_Game._Instance.m_nMinPower + Const_Data.Power_MinToMax : Manager_Game._Instance.m_nMaxPower;
        Manager_Game._Instance.MePlayer.CheckInitData();
        return true;
    }
    public void RestoreGame()
    {
        StartCoroutine(RestoreBall(strData));
    }

    IEnumerator RestoreBall(string[] strArray)
    {
        bool bHaveBorn = false;
        Manager_Game._Instance.ClearAll();

        for (int i = 1; i < strArray.Length; i++)
        {
            if (strArray[i].Equals("")) continue;
            Data_SaveData Data = JsonUtility.FromJson<Data_SaveData>(strArray[i]);
            // Only the first ball saved in the born state keeps that state. Each later one is
            // switched to the run state and has 100 added to its stored PosY, so at most one
            // restored ball is born.
            if (Data.BallState == (int)Type_BallState.Type_Born)
            {
                if (!bHaveBorn)
                {
                    bHaveBorn = true;
                }
                else
                {
                    Data.BallState = (int)Type_BallState.Type_Run;
                    Data.PosY += 100;
                }
            }
            Manager_Game._Instance.RestoreBall(Data);
            // Restores one ball per frame, so 20 saved balls take about 20 frames, and CheckIsBorn
            // runs only after all of them are placed.
            yield return new WaitForEndOfFrame();
        }
        Manager_Game._Instance.CheckIsBorn();
    }

    public void StartThread_AutoSave(string strPath)
    {
        strSavePath = strPath;
        // A second call updates the path but starts no second thread.
        if (childThread != null) return;

        ThreadStart childref = new ThreadStart(Run_In_Thread);
        childThread = new Thread(childref);
        childThread.Start();
    }
    private void Run_In_Thread()
    {
        while (true)
        {
            if (bRunTread == false)
            {
                return;
            }
            AutoSave();
            // Saves about every 2000 ms until bRunTread is cleared.
            Thread.Sleep(2000);
        }
    }
    //Collect
    private void CollectData(Data_SaveData data)
    {
        FreeList.Enqueue(data);
    }

    private void AutoSave()
    {
        // The builder is emptied and reused on every pass.
        m_strBuild.Length = 0;
        Data_Player Player = Manager_Game._Instance.MePlayer;
        // Locks the player while copying its state, so other code that locks the same object waits
        // until the copy is done.
        lock (Player)
        {
            Manager_Game._Instance.MePlayer.GetSaveData(ref PlayData);
            PlayData.m_Ver = Const_Data.strVer;
            PlayData.m_bGameRun = Manager_Game._Instance.GameRunning;
            PlayData.m_nMinPower = Manager_Game._Instance.m_nMinPower;
            PlayData.m_nMaxPower = Manager_Game._Instance.m_nMaxPower;
            m_strBuild.Append(JsonUtility.ToJson(PlayData) + "\n");
        }


        List<Ctr_Ball> BallList = Manager_Game._Instance.BallList;
        // The list stays locked through the file write, so the saved ball lines come from one
        // snapshot of the list.
        lock (BallList)
        {
            // One object is refilled for each ball and serialized before the next refill. It goes
            // back to the pool once, after the loop.
            Data_SaveData Data = GetFreeData();
            for (int i = 0; i < BallList.Count; i++)
            {
                Data.BallType = (int)(BallList[i].BallType);
                Data.BallState = (int)(BallList[i].BallState);
                Data.Step = BallList[i].PowerNum;

                Vector3 vPos = BallList[i].GetRecordPos();
                Data.PosX = (int)(vPos.x * 100);
                Data.PosY = (int)(vPos.z * 100);

                vPos = BallList[i].GetRecordVelocity();
                Data.MoveX = (int)(vPos.x * 100);
                Data.MoveY = (int)(vPos.z * 100);

                m_strBuild.Append(JsonUtility.ToJson(Data) + "\n");
            }
            CollectData(Data);

            SaveToLocal(m_strBuild.ToString(), strSavePath);
        }
    }

    private void SaveToLocal(string str, string strPath)
    {
        // Written beside the save first, then moved over it, so the old save stays whole until the new one is.
        FileStream fileWrite = new FileStream(strPath + ".tmp", FileMode.Create);
        Byte[] data = Encoding.UTF8.GetBytes(str);
        fileWrite.Write(data, 0, data.Length);
        fileWrite.Close();
        fileWrite.Dispose();
        // The overwrite flag lets the move replace an existing save at strPath.
        File.Move(strPath + ".tmp", strPath, true);
    }

    private void OnDestroy()
    {
        bRunTread = false;
        if (childThread != null)
        {
            childThread.Abort();
        }
    }
}
