/*
 * Builds and manages one page of skin cells for a skin type. InitData reads the player's skins of
 * that type and creates a Pre_Skin under the child "List" for each key not seen before. It then
 * refreshes every cell and records the one currently in use. A click on a cell comes back through
 * SelBall, which moves the highlight and asks Manager_Game to change the skin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Pre_SkinGroup : MonoBehaviour
{

    /// <summary>
    /// Maps a skin key to its cell. Entries are created once and reused by later InitData calls;
    /// nothing here removes them.
    /// </summary>
    Dictionary<int, Pre_Skin> _ChildList = new Dictionary<int, Pre_Skin>();
    int nSkinType;
    Transform m_ChildParent;
    RectTransform m_ChildRect;
    Animator m_Anima;
    Pre_Skin m_SelSkin;
    void Init()
    {
        if (m_ChildParent != null)
        {
            return;
        }
        m_ChildParent = transform.Find("List");
        m_ChildRect = m_ChildParent.GetComponent<RectTransform>();
        m_Anima = transform.GetComponent<Animator>();
    }
    public void InitData(int GroupID)
    {
        Init();
        nSkinType = GroupID;
        foreach (var v in Manager_Game._Instance.MePlayer.GetSkinList(nSkinType))
        {
            if (!_ChildList.ContainsKey(v.Key))
            {
                GameObject obj = GameObject.Instantiate(UI_Skin._Instance.Pre_Skin);
                obj.transform.SetParent(m_ChildParent);
                obj.transform.localScale = Vector3.one;
                obj.transform.localEulerAngles = Vector3.zero;
                _ChildList.Add(v.Key, obj.GetComponent<Pre_Skin>());
            }

            bool bSel = false;
            // Types 0 and 2 both compare against m_UseBallSkin, 1 against m_UseTableSkin and 3
            // against m_UseSceneID. Any other type marks nothing selected.
            switch (nSkinType)
            {
                case 0:
                    bSel = v.Key == Manager_Game._Instance.MePlayer.m_UseBallSkin;
                    break;
                case 1:
                    bSel = v.Key == Manager_Game._Instance.MePlayer.m_UseTableSkin;
                    break;
                case 2:
                    bSel = v.Key == Manager_Game._Instance.MePlayer.m_UseBallSkin;
                    break;
                case 3:
                    bSel = v.Key == Manager_Game._Instance.MePlayer.m_UseSceneID;
                    break;
            }
            _ChildList[v.Key].InitData(this, v.Key, v.Value.PicName, v.Value.bLock, bSel);
            // m_SelSkin is only replaced when an entry matches, so with no match it keeps its
            // earlier value.
            if (bSel)
            {
                m_SelSkin = _ChildList[v.Key];
            }
        }
    }

    public void SetAct(bool bAct)
    {
        gameObject.SetActive(bAct);
        // A hidden group is parked at x = -800. The list offset is reset in both cases, which
        // needs Init to have run so that m_ChildRect is set.
        if (!bAct)
        {
            transform.localPosition = new Vector3(-800, 0, 0);
        }
        m_ChildRect.anchoredPosition = Vector3.zero;
    }
    public void PlayAnima(Anima_Name anima)
    {
        m_Anima.Play(Manager_Anima._Instance.GetAnimaHash(anima), 0);
    }
    void Anima_End()
    {

    }
    public void SelBall(int id, Pre_Skin sel)
    {
        // Clears the previous highlight before setting the new one, so this path leaves one
        // highlighted cell.
        if (m_SelSkin != null)
        {
            m_SelSkin.SetSel(false);
        }
        m_SelSkin = sel;
        m_SelSkin.SetSel(true);
        Manager_Game._Instance.ChangeSkin(id);
    }


}
