/*
 * Describes tasks and tracks their conditions, each a current count against a maximum, grouped by
 * condition type, with GetProgress reducing them to one ratio.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Task   {
	public int    ID;
	public string TaskDesc;
	public int[]  TaskValue;
	public int[]  TaskCondition;
	public int    RandomRange;
}

public class Data_Condition{
	public int nCondition;
	public int MaxCondition;

	public Data_Condition(int Cur,int Max){
		nCondition		= Cur;
		MaxCondition	= Max;
	}
}

public class Data_Task_Act{
	public Data_Task CurTask;
	public string strDesc;

	//获得各种条件
	//Key ---条件类型
	//List 条件类型下的条件列表
	//每关开始前初始化
	public  Dictionary<Type_Condition,List<Data_Condition>> m_Condition = new Dictionary<Type_Condition, List<Data_Condition>>();

	public void ClearCondition(){
		m_Condition.Clear();
	}

	/// <summary>
	/// Uses the first present of time limit, shot limit and combine, and reads only the first entry
	/// of that list: a shot limit at 3 of 10 gives 0.3. With none of these present it returns 1.
	/// </summary>
	public float GetProgress(){
		if(m_Condition.ContainsKey(Type_Condition.Type_TimeLimit)){
			return m_Condition[Type_Condition.Type_TimeLimit][0].nCondition/(float)m_Condition[Type_Condition.Type_TimeLimit][0].MaxCondition;
		}

		if(m_Condition.ContainsKey(Type_Condition.Type_ShotLimit)){
			return m_Condition[Type_Condition.Type_ShotLimit][0].nCondition/(float)m_Condition[Type_Condition.Type_ShotLimit][0].MaxCondition;
		}

		if(m_Condition.ContainsKey(Type_Condition.Type_Combine)){
			return m_Condition[Type_Condition.Type_Combine][0].nCondition/(float)m_Condition[Type_Condition.Type_Combine][0].MaxCondition;
		}
			
		return 1;
	}

	/// <summary>
	/// Each call appends a new condition starting at 0, so repeating a type adds entries that
	/// GetProgress ignores.
	/// </summary>
	public void InitCondition(Type_Condition condition,int nvalue){
		if(!m_Condition.ContainsKey(condition)){
			m_Condition.Add(condition,new List<Data_Condition>());
		}

		m_Condition[condition].Add(new Data_Condition(0,nvalue));
	}

}
