/*
 * Keeps a label facing the main camera and sitting on the camera-facing side of its sibling
 * "Ball". Each frame it turns toward the camera and keeps only the pitch, with its sign flipped.
 * It then casts a ray from the camera at the ball, against the Ball layer only. If the ray hits,
 * the label moves to the hit point and is then set to a local height of 0.5.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
    private Camera m_MainCamera;
    private Transform m_BallTrans;
    private Ray ray;
    private RaycastHit hit;
    private int nLayer;
    private Vector3 m_vTemp;

    // Use this for initialization
    void Start () {
        m_MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        m_BallTrans = transform.parent.Find("Ball");
        nLayer = LayerMask.NameToLayer("Ball");
    }

    // Update is called once per frame
    void Update () {
        transform.LookAt(m_MainCamera.transform);

        m_vTemp = transform.localEulerAngles;
        m_vTemp.y = 0;
        m_vTemp.x = -m_vTemp.x;
        transform.localEulerAngles = m_vTemp;

        ray = new Ray(m_MainCamera.transform.position, m_BallTrans.position - m_MainCamera.transform.position);
        if (Physics.Raycast(ray, out hit, 1000, (1 << nLayer)))
        {
            transform.position = hit.point;
            m_vTemp = transform.localPosition;
            m_vTemp.y = 0.5f;
            transform.localPosition = m_vTemp;
        }
    }
}
