/*
 * Turns the first touch into aiming and shooting. Pressing records the start point, dragging
 * rotates the aim line by the horizontal distance from that point, and lifting fires a ball. A
 * gesture that begins over UI, detected by a raycast from the UI camera against the UI layer, is
 * ignored until it ends. The class also exposes lazily found cameras, the canvas and ground
 * raycast helpers.
 */
using UnityEngine;

public class Manager_Touch:MonoBehaviour
{
    private static Manager_Touch _meInstance;
    public bool bTest ;
    private Camera m_UICamera;
    private Camera m_WorldCamera;
    private int m_UILayer;
    private int m_GroundLayer;
    private RectTransform m_UICanvas;
    private Ray ray;
    private RaycastHit hit;
    private Vector3 m_vDownPos, m_vDragPos;
    /// <summary>
    /// Decided once per gesture at Began, then kept for the Moved and Ended phases that follow.
    /// </summary>
    private bool bInUI;
    public static Manager_Touch _Instance { get { return _meInstance; } }
    public RectTransform CanvasRect
    {
        get
        {
            // Looked up by hierarchy path on first use, then cached.
            if (m_UICanvas == null)
            {
                m_UICanvas = GameObject.Find("GUIRoot/Canvas_UI").GetComponent<RectTransform>();
            }
            return m_UICanvas;
        }
    }
    public Camera WolrdCamera
    {
        get
        {
            if (m_WorldCamera == null)
            {
                m_WorldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            }
            return m_WorldCamera;
        }
    }
    public Camera UICamera
    {
        get
        {
            if (m_UICamera == null)
            {
                m_UICamera = GameObject.Find("GUIRoot/Canvas_UI/Camera_UI").GetComponent<Camera>();
            }
            return m_UICamera;
        }
    }
    private void Awake()
    {
        _meInstance = this;
    }
    void Start()
    {
        // Layer indices are turned into bitmasks for Physics.Raycast.
        m_UILayer = 1 << Manager_Math._Instance.GetLayer(Layer_Object.Layer_UI);
        m_GroundLayer = 1 << Manager_Math._Instance.GetLayer(Layer_Object.Layer_Ground);
    }
    private bool IsInUI()
    {
        ray = UICamera.ScreenPointToRay(Input.mousePosition);
        return Physics.Raycast(ray, out hit, 1000, m_UILayer);
    }
    /// <summary>
    /// Returns the distance to a ground hit within 100 units, or 0 when nothing is hit.
    /// </summary>
    public float GetZ(Vector2 vScenePos)
    {
        ray = WolrdCamera.ScreenPointToRay(vScenePos);
        if (Physics.Raycast(ray, out hit, 100, m_GroundLayer))
        {
            Debug.Log("hit " + hit.point);
            return hit.distance;
        }
        return 0;
    }    
    public Vector3 GetHitPos(Vector2 vScenePos)
    {
        ray = WolrdCamera.ScreenPointToRay(vScenePos);
        if (Physics.Raycast(ray, out hit, 100, m_GroundLayer))
        {           
            return hit.point;
        }
        // When nothing is hit, Vector3.zero is returned.
        return Vector3.zero;
    }

    private Vector3 TestScreenPosToUIPos()
    {
        Vector3 Vec = WolrdCamera.WorldToScreenPoint(Manager_Game._Instance.Root_Dest.position);
        Debug.Log(Vec);
        return Vec;
    }

    private void OnTouch()
    {
        // Only the first touch is read. Stationary and Canceled phases do nothing.
        if (Input.touchCount == 0) { return; }
        Touch touch = Input.GetTouch(0);
        switch (touch.phase)
        {
            case TouchPhase.Began:
                bInUI = IsInUI();
                if (bInUI)
                {
                    return;
                }
                m_vDownPos = touch.position;
                break;
            case TouchPhase.Moved:
                if (bInUI)
                {
                    return;
                }
                m_vDragPos = touch.position;
                // The rotation follows the total horizontal offset, not the step since the last
                // frame: a press at x=300 dragged to x=420 passes 120.
                Ctr_Line._Instance.SetRotate(m_vDragPos.x - m_vDownPos.x);
                break;
            case TouchPhase.Ended:
                if (bInUI)
                {
                    return;
                }
                // Every release outside UI fires, even without a drag.
                Manager_Game._Instance.ShotBall();
                break;
        }
    }

    
    void Update()
    {        
        OnTouch();
    }
   
}
