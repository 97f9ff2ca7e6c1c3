/*
 * Copies LockTrans's world position onto this object every frame; LockTrans must be assigned.
 */
using UnityEngine;

public class LockUI : MonoBehaviour {
	
	public Transform  LockTrans;

	void Update () {
		this.transform.position = LockTrans.position;
	}
}
