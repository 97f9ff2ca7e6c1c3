/*
 * Shows a one-button notice panel that is created from the Pre/UI_PackgeMax prefab on first use
 * and starts hidden. OpenUI does a one-time lookup of the panel, text and button. It then plays a
 * sound, registers with Manager_Game, tweens the panel in and writes a fixed message into
 * InfoText. The button plays a shrink tween whose end callback is CloseUI, which hides the panel
 * and calls ActDestObj(true).
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PackgeMax : UI_Base
{
    static private UI_PackgeMax _meInstance;
    public static UI_PackgeMax _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_PackgeMax") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_PackgeMax>();
                // Unlike the other panels in this document, the new instance is deactivated here,
                // so it stays hidden until OpenUI activates it.
                obj.SetActive(false);
            }
            return _meInstance;
        }
    }

    private GameObject m_BackObj;
    private GameObject BtnObj;
    private Type_AD m_WaitType;
    private Text m_Info;

    private void Init()
    {
        // Setup runs only once per instance, because a second pass would add another Anima_Scale
        // to the button and register Ok_Click again.
        if (m_BackObj != null)
            return;
        m_BackObj = this.transform.Find("Back").gameObject;
        BtnObj = this.transform.Find("Back/Btn_GO").gameObject;
        m_Info = this.transform.Find("Back/InfoText").GetComponent<Text>();

        UI_Button uibutton = BtnObj.transform.GetComponent<UI_Button>();
        Anima_Scale scale = uibutton.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        uibutton.SetAnimaCompent(scale);
        uibutton.SetAnima("down", "up");
        uibutton.SetBtnCall(null, Ok_Click, null);
    }
    public void OpenUI()
    {
        Init();
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        this.gameObject.SetActive(true);
        // Resetting to full scale before the opening tween makes every opening start from the same
        // size, wherever an earlier close tween left it.
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f, iTween.EaseType.easeOutBounce);

        UI_Main._Instance.ActDestObj(false);
        // Whatever text InfoText held is replaced with this fixed message on each open.
        m_Info.text = "网络请求错误。。。";
    }
    private void Ok_Click()
    {
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
    private void CloseUI()
    {
        this.gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }
}
