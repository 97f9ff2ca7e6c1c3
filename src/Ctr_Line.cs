/*
 * Drives the aiming line. SetBeginX records where a drag starts, and SetRotate turns horizontal
 * drag distance into yaw, applied to this transform and LinkTrans. After turning, a raycast
 * forward against the wall layer sets the child "Line" to the hit distance. SetAct shows or hides
 * the line and the shot UI. When showing, it nudges the yaw by a random amount and recasts. GetDir
 * gives the current forward direction for the shot.
 */
using UnityEngine;

public class Ctr_Line : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so the most recently woken instance is the one returned.
    /// </summary>
    private static Ctr_Line _meInstance;
    public static Ctr_Line _Instance
    {
        get
        {
            return _meInstance;
        }
    }

    Vector3 m_vAngle = Vector3.zero;
    /// <summary>
    /// x is the fixed line width. y receives the hit distance, and m_vLinePos.z half of it, which
    /// centres the line halfway to the hit point.
    /// </summary>
    Vector3 m_vLineScale = new Vector3(0.1f, 1, 1);
    Vector3 m_vLinePos = new Vector3(0, 0, 0);
    Transform m_LineTrans;
    int nWallLayer;
    public Transform LinkTrans;
    Ray ray;
    RaycastHit hit;
    float fHalfW;
    public float IntervalValue = 0.1f;
    public float fLimitAngle = 50;

    public Vector3 vAxis;
    public Vector3 vForward;

    private void Awake()
    {
        _meInstance = this;
        m_LineTrans = transform.Find("Line");
        nWallLayer = 1 << Manager_Math._Instance.GetLayer(Layer_Object.Layer_Wall);
        // Drag distance in pixels that gives a yaw of fLimitAngle. It defaults to half the screen
        // width; SetHalfW sets another fraction.
        fHalfW = Screen.width * 0.5f;
    }

    public void SetHalfW(float fValue)
    {
        fHalfW = Screen.width * fValue;
    }

    // Use this for initialization
    void Start ()
    {
    }


    float fBeginX = 0;
    public void SetBeginX(float fValue)
    {
        fBeginX = fValue;
    }

    /// <summary>
    /// Example: screen width 1080 gives fHalfW 540. With fBeginX 300 and fX 570, fSub is 270, so
    /// 270/540 × 50 = 25°. fX 1000 gives about 64.8°, capped to 50. The cap is a fixed 50
    /// regardless of fLimitAngle, and a negative fSub mirrors the angle.
    /// </summary>
    public void SetRotate(float fX)
    {
        float fSub = fX - fBeginX;
        float tempAngle = Mathf.Abs(fSub) / fHalfW * fLimitAngle;
        tempAngle = tempAngle > 50 ? 50 : tempAngle;
        tempAngle *= fSub > 0 ? 1 : -1 ;
        m_vAngle.y = tempAngle;
        transform.localEulerAngles = m_vAngle;

        if(LinkTrans != null)
        {
            LinkTrans.localEulerAngles = m_vAngle;
        }

        ray = new Ray(transform.position, transform.forward);
        // If no wall is hit within 30000, the line keeps its previous length.
        if (Physics.Raycast(ray, out hit, 30000, nWallLayer))
        {
            m_vLineScale.y = hit.distance;
            m_vLinePos.z = m_vLineScale.y * 0.5f;
            m_LineTrans.localScale = m_vLineScale;
            m_LineTrans.localPosition = m_vLinePos;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        Debug.DrawRay(ray.origin, ray.direction * 30000, Color.red);
    }

    public Vector3 GetDir()
    {
        return transform.forward;
    }

    public void SetAct(bool bAct)
    {
        UI_Main._Instance.ActShot(bAct);
        m_LineTrans.gameObject.SetActive(bAct);
        if (bAct)
        {
            // Const_Data.GetRandom is given bounds 5° either side of the current yaw. The result
            // is then clamped to ±50 to stay in the same range as SetRotate.
            float fRanAngle = Const_Data.GetRandom(m_vAngle.y - 5f, m_vAngle.y + 5f);
            fRanAngle = fRanAngle > 50 ? 50 : fRanAngle;
            fRanAngle = fRanAngle < -50 ? -50 : fRanAngle; 
            m_vAngle.y = fRanAngle;
            transform.localEulerAngles = m_vAngle;

            if (LinkTrans != null)
            {
                LinkTrans.localEulerAngles = m_vAngle;
            }

            ray = new Ray(transform.position, transform.forward);
            if (Physics.Raycast(ray, out hit, 30000, nWallLayer))
            {
                // A hit tagged "Wall_1" keeps the new rotation but leaves the line at its previous
                // length and position.
                if (hit.transform.tag.Equals("Wall_1"))
                {
                    return;
                }
                m_vLineScale.y = hit.distance;
                m_vLinePos.z = m_vLineScale.y * 0.5f;
                m_LineTrans.localScale = m_vLineScale;
                m_LineTrans.localPosition = m_vLinePos;
            }
        }
    }
}
