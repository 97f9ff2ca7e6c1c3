/*
 * A settings popup with sound and vibration switches and a close button. On first access,
 * _Instance builds it once from the Pre/UI_System prefab under Manager_Game's Root_UI and zeroes
 * its offsets. OpenUI wires the buttons once, registers the popup with Manager_Game, shows the
 * current switch states and scales the Back panel in with a bounce, while calling UI_Main's
 * ActDestObj(false). Closing shrinks the panel, then hides the popup and calls ActDestObj(true).
 */
using UnityEngine;

public class UI_System : UI_Base
{
    static private UI_System _meInstance;
    public static UI_System _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_System") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_System>();
            }
            return _meInstance;
        }
    }

    private GameObject m_BackObj;
    private GameObject m_SoundOff;
    private GameObject m_VibOff;

    /// <summary>
    /// Guarded by m_BackObj so the lookups and button setup run only once. Running it again would
    /// add a second Anima_Scale to each button.
    /// </summary>
    private void Init()
    {
        if (m_BackObj != null)
            return;
        m_BackObj = transform.Find("Back").gameObject;
        m_SoundOff = transform.Find("Back/Btn_Sound/Off").gameObject;
        m_VibOff = transform.Find("Back/Btn_Vib/Off").gameObject;
        SetBtn("Back/Btn_Sound", Btn_Sound_Click);
        SetBtn("Back/Btn_Vib", Btn_Vib_Click);
        SetBtn("Back/Btn_Close", Btn_Close_Click);
    }

    /// <summary>
    /// Adds an Anima_Scale with the Const_Data press animations as "down" and "up" and hands it to
    /// the UI_Button. The click handler goes in the second of SetBtnCall's three slots.
    /// </summary>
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

    public void OpenUI()
    {
        Init();
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        gameObject.SetActive(true);
        RefreshBtn();
        // The scale is reset to one first, since the previous close left the panel at 0.2.
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f, iTween.EaseType.easeOutBounce);
        UI_Main._Instance.ActDestObj(false);
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }

    // The Off child shows when that switch is off.
    private void RefreshBtn()
    {
        // The switches are read from Manater_Sound and Manager_Vib each time, so the popup holds
        // no copy of them.
        m_SoundOff.SetActive(!Manater_Sound._Instance.bSoundOn);
        m_VibOff.SetActive(!Manager_Vib._Instance.bShakeOn);
    }

    private void Btn_Sound_Click()
    {
        Manater_Sound._Instance.bSoundOn = !Manater_Sound._Instance.bSoundOn;
        RefreshBtn();
    }

    private void Btn_Vib_Click()
    {
        Manager_Vib._Instance.bShakeOn = !Manager_Vib._Instance.bShakeOn;
        RefreshBtn();
    }

    private void Btn_Close_Click()
    {
        // Shrinks the panel to 0.2 over half a second, naming CloseUI on this object as the end
        // call that hides it.
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
}
