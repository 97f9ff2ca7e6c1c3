/*
 * Plain data for one skin and for its saved lock state and count; a new skin starts locked.
 */
using UnityEngine;
public class Data_Skin {
    public int SkinType;
    public int ID;
    public string PicName;
    public int UnLockCost;
    public int UnLockType;
    public int MaxCnt;
    public int CurCnt;
    public string SkinName;
    public bool bLock = true;

}

[System.Serializable]
public class Data_SkinSaveData{
	public int ID;
	public bool bLock;
	public int Cnt;
}
