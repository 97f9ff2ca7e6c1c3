/*
 * Attaches this object to PlaneTrans, scales its size and travel by the plane's x scale relative
 * to 9, and loops an iTween move from the resulting position. SetAct or a set bTest flag triggers
 * RefreshPos, which must run before StartAnima because it records the origin.
 */
using UnityEngine;

public class LockToPos : MonoBehaviour {

	public Vector3	vLockPos;
	public Transform PlaneTrans;
	public Vector3  vMeScale;
	public float    MoveValue = 100;
	public float	fTime	= 20;
	public bool bHorizontal;

	public bool bToPos;
	public bool bToreture;
	public float DestX;
	public float DestY;
	public iTween.EaseType EaseType = iTween.EaseType.easeOutBounce;
	private float fScaleValue = 1;
	private float m_fScaleX = 9;

	private bool bAct;
	private Vector3	vOrignalPos;
	public bool bLocal;
	public bool bTest;

	public void SetAct(bool bAct){
		this.gameObject.SetActive(bAct);
		if(bAct){
			RefreshPos();
		}
		else{
			iTween.Stop(this.gameObject);
		}
	}
	
	private void StartAnima(){
		iTween.Stop(this.gameObject);
		transform.position = vOrignalPos;

		// A horizontal object ping-pongs along x; otherwise bToPos loops toward x + DestX and z +
		// DestY, and without it the object ping-pongs along z.
		if(bHorizontal){
			Vector3 vPos3 = vOrignalPos;
			vPos3.x += this.MoveValue*fScaleValue;

			iTween.MoveTo(this.gameObject,iTween.Hash("position",vPos3,"time", fTime  ,"looptype",iTween.LoopType.pingPong,"easeType",this.EaseType.ToString()));
			
		}
		else{
			if(bToPos){
				Vector3 vPos2 = vOrignalPos;
				vPos2.x += this.DestX*fScaleValue;
				vPos2.z += this.DestY*fScaleValue;
				
				iTween.MoveTo(this.gameObject,iTween.Hash("position",vPos2,"time", fTime  ,"looptype",iTween.LoopType.loop,"easeType",this.EaseType.ToString()));
				
			}
			else{
				//前后
				Vector3 vPos = vOrignalPos;
				vPos.z += this.MoveValue*fScaleValue;

				iTween.MoveTo(this.gameObject,iTween.Hash("position",vPos,"time", fTime ,"looptype",iTween.LoopType.pingPong,"easeType",this.EaseType.ToString()));
			}
		}
	}

	public void RefreshPos(){
		if(PlaneTrans == null)
			return;

		// A plane x scale of 18 gives a factor of 2, which doubles vMeScale and every move
		// distance.
		fScaleValue			=  PlaneTrans.localScale.x;
		fScaleValue			/= m_fScaleX;

		// Scale is set while the object is unparented, and reparenting keeps world scale, so the
		// size does not depend on the plane's own scale.
		this.transform.SetParent(null);
		this.transform.localScale = this.vMeScale*fScaleValue;
		this.transform.SetParent(PlaneTrans);
		this.transform.localPosition = this.vLockPos;
		vOrignalPos		= this.transform.position;
		this.StartAnima();
	}

	void Update(){
		if(bTest){
			bTest		= false;
			RefreshPos();
		}
	}
}
