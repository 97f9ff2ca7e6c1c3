/*
 * Plays sound effects from per-type pools of Sound_Delay objects. PlaySound takes a pooled
 * instance or instantiates the prefab Resources/Sound/<type name> under the main camera. Each
 * instance returns itself through CollctSound once its delay has passed, so a sound type only
 * grows as many instances as are playing at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Manater_Sound : MonoBehaviour
{
    private static Manater_Sound _meInstance;
    private Transform m_WorldCamera;
    public bool bSoundOn=true;
    /// <summary>
    /// Idle instances per sound type. A type's queue is created when its first instance comes back.
    /// </summary>
    private Dictionary<Type_Sound, Queue<Sound_Delay>> m_SoundList = new Dictionary<Type_Sound, Queue<Sound_Delay>>();
    public static Manater_Sound _Instance { get { return _meInstance; } }
    public Transform WolrdCamera
    {
        get
        {
            if (m_WorldCamera == null)
            {
                m_WorldCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
            }
            return m_WorldCamera;
        }
    }
    private void Awake()
    {
        _meInstance = this;
    }

    /// <summary>
    /// Returns null only when the prefab cannot be loaded.
    /// </summary>
    public Sound_Delay GetFreeSource(Type_Sound SoundType)
    {
        Sound_Delay _Sound = null;
        if (m_SoundList.ContainsKey(SoundType)&&m_SoundList[SoundType].Count>0)
        {
            _Sound = m_SoundList[SoundType].Dequeue();
        }
        if (_Sound == null)
        {
            GameObject objSound = Resources.Load("Sound/"+ SoundType.ToString()) as GameObject;
            if (objSound == null)
            {
                return null;
            }
            GameObject obj = GameObject.Instantiate(objSound);
            _Sound = obj.GetComponent<Sound_Delay>();
            // Parented to the camera at local zero so every sound plays from the camera's
            // position.
            obj.transform.SetParent(WolrdCamera);
            obj.transform.localPosition = Vector3.zero;
        }
        return _Sound;
    }
    /// <summary>
    /// The queue is chosen by the type the caller passes, so an instance's MeType must match the
    /// prefab it came from, or it will be reused for the wrong sound.
    /// </summary>
    public void CollctSound(Type_Sound SoundType,Sound_Delay _sound)
    {
        if (!m_SoundList.ContainsKey(SoundType))
        {
            m_SoundList.Add(SoundType, new Queue<Sound_Delay>());
        }
        m_SoundList[SoundType].Enqueue(_sound);
    }

    public void PlaySound(Type_Sound _sound)
    {
        if (!bSoundOn) { return; }
        Sound_Delay _Sound = GetFreeSource(_sound);
        if (_Sound == null) { return; }
        _Sound.PlaySound();
    }
    

}
