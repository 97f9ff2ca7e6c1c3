/*
 * One selectable skin cell inside a Pre_SkinGroup. It shows the skin picture or a lock icon,
 * toggles its "Sel" highlight, and forwards clicks on its icon to the group, which then moves the
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Pre_Skin : MonoBehaviour
{
    Image m_BallPic;
    GameObject m_SelObj;
    bool m_bLock = false;
    bool m_bSel = false;
    int m_nID;
    Pre_SkinGroup m_Parent;
    void Init()
    {
        // The guard keeps the click listener from being added twice when InitData runs again on a
        // reused cell.
        if (m_BallPic != null)
        {
            return;
        }
        m_BallPic = transform.Find("Icon").GetComponent<Image>();
        m_SelObj = transform.Find("Sel").gameObject;
        transform.Find("Icon").GetComponent<Button>().onClick.AddListener(OnClick_Ball);
    }
    public void InitData(Pre_SkinGroup scr, int id, string strName, bool bLock, bool bSel)
    {
        Init();
        m_Parent = scr;
        m_nID = id;
        m_bLock = bLock;
        m_bSel = bSel;
        // Locked cells always show ui_lock and are forced unselected.
        if (bLock)
        {
            m_BallPic.sprite = Manager_Asset._Instance.GetImage("ui_lock");
            m_SelObj.SetActive(false);
            m_bSel = false;
            return;
        }
        if (Manager_Asset._Instance.IsHaveImage(strName))
        {
            m_BallPic.sprite = Manager_Asset._Instance.GetImage(strName);
            m_SelObj.SetActive(m_bSel);
            return;
        }
        // An unlocked skin whose picture is missing still shows ui_lock, but keeps its selection
        // state and stays clickable.
        m_BallPic.sprite = Manager_Asset._Instance.GetImage("ui_lock");
        m_SelObj.SetActive(m_bSel);
    }

    public void SetSel(bool bact)
    {
        m_bSel = bact;
        m_SelObj.SetActive(bact);
    }
    void OnClick_Ball()
    {
        // Locked cells ignore clicks, so the group only hears about unlocked ones.
        if (m_bLock)
        {
            return;
        }
        m_Parent.SelBall(m_nID, this);
    }

    public void SetAct(bool bAct)
    {
        gameObject.SetActive(bAct);
    }

    public void SetParent(Transform _parent)
    {
        transform.SetParent(_parent);
    }
}
