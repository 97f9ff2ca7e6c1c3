/*
 * Returns this object to Manager_BackUP once fTime seconds pass after StartTime is set true, if
 * bAutoCollect is on; bStart is cleared so this happens once per start.
 */
using UnityEngine;

public class Delay_Time : MonoBehaviour {

	public float fTime;
	private float fStartTime;

	public bool StartTime{
		set{
			bStart			= value;
			fStartTime		= Time.time;
		}
	}
	public Type_Obj MeType		= Type_Obj.Max;
	//自动回收
	public bool	bAutoCollect;
	private bool	bStart;

	void Update () {
		if(!bAutoCollect)
			return;

		if(!bStart)
			return;

		if(Time.time - fStartTime > fTime){
			bStart			= false;
			Manager_BackUP._Instance.CollectEffect(MeType,this);
		}
	}
}
