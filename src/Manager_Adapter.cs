/*
 * Fits a ground-level view plane and the scene root to the area the camera currently sees. Start
 * builds GroundPlane from vNormal and vPt. Setting bcheck makes the next Update call
 * CheckViewSize, which casts rays through the viewport's corners and centre onto that plane and
 * sizes ViewPlane from the hits. It then passes the width to ResetSceneSize, which rescales
 * ScenenRoot and asks the scene to refresh.
 */
using UnityEngine;

public class Manager_Adapter : MonoBehaviour 
{
    private static Manager_Adapter _meInstance;
    public Transform LockPlane;
    private Camera m_WorldCamera;
    private int m_nGroudLayer;
    private float fRatio;
    private Vector3 vCenter;
    public Vector3 vNormal = Vector3.up;
    public Plane GroundPlane;
    public Transform ViewPlane;
    public Transform SceneTrans;
    public Vector3 vPt;
    public float fOrignalW_Plane;
    public float fOrignalW_Table;
    public Transform ScenenRoot;

    Vector3[] corners = new Vector3[4];
    Ray ray1;
    Ray ray2;
    Ray ray3;
    Ray ray4;
    Ray ray5;
    RaycastHit hit;
    public bool bcheck = false;
    public static Manager_Adapter _Instance
    {
        get{return _meInstance;}
    }
    public Camera WolrdCamera
    {
        get
        {
            // Looked up once by the MainCamera tag and cached for later calls.
            if(m_WorldCamera == null)
                m_WorldCamera =GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            return m_WorldCamera;
        }
    }
    void Awake()
    {
        _meInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        m_nGroudLayer = Manager_Math._Instance.GetLayer(Layer_Object.Layer_Ground);
        fRatio = 0.5625f;
        // The plane is fixed here, so changing vNormal or vPt after Start does not move it.
        GroundPlane = new Plane(vNormal ,vPt);
    }

    public void CheckViewSize()
    {
        // Viewport (0,0) is bottom-left and (1,1) is top-right, so corners holds bottom-left,
        // bottom-right, top-left and top-right in that order.
        ray1  = WolrdCamera.ViewportPointToRay(new Vector3(0f , 0f, 1f));
        ray2 = WolrdCamera.ViewportPointToRay(new Vector3(1f, 0f, 1f));
        ray3 = WolrdCamera.ViewportPointToRay(new Vector3(0f, 1f, 1f));
        ray4 = WolrdCamera.ViewportPointToRay(new Vector3(1f, 1f, 1f));
        ray5 = WolrdCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1f));

        // The success flag is ignored, so a ray that misses the plane leaves its entry at
        // Vector3.zero.
        GetRayPlaneIntersection(ref GroundPlane , ray1 , out corners[0]);
        GetRayPlaneIntersection(ref GroundPlane, ray2, out corners[1]);
        GetRayPlaneIntersection(ref GroundPlane, ray3, out corners[2]);
        GetRayPlaneIntersection(ref GroundPlane, ray4, out corners[3]);
        GetRayPlaneIntersection(ref GroundPlane, ray5, out vCenter);
      
        float widthDiss = Mathf.Abs(corners[0].x - corners[1].x);
        float widthDiss2 = Mathf.Abs(corners[2].x - corners[3].x);
        float fz = Mathf.Abs(corners[0].z - corners[2].z);
        // Under perspective the far edge covers more ground, so the wider of the bottom and top
        // spans is kept.
        widthDiss = widthDiss > widthDiss2 ? widthDiss : widthDiss2;
        Vector3 vScale = Vector3.zero;
        // Unity's built-in plane mesh is 10 units across, so a 24-unit width gives a scale of 2.4.
        vScale.x = widthDiss * 0.1f;
        vScale.y = 1;
        vScale.z = fz * 0.1f;
        ViewPlane.localScale = vScale;
        vScale = ViewPlane.position;
        // Only z moves, to halfway between the bottom-left and top-right hits.
        vScale.z = corners[0].z + (corners[3].z - corners[0].z) * 0.5f;
        ViewPlane.position = vScale;
        for (int i = 0; i < 4; i++)
        {
            Debug.Log(corners[i]);
        }
        Debug.Log(vCenter);

        ResetSceneSize(widthDiss * 0.1f);
    }

    void ResetSceneSize(float fW)
    {
       // For example, fW 1.2 with fOrignalW_Plane 1 gives scale 1.2 and z = (1 - 1.2) * 0.5 =
       // -0.1.
       float fScale = fW / fOrignalW_Plane;
        ScenenRoot.localScale = Vector3.one * fScale;
        fScale = (1 - fScale) * 0.5f;
       ScenenRoot.position = new Vector3(0, 0, fScale);
       
        UI_Main._Instance.m_bSyncPos = true;
        Manager_Scene._Instance.RefreshScene(Manager_Game._Instance.MePlayer.m_UseSceneID);
    }
    public static bool GetRayPlaneIntersection(ref Plane plane, Ray ray, out Vector3 intersection)
    {
        float dis;

        // Raycast reports no hit for rays parallel to the plane or pointing away from it.
        if (!plane.Raycast(ray, out dis))
        {
            intersection = Vector3.zero; return false;
        }

        if (dis >= 0)
        {
            intersection = ray.origin + ray.direction.normalized * dis;
            return true;
        }

        intersection = Vector3.zero;
        return false;
    }
	// Update is called once per frame
	void Update () 
	{
        // The flag is cleared first, so each set triggers exactly one check.
        if (bcheck)
        {
            bcheck = false;
            CheckViewSize();
        }
        // Scene-view drawing of the last rays cast; before any check these are default rays.
        Debug.DrawRay(ray1.origin, ray1.direction * 1000 , Color.red);
        Debug.DrawRay(ray2.origin, ray2.direction * 1000, Color.red);
        Debug.DrawRay(ray3.origin, ray3.direction * 1000, Color.red);
        Debug.DrawRay(ray4.origin, ray4.direction * 1000, Color.red);
       Debug.DrawRay(ray5.origin, ray5.direction * 1000, Color.red);
	}
}
