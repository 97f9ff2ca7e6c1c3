/*
 * Plays named, uniform scale animations in FixedUpdate. AddAnima stores a list of steps and a
 * start scale under a name, and AddCall stores an end callback under the same name. ActAnima snaps
 * the object to the start scale and starts stepping. Each step grows or shrinks the scale at
 * fScaleSpeed per second until it reaches fScale, then moves to the next step. After the last step
 * playback stops, and the reached scale becomes m_fStartScale.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step: the target scale, the rate in scale units per second, and whether the scale rises
/// (bAdd) or falls toward the target.
/// </summary>
[System.Serializable]
public class ScaleData_Anima
{
    public float fScale = 0;
    public float fScaleSpeed = 0;
    public bool bAdd = false;
}

public class Scale_Input
{
    public List<ScaleData_Anima> DataList = new List<ScaleData_Anima>();
    public float fStart = 0;
}

public class Anima_Scale : MonoBehaviour {
    private Dictionary<string, System.Action> m_ActList = new Dictionary<string, System.Action>();
    private Dictionary<string, Scale_Input> m_AnimaList = new Dictionary<string, Scale_Input>();

    public float m_fStartScale = 0;
    public List<ScaleData_Anima> m_fScaleData;
    public bool bStart = false;
    public int nLoop = 0;
    int nMaxLoop = 0;

    System.Action EndCall;
    /// <summary>
    /// Replaces any callback already stored under the same name. ActAnima reads it only when it
    /// starts, so a change made during playback affects the next run, not the current one.
    /// </summary>
    public void AddCall(string str, System.Action call)
    {
        if(m_ActList.ContainsKey(str))
        {
            m_ActList[str] = call;
            return;
        }

        m_ActList.Add(str, call);
    }

    /// <summary>
    /// A negative fStart means "use the current localScale.x when added", not when played. The list
    /// is kept by reference, so later edits to it show up in the animation. Setting bStart to false
    /// also halts any animation already playing.
    /// </summary>
    public void AddAnima(string strName, List<ScaleData_Anima> scaleList, float fStart = -1)
    {
        if(m_AnimaList.ContainsKey(strName))
        {
            m_AnimaList[strName].DataList = null;
            m_AnimaList[strName].fStart = fStart < 0 ? transform.localScale.x : fStart;
            m_AnimaList[strName].DataList = scaleList;
        }
        else
        {
            Scale_Input inputValue = new Scale_Input();
            inputValue.fStart = fStart < 0 ? transform.localScale.x : fStart;
            inputValue.DataList = scaleList;
            m_AnimaList.Add(strName, inputValue);
        }

        bStart = false;
    }

    /// <summary>
    /// Returns false for an unknown name. The step list must hold at least one entry, because index
    /// 0 is read right away.
    /// </summary>
    public bool ActAnima(string strName)
    {
        if(!m_AnimaList.ContainsKey(strName))
        {
            return false;
        }

        Scale_Input inputValue = m_AnimaList[strName];

        bStart = true;
        nLoop = 0;
        m_fStartScale = inputValue.fStart;
        m_fCurScale = m_fStartScale;

        nMaxLoop = inputValue.DataList.Count;
        transform.localScale = Vector3.one * m_fStartScale;

        m_fScaleData = inputValue.DataList;
        m_CurData = m_fScaleData[nLoop];

        // Cleared first so that a callback from a previously played name cannot fire at the end of
        // this one.
        EndCall = null;
        if (m_ActList.ContainsKey(strName))
        {
            EndCall = m_ActList[strName];
        }

        return true;
    }

    float m_fCurScale = 0;
    ScaleData_Anima m_CurData;
    /// <summary>
    /// Worked example: start 0, one step {fScale 1, speed 2, bAdd true}, fixedDeltaTime 0.02. That
    /// gives +0.04 per tick, so 1 is reached after 25 ticks; any overshoot is clamped to the
    /// target.
    /// </summary>
    void FixedUpdate ()
    {
        if(!bStart || m_CurData == null)
        {
            return;
        }

        if (nLoop < nMaxLoop)
        {
            if (m_CurData.bAdd)
            {
                m_fCurScale += m_CurData.fScaleSpeed * Time.fixedDeltaTime;
                if (m_fCurScale >= m_CurData.fScale)
                {
                    m_fCurScale = m_CurData.fScale;
                    ++nLoop;

                    // The last step writes the final scale here, because the early return skips
                    // the shared write at the end of the method.
                    if (nLoop >= nMaxLoop)
                    {
                        transform.localScale = Vector3.one * m_fCurScale;
                        bStart = false;
                        nLoop = 0;
                        m_fStartScale = m_fCurScale;
                        m_CurData = null;
                        if (EndCall != null)
                        {
                            EndCall();
                            EndCall = null;
                        }
                        return;
                    }
                    m_CurData = m_fScaleData[nLoop];
                }
            }
            else
            {
                m_fCurScale -= m_CurData.fScaleSpeed * Time.fixedDeltaTime;
                if (m_fCurScale <= m_CurData.fScale)
                {
                    m_fCurScale = m_CurData.fScale;
                    ++nLoop;

                    if (nLoop >= nMaxLoop)
                    {
                        transform.localScale = Vector3.one * m_fCurScale;
                        bStart = false;
                        nLoop = 0;
                        m_fStartScale = m_fCurScale;
                        m_CurData = null;

                        // The callback is invoked at most once per ActAnima, since it is nulled
                        // straight after the call.
                        if (EndCall != null)
                        {
                            EndCall();
                            EndCall = null;
                        }
                        

                        return;
                    }
                    m_CurData = m_fScaleData[nLoop];
                }
            }
        }

        transform.localScale = Vector3.one * m_fCurScale;
    }
}
