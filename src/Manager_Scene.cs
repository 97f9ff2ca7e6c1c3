/*
 * Applies a scene skin. It puts the skin's texture on the object named Plane and shows that skin's
 * decoration objects, hiding those of the skin shown before. Decorations are loaded from Resources
 * on first use and cached by skin ID and object index, so switching back only reactivates them.
 * ChangePlaneTex can preview a skin (bTest true) or apply it (false). RestoreScene applies the
 * player's saved choice.
 */
using System.Collections.Generic;
using UnityEngine;
//管理游戏场景,台布，摆件
public class Manager_Scene : MonoBehaviour
{
    private static Manager_Scene _meInstance;
    public static Manager_Scene _Instance
    {
        get
        {
            return _meInstance;
        }
    }
	private void Awake() {
		_meInstance = this;
        // Needs an object named Plane in the scene when Awake runs, otherwise reading .transform
        // throws.
        m_SceneTrans = GameObject.Find("Plane").transform;
        fOrignalScaleX = m_SceneTrans.localScale.x;
        m_PlaneRender = m_SceneTrans.GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// The outer key is the skin ID, and the inner key is the object index from 1 to 10.
    /// </summary>
    private Dictionary<int, Dictionary<int, LockToPos>> m_SceneObjList = new Dictionary<int, Dictionary<int, LockToPos>>();
    private Renderer m_PlaneRender = null;
    private string m_strUseName = null;

    private int m_SceneID = 0;
    private int m_LastID = 0;
    private Transform m_SceneTrans = null;
    private float fOrignalScaleX = 0;

    public void ChangePlaneTex(int SceneID, bool bTest = true)
    {
        // Asking for the skin already shown does nothing.
        if (SceneID == m_LastID)
        {
            return;
        }
        Data_Skin Skin = Manager_Game._Instance.MePlayer.GetSkin(SceneID);
        if (Skin == null)
        {
            return;
        }

        Texture texture = Manager_Asset._Instance.GetTex(Skin.PicName);

        // A missing skin or texture leaves the current scene unchanged, because nothing is cleared
        // before these checks.
        if (texture == null)
        {
            return;
        }


        ClearSceneObjByIndex(m_LastID);
        m_PlaneRender.material.SetTexture("_MainTex", texture);
        // m_SceneID changes only when bTest is false, while m_LastID records what is shown in both
        // cases.
        if (!bTest)
        {
            m_SceneID = SceneID;
        }
        SetSceneObj(SceneID);
        m_LastID = SceneID;
    }
    public void RestoreScene()
    {
        ChangePlaneTex(Manager_Game._Instance.MePlayer.m_UseSceneID, false);
    }
    public void SetSceneObj(int ID)
    {
        // Tries object indices 1 to 10, and any index without a prefab is skipped.
        for (int i = 1; i < 11; i++)
        {
            AddSceneObjToScene(ID, i);
        }
    }
    public void ClearSceneObjByIndex(int SceneIndex)
    {
        if (m_SceneObjList.ContainsKey(SceneIndex))
        {
            foreach (KeyValuePair<int, LockToPos> pair in m_SceneObjList[SceneIndex])
            {
                pair.Value.SetAct(false);
            }
        }
    }
    public void RefreshScene(int id)
    {
        if (m_SceneObjList.ContainsKey(id))
        {
            foreach (KeyValuePair<int, LockToPos> pair in m_SceneObjList[id])
            {
                // Sets bTest on each cached object of that skin. Objects that were never loaded
                // are not affected.
                pair.Value.bTest = true;
            }
        }
    }
    public void AddSceneObjToScene(int SceneIndex, int ObjIndex)
    {
        if (m_SceneObjList.ContainsKey(SceneIndex))
        {
            if (m_SceneObjList[SceneIndex].ContainsKey(ObjIndex))
            {
                m_SceneObjList[SceneIndex][ObjIndex].SetAct(true);
                return;
            }
        }
        else
        {
            m_SceneObjList.Add(SceneIndex, new Dictionary<int, LockToPos>());
        }
        // Loads the prefab at SceneObj/<SceneIndex>/Scene<ObjIndex>, for example
        // SceneObj/3/Scene5. A missing prefab is not cached, so it is looked up again on the next
        // call.
        GameObject object_Source = Resources.Load("SceneObj/" + SceneIndex + "/Scene" + ObjIndex) as GameObject;
        if (object_Source == null)
        {
            return;
        }
        GameObject Nem_Object = GameObject.Instantiate(object_Source);
        // The prefab needs a LockToPos in its hierarchy. That component is tied to the plane's
        // transform and then cached.
        LockToPos LT = Nem_Object.GetComponentInChildren<LockToPos>();
        LT.PlaneTrans = m_SceneTrans;
        LT.SetAct(true);
        m_SceneObjList[SceneIndex].Add(ObjIndex, LT);
    }
}
