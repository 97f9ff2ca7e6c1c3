/*
 * Runs at most one optional challenge at a time, and a finished challenge awards a skin. Task
 * templates are read from a JSON-lines config into a table keyed by ID. CreateNewTask picks one at
 * random, turns each of its conditions into progress counters in the shared ActTask, builds the
 * display text and shows the offer. StartTask then begins counting, and from there game events and
 * a once-a-second timer feed RefreshTask. RefreshTask advances the counters, updates the progress
 * bar and ends the task through Task_Succes or Task_Fail. While CurTask is non-null, no new task
 * can be offered.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Manager_Task : MonoBehaviour
{
    private static Manager_Task _meInstance;
    /// <summary>
    /// Templates keyed by ID. CreateNewTask draws a random ID from a range built from 1 and the
    /// table count, so only IDs inside that run can ever be picked.
    /// </summary>
    private Dictionary<int, Data_Task> m_TaskList = new Dictionary<int, Data_Task>();
    /// <summary>
    /// The single live task, reused from one task to the next; ClearCondition drops the last
    /// task's counters, so that only this task's condition types are present.
    /// </summary>
    private Data_Task_Act m_ActTask = new Data_Task_Act();
    /// <summary>
    /// Fixed text fragments per condition type, filled in Awake and read through
    /// GetStr_By_Condition.
    /// </summary>
    private Dictionary<Type_Condition, List<string>> m_DescList = new Dictionary<Type_Condition, List<string>>();
    private Dictionary<Type_Condition, List<Data_Condition>> m_Condition = new Dictionary<Type_Condition, List<Data_Condition>>();
    /// <summary>
    /// True when the current task has a time limit, which tells FixedUpdate to tick it.
    /// </summary>
    private bool m_bCheckTime;
    /// <summary>
    /// After the first tick this holds the time of the last one-second tick, not the start of the
    /// task.
    /// </summary>
    private float m_fStartTime;
    /// <summary>
    /// Set by StartTask and cleared by success or failure. RefreshTask ignores every event while it
    /// is false.
    /// </summary>
    private bool m_RunTask;
    private StringBuilder m_strBuild = new StringBuilder();
    public static Manager_Task _Instance { get { return _meInstance; } }
    public Data_Task_Act ActTask { get { return m_ActTask; } }
    /// <summary>
    /// Skin ID the current task unlocks. It is chosen in CreateNewTask and looked up again on
    /// success.
    /// </summary>
    private int m_nUnlockID;
    private void Awake()
    {
        _meInstance = this;
        List<string> NewDesc = new List<string>();
        NewDesc.Add("在");
        NewDesc.Add("秒内");
        m_DescList.Add(Type_Condition.Type_TimeLimit, NewDesc);

        NewDesc = new List<string>();
        NewDesc.Add("在");
        NewDesc.Add("次射击内");
        m_DescList.Add(Type_Condition.Type_ShotLimit, NewDesc);

        NewDesc = new List<string>();
        NewDesc.Add("合成");
        NewDesc.Add("次");
        m_DescList.Add(Type_Condition.Type_Combine, NewDesc);

        NewDesc = new List<string>();
        NewDesc.Add("解锁下一个目标");
        m_DescList.Add(Type_Condition.Type_DestPower, NewDesc);

        NewDesc = new List<string>();
        NewDesc.Add("球");
        m_DescList.Add(Type_Condition.Type_Col, NewDesc);

        NewDesc = new List<string>();
        NewDesc.Add("闪光球");
        m_DescList.Add(Type_Condition.Type_FlashBall, NewDesc);
        // Loading in Awake fills the table before any Start method can ask for a task.
        LoadTask();
    }

    private string GetFormatString()
    {
        m_strBuild.Length = 0;
        string strTemp = "";
        bool bFind = false;
        for (int i = 0; i < m_ActTask.CurTask.TaskCondition.Length; i++)
        {
            // For a colour condition, a random ball level is drawn and written back into
            // TaskValue[i]. Because CurTask refers to the entry in m_TaskList, the value stays in
            // the shared template. Example: if the draw returns m_nMinPower+2, nValue becomes 2,
            // and the colour name for level GetBallLV(3) is inserted into the text.
            if (m_ActTask.CurTask.TaskCondition[i] == (int)Type_Condition.Type_Col)
            {
                int nValue = Const_Data.GetRandom(Manager_Game._Instance.m_nMinPower, Manager_Game._Instance.m_nMaxPower - 1);
                nValue -= Manager_Game._Instance.m_nMinPower;
                nValue = Manager_Math._Instance.GetBallLV(nValue + 1);
                m_ActTask.CurTask.TaskValue[i] = nValue;
                strTemp = Const_Data.GetCol(nValue - 1);
                bFind = true;
                // Only the first colour or flash condition supplies the word.
                break;
            }
            else if (m_ActTask.CurTask.TaskCondition[i] == (int)Type_Condition.Type_FlashBall)
            {
                strTemp = "闪光球";
                bFind = true;
                break;
            }
        }
        string Desc = m_ActTask.CurTask.TaskDesc;
        // The number of values decides how many placeholders get filled. When a colour or flash
        // word was found, it takes slot 1 in place of TaskValue[1], or slot 0 when there are only
        // two values. Example: three values with a colour gives {0}=TaskValue[0], {1}=colour word,
        // {2}=TaskValue[2].
        switch (m_ActTask.CurTask.TaskValue.Length)
        {
            case 1:                
                return string.Format(Desc, m_ActTask.CurTask.TaskValue[0]);
            case 2:
                if (bFind)
                {
                    return string.Format(Desc, strTemp,  m_ActTask.CurTask.TaskValue[1]);
                }
                else
                {
                    return string.Format(Desc, m_ActTask.CurTask.TaskValue[0], m_ActTask.CurTask.TaskValue[1]);
                }
            case 3:
                if (bFind)
                {
                    return string.Format(Desc,  m_ActTask.CurTask.TaskValue[0], strTemp, m_ActTask.CurTask.TaskValue[2]);
                }
                else
                {
                    return string.Format(Desc, m_ActTask.CurTask.TaskValue[0], m_ActTask.CurTask.TaskValue[1], m_ActTask.CurTask.TaskValue[2] );
                }
            case 4:
                if (bFind)
                {
                    return string.Format(Desc, m_ActTask.CurTask.TaskValue[0], strTemp, m_ActTask.CurTask.TaskValue[2], m_ActTask.CurTask.TaskValue[3]);
                }
                else
                {
                    return string.Format(Desc, m_ActTask.CurTask.TaskValue[0], m_ActTask.CurTask.TaskValue[1], m_ActTask.CurTask.TaskValue[2], m_ActTask.CurTask.TaskValue[3]);
                }
        }

        // A template with no values, or with more than four, yields an empty description.
        return "";
    }
    public void LoadTask()
    {
        // The asset holds one JSON Data_Task object per line.
        TextAsset objConfig = Resources.Load("Config/Task") as TextAsset;
        // When the asset is missing, the table stays empty and CreateNewTask never finds a
        // template.
        if (objConfig == null)
        {
            Debug.Log("Skin config is error");
            return;
        }
        string[] strLines = Encoding.UTF8.GetString(objConfig.bytes).Split('\n');
        for (int i = 0; i < strLines.Length; i++)
        {
            // Blank lines are skipped. A later line with an ID already seen replaces the earlier
            // template.
            if (strLines[i].Equals("")) { continue; }
            Data_Task _Data = JsonUtility.FromJson<Data_Task>(strLines[i]);
            if (m_TaskList.ContainsKey(_Data.ID))
            {
                m_TaskList[_Data.ID] = _Data;
            }
            else
            {
                m_TaskList.Add(_Data.ID, _Data);
            }
        }
    }
    /// <summary>
    /// Returns null for an unknown ID.
    /// </summary>
    public Data_Task GetTask(int id)
    {
        if (m_TaskList.ContainsKey(id))
        {
            return m_TaskList[id];
        }
        return null;
    }

    /// <summary>
    /// Returns null for a condition type that has no fragments.
    /// </summary>
    private List<string> GetStr_By_Condition(Type_Condition con)
    {
        if (m_DescList.ContainsKey(con))
        {
            return m_DescList[con];
        }
        return null;
    }
    /// <summary>
    /// Returns true only when a task was chosen and shown to the player.
    /// </summary>
    public bool CreateNewTask()
    {
        // Only one task at a time: any CurTask still set blocks new offers.
        if (m_ActTask.CurTask != null)
        {
            return false;
        }
        // Random gate: a roll below 6 means no task is offered this time.
        if (Const_Data.GetRandom(1, 10) < 6)
        {
            return false;
        }
        // A negative ID means there is no skin left to award, so no task is offered.
        m_nUnlockID = Manager_Game._Instance.MePlayer.GetVipSkinByTask();
        if (m_nUnlockID<0)
        {
            return false;
        }

        m_bCheckTime = false;
        m_RunTask = false;        
        // If the drawn ID is missing from the table, the call returns false without retrying.
        int nValue = Const_Data.GetRandom(1, m_TaskList.Count + 1);
        if (m_TaskList.ContainsKey(nValue))
        {
            m_ActTask.CurTask = m_TaskList[nValue];
            m_ActTask.ClearCondition();
            if (m_ActTask.CurTask.TaskCondition.Length == 0)
            {
                m_ActTask.CurTask = null;
                return false;
            }
            // Built once CurTask is set and before the counters, so that a colour counter takes the
            // colour GetFormatString draws into TaskValue.
            m_ActTask.strDesc = GetFormatString();
            // TaskCondition and TaskValue are parallel arrays, with value i as the target for
            // condition i, so TaskValue must be at least as long as TaskCondition.
            for (int i = 0; i < m_ActTask.CurTask.TaskCondition.Length; i++)
            {
                if (m_ActTask.CurTask.TaskCondition[i] == (int)Type_Condition.Type_TimeLimit)
                {
                    m_bCheckTime = true;
                  
                }
                // A reach-power condition ignores its configured value and instead targets the
                // current maximum power from Manager_Game.
                if (m_ActTask.CurTask.TaskCondition[i] == (int)Type_Condition.Type_DestPower)
                {
                    m_ActTask.InitCondition((Type_Condition)m_ActTask.CurTask.TaskCondition[i], Manager_Game._Instance.m_nMaxPower);
                }
                else
                {
                    m_ActTask.InitCondition((Type_Condition)m_ActTask.CurTask.TaskCondition[i], m_ActTask.CurTask.TaskValue[i]);
                }
            }
            UI_Task._Instance.ShowTask(m_ActTask.strDesc);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Repeated calls while the task is running do nothing, so the timer is never restarted
    /// mid-task.
    /// </summary>
    public void StartTask()
    {
        if (m_RunTask) { return; }
        m_RunTask = true;
        if (m_bCheckTime)
        {
            // The clock starts here, so time spent while only the offer was shown is not counted.
            m_fStartTime = Time.time;
        }
        // The progress bar starts full.
        UI_Main._Instance.SetTask(1.0f, m_ActTask.strDesc);
    }
    public void ClearTask()
    {
        Task_Fail();
    }
    /// <summary>
    /// Single entry point for progress events. nValue is used only for reach-power, while Col and
    /// BallType are used only for merges.
    /// </summary>
    public void RefreshTask(Type_Condition CurType, int nValue, int Col = 0, Type_Ball BallType = Type_Ball.Max)
    {
        if (!m_RunTask) { return; }
        // Events of a type the active task lacks are dropped.
        if (!m_ActTask.m_Condition.ContainsKey(CurType)) { return; }
        switch (CurType)
        {
            // Each call counts one second, and the task fails once the count exceeds the limit.
            // With a 30-second limit, the 31st tick fails it.
            case Type_Condition.Type_TimeLimit:                
                if (m_ActTask.m_Condition[CurType].Count > 0)
                {
                    m_ActTask.m_Condition[CurType][0].nCondition++;
                    UI_Main._Instance.SetTask(m_ActTask.GetProgress(), m_ActTask.strDesc);
                    if (m_ActTask.m_Condition[CurType][0].nCondition > m_ActTask.m_Condition[CurType][0].MaxCondition)
                    {
                        Task_Fail();                       
                    }
                }                
                break;
            case Type_Condition.Type_Combine:                
                // With a colour condition present, a merge counts only when Col equals the colour
                // condition's MaxCondition. With a flash condition, only flash balls count.
                // Otherwise every merge counts.
                if (m_ActTask.m_Condition.ContainsKey(Type_Condition.Type_Col))
                {
                    if (Col== m_ActTask.m_Condition[Type_Condition.Type_Col][0].MaxCondition)
                    {
                        m_ActTask.m_Condition[CurType][0].nCondition += 1;
                    }
                }
                else if (m_ActTask.m_Condition.ContainsKey(Type_Condition.Type_FlashBall))
                {
                    if (BallType== Type_Ball.Type_Flash)
                    {
                        m_ActTask.m_Condition[CurType][0].nCondition += 1;
                    }
                }
                else
                {
                    m_ActTask.m_Condition[CurType][0].nCondition += 1;
                }
                UI_Main._Instance.SetTask(m_ActTask.GetProgress(), m_ActTask.strDesc);
                // Reaching the merge target succeeds at once, without checking the other
                // conditions.
                if (m_ActTask.m_Condition[CurType][0].nCondition >= m_ActTask.m_Condition[CurType][0].MaxCondition)
                {                    
                    Task_Succes();                   
                }                
                break;
            // Each shot uses one from the allowance. When the last allowed shot is counted,
            // CheckTaskComplete decides between success and failure.
            case Type_Condition.Type_ShotLimit:                
                m_ActTask.m_Condition[CurType][0].nCondition++;
                UI_Main._Instance.SetTask(m_ActTask.GetProgress(), m_ActTask.strDesc);
                if (m_ActTask.m_Condition[CurType][0].nCondition >= m_ActTask.m_Condition[CurType][0].MaxCondition)
                {
                    if (CheckTaskComplete())
                    {
                        Task_Succes();                        
                    }
                    else
                    {
                        Task_Fail();
                    }
                }
                break;
            case Type_Condition.Type_DestPower:                
                // Reach-power stores the latest reported value rather than adding to it.
                m_ActTask.m_Condition[CurType][0].nCondition = nValue;
                UI_Main._Instance.SetTask(m_ActTask.GetProgress(), m_ActTask.strDesc);
                if (m_ActTask.m_Condition[CurType][0].nCondition >= m_ActTask.m_Condition[CurType][0].MaxCondition)
                {
                    Task_Succes();
                }
                break;
        }
    }
    /// <summary>
    /// Only merge and reach-power conditions are checked: merges must reach their target, and
    /// reach-power must equal it exactly. Types with no counters are skipped, so a task with
    /// neither type counts as complete.
    /// </summary>
    private bool CheckTaskComplete()
    {
        foreach (var item in m_ActTask.m_Condition)
        {
            if (item.Value.Count == 0) { continue; }
            switch (item.Key)
            {
                case Type_Condition.Type_Combine:                    
                    if (item.Value[0].nCondition < item.Value[0].MaxCondition)
                    {
                        return false;
                    }
                    break;
                case Type_Condition.Type_DestPower:
                    if (item.Value[0].nCondition != item.Value[0].MaxCondition)
                    {
                        return false;
                    }
                    break;
            }           
        }
        return true;
    }
    public void UpDateTime()
    {

    }
    public void UPdateCombineTime()
    {

    }
    public void UpdateShotCnt(int PowerNum)
    {
        RefreshTask(Type_Condition.Type_ShotLimit, PowerNum);
    }
    /// <summary>
    /// Stops counting and hides the progress bar before the reward is shown.
    /// </summary>
    private void Task_Succes()
    {
        m_RunTask = false;
        m_bCheckTime = false;
        UI_Main._Instance.HideTask();
        Data_Skin _skin= Manager_Game._Instance.MePlayer.GetSkin(m_nUnlockID);
        // If the skin cannot be found, the task is simply dropped. Otherwise CurTask stays set
        // while the completion panel shows the skin's next count, its "ID/name" path and the
        // unlock ID, so no new task is offered until CurTask is cleared, for example through
        // ClearTask.
        if (_skin == null)
        {
            m_ActTask.CurTask = null;
            return;
        }
        UI_Task._Instance.ShowTaskComplete(_skin.CurCnt+1, _skin.ID+"/"+_skin.SkinName, m_nUnlockID);
    }
    /// <summary>
    /// Clearing CurTask here is what lets CreateNewTask offer another task.
    /// </summary>
    private void Task_Fail()
    {
        m_RunTask = false;
        m_bCheckTime = false;
        UI_Main._Instance.HideTask();
        m_ActTask.CurTask = null;
    }
    /// <summary>
    /// Runs on the physics step. Each time more than a second has passed, it records one time-limit
    /// tick and starts the next one-second window from now.
    /// </summary>
    private void FixedUpdate()
    {
        if (!m_RunTask || !m_bCheckTime) { return; }
        if (Time.time - m_fStartTime > 1.0f)
        {
            m_fStartTime = Time.time;
            RefreshTask(Type_Condition.Type_TimeLimit, 1, 0, Type_Ball.Max);
        }
    }
}
