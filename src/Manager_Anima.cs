/*
 * Maps Anima_Name values to Animator state hashes so callers can refer to states by enum rather
 * than by path string. Start fills the table once from full "Base Layer.<state>" paths, and other
 * code reads it through GetAnimaHash on the static _Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Manager_Anima : MonoBehaviour 
{
    private Dictionary<Anima_Name, int> m_AnimaList = new Dictionary<Anima_Name, int>();
    private static Manager_Anima _meInstance;
    public static Manager_Anima _Instance
    {
        get {return _meInstance;}
    }
   
    void Awake()
    {
        _meInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Dictionary.Add throws on a repeated key, so each enum value can be registered only once.
        m_AnimaList.Add(Anima_Name.Group_ToLeft, Animator.StringToHash("Base Layer.Group_Left"));
        m_AnimaList.Add(Anima_Name.Group_ToRight, Animator.StringToHash("Base Layer.Group_Right"));
        m_AnimaList.Add(Anima_Name.Group_RTC, Animator.StringToHash("Base Layer.Group_RTC"));
        m_AnimaList.Add(Anima_Name.Group_LTC, Animator.StringToHash("Base Layer.Group_LTC"));
        m_AnimaList.Add(Anima_Name.Group_C, Animator.StringToHash("Base Layer.Group_C"));

        m_AnimaList.Add(Anima_Name.Skin_Open, Animator.StringToHash("Base Layer.Open"));
        m_AnimaList.Add(Anima_Name.Skin_Close, Animator.StringToHash("Base Layer.Close"));
         m_AnimaList.Add(Anima_Name.DHit_Show, Animator.StringToHash("Base Layer.DHitShow"));
         m_AnimaList.Add(Anima_Name.DHit_Hide, Animator.StringToHash("Base Layer.DHit_Hide"));
    }
    public int GetAnimaHash(Anima_Name anima)
    {
        if (this.m_AnimaList.ContainsKey(anima))
        {
            return m_AnimaList[anima];
        }
        // Unregistered names, and any lookup made before Start has run, return 0.
        return 0;
    }
}
