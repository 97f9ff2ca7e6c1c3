/*
 * Keeps the player's progress (gold, level and experience, scores, item counts and the equipped
 * skin, table and scene) plus a catalogue of skins loaded from JSON lines. LoadSkinData should run
 * before InitFromSaveData, because saved lock states and counts are applied only to skin IDs
 * already in the catalogue. Data_PlayerSaveData is the flat copy that GetSaveData fills and
 * InitFromSaveData reads back. AddScore, AddGold and AddExp also push refreshes to UI_Main, and a
 * level-up opens UI_LvUp.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_PlayerSaveData{
	public string m_Ver;
	public int m_nMinPower;
	public int m_nMaxPower;
	public bool m_bGameRun;
	public int m_Gold = 0;
	public int m_Lv;
	public int m_CurExp;
	public int m_MaxExp ;
	public int m_CurScore = 0;
	public int m_MaxScore = 0;
	public int m_UseBallSkin;
	public int m_UseTableSkin;
	public int m_UseSceneID;
	public int m_BombNum;
	public int m_RadomNum;
	public int m_Shot;
	public Data_SkinSaveData[] m_Skin;
}

public class Data_Player{
	
	public int m_Lv = 1;

	public int m_Gold;
	public int m_CurExp;
	public int m_MaxExp ;
	public int m_CurScore;
	public int m_MaxScore ;
	public int m_UseBallSkin;
	public int m_UseTableSkin;
	public int m_UseSceneID;
	public int m_BombNum;
	public int m_RadomNum;
	public int m_Shot;
	public int m_RedPackge;
	public int GetBallSkinID(){
		return m_UseBallSkin;
	}

	public Data_Skin GetBallSkinData(){
		int nSkinID			= GetBallSkinID();
		return GetSkin(nSkinID); 
	}

	public string GetBallSkinName(){
		Data_Skin data		= GetBallSkinData();
		if(data == null)
			return "";
		
		return data.PicName;
	}

	/// <summary>
	/// A ball skin is kept only in 1 to 6 or 201 to 206: 203 fails the first test but passes the
	/// second and stays, while 0 fails both and becomes 1. Tables must be 101 to 106 and scenes 301
	/// to 306.
	/// </summary>
	public void CheckInitData(){
		if(m_UseBallSkin <=0 || m_UseBallSkin >= 7)
			if(m_UseBallSkin <=200 || m_UseBallSkin >= 207)
				m_UseBallSkin = 1;
		
		if(m_UseTableSkin <=100 || m_UseTableSkin >= 107)
			m_UseTableSkin = 101;

		if(m_UseSceneID <=300 || m_UseSceneID >= 307)
			m_UseSceneID = 301;

		// The three default IDs are unlocked, if catalogued, so the fallback choices above stay
		// selectable.
		SetUnLock(1);
		SetUnLock(101);
		SetUnLock(301);
	}

	public void InitFromSaveData(Data_PlayerSaveData data){
		m_Gold				= data.m_Gold;
		m_Lv				= data.m_Lv;
		m_Lv				= m_Lv < 1 ? 1: m_Lv;
		m_CurExp			= data.m_CurExp;
		// Max experience is recomputed from the level rather than loaded: 100 + 2 × (Lv − 1) ×
		// 100, so level 1 needs 100 and level 3 needs 500.
		m_MaxExp			= (int)(Const_Data.nExpBaseValue + Const_Data.fExpValue * (m_Lv - 1) * Const_Data.nExpBaseValue);
		m_CurScore			= data.m_CurScore;
		m_MaxScore			= data.m_MaxScore;
		m_UseBallSkin		= data.m_UseBallSkin;
		m_UseTableSkin		= data.m_UseTableSkin;
		m_UseSceneID		= data.m_UseSceneID;

		if(m_UseBallSkin <=0 || m_UseBallSkin >= 7)
			if(m_UseBallSkin <=200 || m_UseBallSkin >= 207)
				m_UseBallSkin = 1;
		
		if(m_UseTableSkin <=100 || m_UseTableSkin >= 107)
			m_UseTableSkin = 101;

		if(m_UseSceneID <=300 || m_UseSceneID >= 307)
			m_UseSceneID = 301;

		m_BombNum			= data.m_BombNum;
		m_RadomNum			= data.m_RadomNum;
		m_Shot				= data.m_Shot;

		// Saved entries whose ID is not in the catalogue are ignored.
		for(int i = 0;i < data.m_Skin.Length;++i){
			if(m_AllSkinList.ContainsKey(data.m_Skin[i].ID)){
				m_AllSkinList[data.m_Skin[i].ID].bLock		= data.m_Skin[i].bLock;
				m_AllSkinList[data.m_Skin[i].ID].CurCnt		= data.m_Skin[i].Cnt;
			}
		}

		SetUnLock(1);
		SetUnLock(101);
		SetUnLock(301);
	}

	public void GetSaveData(ref Data_PlayerSaveData data){

		m_Lv					= m_Lv < 1 ? 1: m_Lv;
		data.m_Gold				= m_Gold;
		data.m_Lv				= m_Lv;
		data.m_CurExp			= m_CurExp;
		data.m_CurScore			= m_CurScore;
		data.m_MaxScore			= m_MaxScore;
		data.m_UseBallSkin		= m_UseBallSkin;
		data.m_UseTableSkin		= m_UseTableSkin;
		data.m_UseSceneID		= m_UseSceneID;
		data.m_BombNum			= m_BombNum;
		data.m_RadomNum			= m_RadomNum;
		data.m_Shot				= m_Shot;

		// The save array is reused when its length matches the catalogue and rebuilt otherwise;
		// entries follow dictionary enumeration order, not ID order.
		if(data.m_Skin == null || data.m_Skin.Length != m_AllSkinList.Count){
			data.m_Skin	= new Data_SkinSaveData[m_AllSkinList.Count];
			for(int i = 0;i < data.m_Skin.Length;++i)
				data.m_Skin[i] = new Data_SkinSaveData();
		}

		int nCnt = 0;
		foreach (KeyValuePair<int, Data_Skin> item in m_AllSkinList)
		{
			data.m_Skin[nCnt].ID	= item.Key;
			data.m_Skin[nCnt].bLock = item.Value.bLock;
			data.m_Skin[nCnt++].Cnt	= item.Value.CurCnt;
		}
	}

	/// <summary>
	/// Resets per-run values only; gold, level and experience carry over.
	/// </summary>
	public void InitNewGame(){
		m_CurScore			= 0;
		m_Shot				= Const_Data.InitShotNum;
		m_BombNum			= 1;
		m_RadomNum			= 1;

		m_MaxExp			= (int)(Const_Data.nExpBaseValue + Const_Data.fExpValue * (m_Lv - 1) * Const_Data.nExpBaseValue);
	}

	//全部皮肤 ID、 解锁状态、Max、Cur
    private Dictionary<int, Data_Skin> m_AllSkinList = new Dictionary<int, Data_Skin>();
	//所有皮肤列表
	private Dictionary<int,Data_Skin> m_SkinList	= new Dictionary<int, Data_Skin>();
	//所有背景列表
	private Dictionary<int,Data_Skin> m_BackList	= new Dictionary<int, Data_Skin>();
	//所有VIP专属列表
	private Dictionary<int,Data_Skin> m_VipSkinList	= new Dictionary<int, Data_Skin>();
	//所有场景
	private Dictionary<int,Data_Skin> m_SceneSkinList	= new Dictionary<int, Data_Skin>();

	/// <summary>
	/// Reused by GetUnlockToStr so that each call does not allocate a new builder.
	/// </summary>
	private System.Text.StringBuilder m_strBuild = new System.Text.StringBuilder();

	public Data_Player(){
		m_UseBallSkin = 1;
		m_UseTableSkin = 101;
		m_UseSceneID = 301;
	}

	/// <summary>
	/// Returns the first still-locked VIP skin in enumeration order, or -1 when every VIP skin is
	/// unlocked or none are loaded.
	/// </summary>
	public int GetVipSkinByTask(){
		foreach (KeyValuePair<int, Data_Skin> item in m_VipSkinList)
		{
			if(item.Value.bLock)
				return item.Key;
		}

		return -1;
	}

	/// <summary>
	/// Overwrites the count instead of adding to it, and can relock: with MaxCnt 5, a value of 5
	/// unlocks and a later 3 locks again.
	/// </summary>
	public void AddUnLockProgress(int id,int nNum){
		if(m_AllSkinList.ContainsKey(id)){
			m_AllSkinList[id].CurCnt    = nNum;
			m_AllSkinList[id].bLock     = m_AllSkinList[id].CurCnt < m_AllSkinList[id].MaxCnt;
		}
	}

	/// <summary>
	/// With bAutoLock false the count grows but the lock state is left as it is.
	/// </summary>
	public void AddOneToSkin(int id,bool bAutoLock = true){
		if(m_AllSkinList.ContainsKey(id)){
			m_AllSkinList[id].CurCnt++;
			if(bAutoLock)
				m_AllSkinList[id].bLock  = m_AllSkinList[id].CurCnt < m_AllSkinList[id].MaxCnt;
		}
	}

	public int GetSkinProgressNum(int id){
		if(m_AllSkinList.ContainsKey(id)){
			return m_AllSkinList[id].CurCnt;
		}
		return 0;
	}

	//对皮肤、背景、场景解锁
	public void SetUnLock(int id){
		if(m_AllSkinList.ContainsKey(id)){
			m_AllSkinList[id].bLock = false;
		}
	}

	/// <summary>
	/// Lists unlocked IDs, each followed by a comma, for example "1,101,301,"; the result is an
	/// empty string when none are unlocked.
	/// </summary>
	public string GetUnlockToStr(){
		m_strBuild.Length 			= 0;

		foreach (KeyValuePair<int, Data_Skin> item in m_AllSkinList)
		{
			if(!item.Value.bLock)
				m_strBuild.Append(item.Key +",");
		}

		return m_strBuild.ToString();
	}

	/// <summary>
	/// Expects one JSON object per line; blank lines are skipped.
	/// </summary>
	public void LoadSkinData(string str){
		string[] strList	= str.Split('\n');
		for(int i = 0;i < strList.Length;++i){
			if(strList[i].Equals(""))
				continue;

			Data_Skin skin 	= JsonUtility.FromJson<Data_Skin>(strList[i]);
			AddToSkinList(skin);
		}
	}

	/// <summary>
	/// SkinType 0 to 3 picks the category; other types are dropped entirely. The same object goes
	/// into both the category and the full catalogue, so lock or count changes made through either
	/// are seen by both, and a repeated ID replaces the earlier entry.
	/// </summary>
	private void AddToSkinList(Data_Skin skin){
		Dictionary<int,Data_Skin> targetList	= null;
		
		switch(skin.SkinType){
		case 0:
			targetList	= m_SkinList;
			break;
		case 1:
			targetList	= m_BackList;
			break;
		case 2:
			targetList	= m_VipSkinList;
			break;
		case 3:
			targetList	= m_SceneSkinList;
			break;
		default:
			return;
		}
			
		if(targetList.ContainsKey(skin.ID))
			targetList[skin.ID]	= skin;
		else
			targetList.Add(skin.ID,skin);

		if(m_AllSkinList.ContainsKey(skin.ID))
			m_AllSkinList[skin.ID] = skin;
		else
			m_AllSkinList.Add(skin.ID,skin);
	}

	public Data_Skin GetSkin(int id){
		if(m_AllSkinList.ContainsKey(id))
			return m_AllSkinList[id];

		return null;
	}

	public Dictionary<int,Data_Skin> GetSkinList(int nType){

		switch(nType){
		case 0:
			return m_SkinList;
		case 1:
			return m_BackList;
		case 2:
			return m_VipSkinList;
		case 3:
			return m_SceneSkinList;
		}

		return null;
	}

	//获取没解锁的皮肤里最便宜的
	public Data_Skin GetCheapetSkin(int SkinType){
		Data_Skin skin			= null;
		int CheapetValue		= 100000000;

		Dictionary<int,Data_Skin> list = null;
		switch(SkinType){
		case 0:
			list = m_SkinList;
			break;
		case 1:
			list = m_BackList;
			break;
		case 2:
			list = m_VipSkinList;
			break;
		case 3:
			list = m_SceneSkinList;
			break;
		default:
			return skin;
		}

		foreach (KeyValuePair<int, Data_Skin> item in list)
		{
			if(!item.Value.bLock)
				continue;

			// Only locked skins compete; a tie keeps the first one found, and costs of 100000000
			// or more are never chosen. Null is returned for an unknown type or when nothing is
			// locked.
			if(item.Value.UnLockCost >= CheapetValue)
				continue;

			CheapetValue	= item.Value.UnLockCost;
			skin			= item.Value;

		}

		return skin;
	}

	/// <summary>
	/// Returns 0 when no locked skin of that type exists.
	/// </summary>
	public int GetCheapestSkinID(int SkinType){
		Data_Skin skin		= GetCheapetSkin(SkinType);
		if(skin == null)
			return 0;
		
		return skin.ID;
	}

	public int GetCheapestSkinGold(int SkinType){
		Data_Skin skin		= GetCheapetSkin(SkinType);
		if(skin == null)
			return 0;
		
		return skin.UnLockCost;

	}

	/// <summary>
	/// The best score follows the current score upward as soon as it is exceeded, not at game end.
	/// </summary>
	public void AddScore(int nNum){
		m_CurScore					+= nNum;
		if(m_CurScore > m_MaxScore)
			m_MaxScore		= m_CurScore;

		UI_Main._Instance.RefreshUI(Type_MainUI.Type_Score);
		UI_Main._Instance.RefreshUI(Type_MainUI.Type_TopScore);
	}

	public void AddGold(int nNum){
		m_Gold						+= nNum;
		UI_Main._Instance.RefreshUI(Type_MainUI.Type_Gold);

	}
	/// <summary>
	/// Levels up at most once per call and carries the remainder: at 90/100, adding 30 leaves
	/// 20/300 at level 2. Returns whether a level was gained.
	/// </summary>
	public bool AddExp(int nNum){
		m_CurExp					+= nNum;

		if(m_CurExp >= m_MaxExp){
			m_CurExp				-= m_MaxExp;
			m_Lv++;
			m_Lv					= m_Lv < 1 ? 1: m_Lv;
			m_MaxExp				= (int)(Const_Data.nExpBaseValue + Const_Data.fExpValue * (m_Lv - 1) * Const_Data.nExpBaseValue);
			UI_LvUp._Instance.OpenUI();

			UI_Main._Instance.RefreshUI(Type_MainUI.Type_Exp);
			UI_Main._Instance.RefreshUI(Type_MainUI.Type_Lv);
			return true;
		}

		UI_Main._Instance.RefreshUI(Type_MainUI.Type_Exp);
		UI_Main._Instance.RefreshUI(Type_MainUI.Type_Lv);
		return false;
	}
}
