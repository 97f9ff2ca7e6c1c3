/*
 * Shows a pop-up panel built once from the Pre/UI_OpenPacke prefab and reused through _Instance.
 * OpenUI sets the panel up, plays a sound, registers it with Manager_Game, calls ActDestObj(false)
 * and tweens it in. Both buttons start a shrink tween whose end callback is CloseUI, which hides
 * the panel and calls ActDestObj(true). The open button also requests a reward ad.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_OpenPacke : UI_Base
{
    static private UI_OpenPacke _meInstance;
    public static UI_OpenPacke _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                // On first access only, the prefab is placed under Root_UI with zero rotation,
                // unit scale and zero offsets, so its rect matches its anchors.
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_OpenPacke") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_OpenPacke>();
            }
            return _meInstance;
        }
    }

    private GameObject m_BackObj;
    private GameObject m_OpenPacke;
    private GameObject m_CloseObj;
    private void Init()
    {
        m_CloseObj = this.transform.Find("Back/btn_Back").gameObject;
        m_CloseObj.SetActive(false);
        // This part runs on every open: the back button is hidden and reappears through ShowClose
        // four seconds later, and cancelling first restarts that delay if the panel is reopened
        // while it is still pending.
        CancelInvoke("ShowClose");
        Invoke("ShowClose", 4);
        // The rest runs only once, because repeating it would add a second Anima_Scale to the back
        // button and register its callbacks again.
        if (m_BackObj != null)
            return;
        m_BackObj = this.transform.Find("Back").gameObject;
        m_OpenPacke = this.transform.Find("Back/btn_Open").gameObject;
        Const_Data.ScaleToObj(m_OpenPacke, new Vector3(-1.0f, 1.0f, 1.0f), 2, true);

        UI_Button uibutton = this.transform.Find("Back").GetComponent<UI_Button>();
        uibutton.SetBtnCall(null, BtnOpenClick, null);

        uibutton = this.transform.Find("Back/btn_Back").GetComponent<UI_Button>();
           Anima_Scale scale = uibutton.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        uibutton.SetAnimaCompent(scale);
        uibutton.SetAnima("down", "up");
        uibutton.SetBtnCall(null, BtnBackClick, null);
    }
    public void ShowClose()
    {
        m_CloseObj.SetActive(true);
    }
    public void OpenUI()
    {
        Init();

        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_OpenRedPackage);
        Manager_Game._Instance.AddUI(this);
        this.gameObject.SetActive(true);
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.one * 0.2f, 0.5f, iTween.EaseType.easeOutBounce);

        UI_Main._Instance.ActDestObj(false);
    }
    public void CloseUI()
    {
        this.gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }
    private void BtnOpenClick()
    {
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
        Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_RedPackage, true);
    }
    private void BtnBackClick()
    {
        // The extra ad is requested only when OpenUIad is set, but the panel closes in both cases.
        if (Manager_GetURL.getInstance().OpenUIad == true)
        {
            Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_CloseThisPackage, true);
        }
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
}
