/*
 * A task popup with two panels. Offer shows a description with accept and decline buttons, and
 * Complete shows a reward picture and count with a collect button. On first access, _Instance
 * builds it once from Pre/UI_Task under Root_UI. Each show fills its panel, plays the open sound,
 * registers with Manager_Game, moves the popup to the top of its siblings and activates only that
 * panel. The buttons then tell Manager_Task to start or clear the task and shrink the panel before
 * it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Task : UI_Base
{
    static private UI_Task _meInstance;
    public static UI_Task _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_Task") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_Task>();
            }
            return _meInstance;
        }
    }

    private GameObject m_OfferObj;
    private GameObject m_CompleteObj;
    // The panel shown now (Offer or Complete).
    private GameObject m_BackObj;
    private Text m_Desc;
    private Image m_Pic;
    private Text m_Num;
    /// <summary>
    /// Kept from ShowTaskComplete until the collect button passes it to AddOneToSkin.
    /// </summary>
    private int m_nUnlockID;

    /// <summary>
    /// Runs once, guarded by m_OfferObj. Both show methods call it first, because _Instance returns
    /// the popup unwired.
    /// </summary>
    private void Init()
    {
        if (m_OfferObj != null)
            return;
        m_OfferObj = transform.Find("Offer").gameObject;
        m_CompleteObj = transform.Find("Complete").gameObject;
        m_Desc = transform.Find("Offer/Desc").GetComponent<Text>();
        m_Pic = transform.Find("Complete/Pic").GetComponent<Image>();
        m_Num = transform.Find("Complete/Num").GetComponent<Text>();
        SetBtn("Offer/Btn_OK", Btn_OK_Click);
        SetBtn("Offer/Btn_Close", Btn_Close_Click);
        SetBtn("Complete/Btn_Get", Btn_Get_Click);
    }

    private void SetBtn(string strPath, System.Action call)
    {
        UI_Button uibutton = transform.Find(strPath).GetComponent<UI_Button>();
        Anima_Scale scale = uibutton.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        uibutton.SetAnimaCompent(scale);
        uibutton.SetAnima("down", "up");
        uibutton.SetBtnCall(null, call, null);
    }

    public void ShowTask(string strDesc)
    {
        Init();
        m_Desc.text = strDesc;
        OpenUI(m_OfferObj);
    }

    public void ShowTaskComplete(int nCount, string strPic, int nUnlockID)
    {
        Init();
        m_nUnlockID = nUnlockID;
        // The sprite is looked up by Resources path through Manager_Asset's cache, so an unknown
        // path gives a null sprite.
        m_Pic.sprite = Manager_Asset._Instance.GetImage(strPic);
        m_Num.text = nCount.ToString();
        OpenUI(m_CompleteObj);
    }

    private void OpenUI(GameObject objPanel)
    {
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        // Moved to the last sibling so it draws over the other UI under the same root.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        // Only the requested panel stays active. m_BackObj then points to it, so both the open and
        // close tweens scale that panel.
        m_OfferObj.SetActive(objPanel == m_OfferObj);
        m_CompleteObj.SetActive(objPanel == m_CompleteObj);
        m_BackObj = objPanel;
        m_BackObj.transform.localScale = Vector3.one;
        // The scale is reset to one before the tween because a previous close left the panel at
        // 0.2.
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f, iTween.EaseType.easeOutBounce);
        UI_Main._Instance.ActDestObj(false);
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }

    private void CloseThisUI()
    {
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }

    private void Btn_OK_Click()
    {
        Manager_Task._Instance.StartTask();
        CloseThisUI();
    }

    // Declining clears the task, so that another one can be offered later.
    private void Btn_Close_Click()
    {
        Manager_Task._Instance.ClearTask();
        CloseThisUI();
    }

    private void Btn_Get_Click()
    {
        // The skin is granted and the task cleared before the close animation starts, so both
        // happen even if the popup never finishes closing.
        Manager_Game._Instance.MePlayer.AddOneToSkin(m_nUnlockID);
        Manager_Task._Instance.ClearTask();
        CloseThisUI();
    }
}
