/*
 * Keeps a ball's number label at the ball's position every frame. Showing and clearing the number
 * are passed to a Format_Num found among its children, inactive ones included, on first use.
 */
using UnityEngine;

// The label of one ball (the "Num" prefab): follows the ball and shows its number.
public class LockTarget : MonoBehaviour
{
    private Transform m_Target;
    private Format_Num m_Num;

    private void Init()
    {
        if (m_Num != null)
            return;
        m_Num = GetComponentInChildren<Format_Num>(true);
    }

    public void SetTarget(Transform target)
    {
        m_Target = target;
    }

    public void ShowNum_Ball(int nPower, string strPath)
    {
        Init();
        m_Num.ShowNum_Ball(nPower, strPath);
    }

    public void ClearNum()
    {
        Init();
        m_Num.ClearBallNum();
    }

    public void SetAct(bool bAct)
    {
        gameObject.SetActive(bAct);
    }

    void Update()
    {
        if (m_Target != null)
            transform.position = m_Target.position;
    }
}
