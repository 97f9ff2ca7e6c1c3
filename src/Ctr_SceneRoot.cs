/*
 * Drags the scene root along z by following touch hit points, exposes the last awakened instance
 * as a singleton, and remembers the starting position for resets.
 */
using UnityEngine;

public class Ctr_SceneRoot : MonoBehaviour {

	private static Ctr_SceneRoot _meInstance;

	public static Ctr_SceneRoot _Instance{ 
		get{ return _meInstance;}
	}

	void Awake(){
		_meInstance = this;

		m_vOrginalPos   = transform.position;
	}

	private Vector3 m_vOrginalPos;
	private Vector3 m_vBeginPos;
	private Vector3 m_vMePos;

	private bool	bMove = false;

	public void ResetPos(){
		transform.position  = m_vOrginalPos;
		bMove               = false;
	}

	/// <summary>
	/// Must precede SetPos; until it runs, SetPos does nothing.
	/// </summary>
	public void SetBeginPos(Vector3 vPos){
		bMove               = true;
		m_vBeginPos         = Manager_Touch._Instance.GetHitPos(vPos);
	}

	public void SetPos(Vector3 vPos,bool bCheckOrgnal = false){
		if(!bMove)
			return;

		m_vMePos            = transform.position;
		Vector3 vCurPos     = Manager_Touch._Instance.GetHitPos(vPos);

		// Only the z change since the previous call moves the root: hits at z 2.0 and then 2.5
		// shift it by 0.5.
		float fOffset       = vCurPos.z - m_vBeginPos.z;

		m_vMePos.z          += fOffset;
		m_vBeginPos         = vCurPos;

		// Snaps back and stops dragging once the root is within 0.1 of the original z.
		if(bCheckOrgnal && Mathf.Abs(m_vMePos.z - m_vOrginalPos.z) < 0.1f){
			bMove           = false;
			transform.position = m_vOrginalPos;
			return;
		}

		transform.position = m_vMePos;
	}
}
