/*
 * Pins position and rotation every frame: UI mode sets the local position to vMePos, otherwise
 * bLockPos keeps the object at its parent's position plus vMePos, and rotation is always forced to
 * vAngle in local or world space.
 */
using UnityEngine;

public class LockMe : MonoBehaviour {

	public bool bLockPos;
	public bool bLocalAngle;
	public Vector3 vAngle = Vector3.zero;

	public Vector3 vMePos	= Vector3.zero;
	//UGUI上的空间
	public bool bLockUIpos;
	void Update () {
		if(!bLockUIpos){
			if(bLockPos){
				Vector3 vPos	= transform.parent.position;
				vPos			+= vMePos;
				transform.position = vPos ;
			}

		}
		else{
			transform.localPosition	= vMePos;
		}

		if(bLocalAngle){
			transform.localEulerAngles	= vAngle;
		}
		else{
			transform.eulerAngles		= vAngle;
		}
	}
}
