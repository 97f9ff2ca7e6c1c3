/*
 * Shows a panel with a free button and a restart button, created once from the Pre/UI_Result
 * prefab. OpenUI does one-time button setup, registers the panel, calls ActDestObj(false) and
 * tweens the panel in. Closing runs a shrink tween whose end callback, CloseUI, hides the object
 * and calls ActDestObj(true).
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Result : UI_Base
{
    static private UI_Result _meInstance;
    public static UI_Result _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                // On first access only, the prefab is placed under Root_UI with zero rotation,
                // unit scale and zero offsets, so its rect matches its anchors.
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_Result") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;

                _meInstance = obj.GetComponent<UI_Result>();
            }
            return _meInstance;
        }
    }


    private GameObject m_BackObj;

    void Awake()
    {
    }
    private void Init()
    {
        // Setup runs once; each button gets its own Anima_Scale with the shared down and up
        // animations, and repeating this would stack more Anima_Scale components.
        if (m_BackObj != null)
            return;
        m_BackObj = this.transform.Find("Back").gameObject;

        UI_Button uibutton = this.transform.Find("Back/Btn_Free").GetComponent<UI_Button>();
        Anima_Scale scale = uibutton.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        uibutton.SetAnimaCompent(scale);
        uibutton.SetAnima("down", "up");
        uibutton.SetBtnCall(null, Btn_Free_Click, null);

        uibutton = this.transform.Find("Back/Btn_Restart").GetComponent<UI_Button>();
        scale = uibutton.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        uibutton.SetAnimaCompent(scale);
        uibutton.SetAnima("down", "up");
        uibutton.SetBtnCall(null, Btn_ReStatrClick, null);
    }
    public void OpenUI()
    {

        Init();


        Manager_Game._Instance.AddUI(this);
        UI_Main._Instance.ActDestObj(false);
        this.gameObject.SetActive(true);
        // Resetting to full scale before the opening tween makes every opening start from the same
        // size.
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f, iTween.EaseType.easeOutBounce);
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);

    }
    public void CloseUI()
    {
        this.gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }

    private void Btn_Free_Click()
    {
        //复活后继续游戏
        Manager_SDK._Instance.ShowRewardAd(Type_AD.AD_ReLive, true);
    }

    /// <summary>
    /// This is the public entry to the animated close for code outside this panel, since
    /// Btn_Free_Click only requests an AD_ReLive reward ad and leaves the panel open.
    /// </summary>
    public void CloseThisUI()
    {
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }

    private void Btn_ReStatrClick()
    {
        // The new game is started at once, without waiting for the close tween to reach CloseUI.
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
        Manager_Game._Instance.StartNewGame();
    }
}
