/*
 * Inspector test hook: ticking bStart plays one iTween ScaleFrom from vVec back to the current
 * scale, using the chosen ease and duration, then clears the flag so it fires once per tick.
 */
using UnityEngine;

public class testitween : MonoBehaviour
{
    public iTween.EaseType easytype = iTween.EaseType.easeOutElastic;
    public float fTime = 1.0f;
    public bool bStart;
    public Vector3 vVec;
    void Start()
    {

    }
    void Update()
    {
        if (bStart)
        {
            bStart = false;
            iTween.ScaleFrom(gameObject, iTween.Hash("x", vVec.x, "y", vVec.y, "z", vVec.z, "easeType", easytype.ToString(), "time", fTime));
        }

    }
}
