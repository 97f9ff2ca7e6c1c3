/*
 * Shows a wallet-style panel that displays Manager_Game's RedPackageNum rounded to two decimals,
 * lets the player pick one of four amounts, and briefly shows one of two notice images. OpenUI
 * runs Init, whose first call looks up every child and registers button callbacks and whose later
 * calls only refresh the balance text. The amount buttons swap sprites through OnClickNum. The two
 * cash-out buttons start coroutines that fade an image in, hold it, and fade it out, all driven by
 * the single m_alph field.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_RedPacke : UI_Base
{
    
    static private UI_RedPacke _meInstance;
    public static UI_RedPacke _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                // On first access only, the prefab is placed under Root_UI with zero rotation,
                // unit scale and zero offsets, so its rect matches its anchors.
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_RedPacke") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_RedPacke>();
            }
            return _meInstance;
        }
    }


    private GameObject m_BackObj;
    private Image m_100Pic;
    private Image m_200Pic;
    private Image m_300Pic;
    private Image m_500Pic;
    private Image m_insufficient;
    private Image m_unrecorded;

    /// <summary>
    /// This alpha is shared by both notice fades. Each fade-out ends by setting it back to 0, so
    /// the next fade-in starts from transparent.
    /// </summary>
    private float m_alph = 0;
    private float m_fadeSpeed = 2f; // alpha per second
    /// <summary>
    /// Number of seconds a notice stays at full alpha between its fade-in and fade-out.
    /// </summary>
    private float m_waitTime = 2;
    private Text RedPackageNum;


    public void OpenUI()
    {
        Init();

        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        this.gameObject.SetActive(true);
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.one * 0.2f, 0.5f, iTween.EaseType.easeOutBounce);

        UI_Main._Instance.ActDestObj(false);
    }
    private void Init()
    {
        // Later opens only refresh the balance, which is read anew each time, so a balance of
        // 12.3456 is shown as 12.35.
        if (m_BackObj != null)
        {

            RedPackageNum.text = System.Math.Round(Manager_Game._Instance.RedPackageNum, 2).ToString();
            return;
        }
        // This runs on the first open only: child lookups and callback registration happen once,
        // and the assignment of m_BackObj is what later opens test.
        RedPackageNum = transform.Find("Back/Back2/RedPackageNum").GetComponent<Text>();
        RedPackageNum.text = System.Math.Round(Manager_Game._Instance.RedPackageNum, 2).ToString();

        m_BackObj = this.transform.Find("Back").gameObject;
        m_insufficient = this.transform.Find("Back/insufficient").GetComponent<Image>();
        m_unrecorded = this.transform.Find("Back/unrecorded").GetComponent<Image>();

        UI_Button uibutton = this.transform.Find("Back/btn_100").GetComponent<UI_Button>();
        m_100Pic = uibutton.transform.GetComponent<Image>();
        uibutton.SetBtnCall(null, btn_100_Click, null);

        uibutton = this.transform.Find("Back/btn_200").GetComponent<UI_Button>();
        m_200Pic = uibutton.transform.GetComponent<Image>();
        uibutton.SetBtnCall(null, btn_200_Click, null);

        uibutton = this.transform.Find("Back/btn_300").GetComponent<UI_Button>();
        m_300Pic = uibutton.transform.GetComponent<Image>();
        uibutton.SetBtnCall(null, btn_300_Click, null);

        uibutton = this.transform.Find("Back/btn_500").GetComponent<UI_Button>();
        m_500Pic = uibutton.transform.GetComponent<Image>();
        uibutton.SetBtnCall(null, btn_500_Click, null);

        uibutton = this.transform.Find("Back/btn_ CashOutNotes").GetComponent<UI_Button>();
        // The fades run on the game manager, so that closing the wallet mid-fade doesn't stop them.
        uibutton.SetBtnCall(null, delegate () { Manager_Game._Instance.StartCoroutine(BtnCashOutNotes_Click()); }, null);

        uibutton = this.transform.Find("Back/btn_CashOutNow").GetComponent<UI_Button>();
        uibutton.SetBtnCall(null, delegate () { Manager_Game._Instance.StartCoroutine(BtnCashOutNow_Click()); }, null);


        uibutton = this.transform.Find("Back/btn_Back").GetComponent<UI_Button>();
        uibutton.SetBtnCall(null, BtnBack_Click, null);
    }
    private IEnumerator BtnCashOutNotes_Click()
    {
        // During the fade-in, each frame adds m_fadeSpeed × deltaTime. At 60 fps that is about 2 ×
        // 0.0167 ≈ 0.033 per frame, so it takes roughly 30 frames (0.5 s) to pass 1, and the loop
        // exits on the first value above 1.
        while (m_alph <= 1)
        {
            m_alph += (m_fadeSpeed * Time.deltaTime);
            m_unrecorded.color = new Color(1, 1, 1, m_alph);
            yield return null;
        }
        yield return new WaitForSeconds(m_waitTime);
        // Yielding the fade-out as a nested coroutine keeps this one running until the image has
        // faded away.
        yield return CloseUnrecorded();

    }
    IEnumerator CloseUnrecorded()
    {
        // The fade-out mirrors the fade-in and stops on the first value below 0, after which
        // m_alph is set back to exactly 0.
        while (m_alph >= 0)
        {
            m_alph -= (m_fadeSpeed * Time.deltaTime);
            m_unrecorded.color = new Color(1, 1, 1, m_alph);
            yield return null;
        }
        m_alph = 0;
    }
    /// <summary>
    /// This is the same fade-out as CloseUnrecorded, applied to the insufficient image.
    /// </summary>
    IEnumerator CloseInsufficient()
    {
        while (m_alph >= 0)
        {
            m_alph -= (m_fadeSpeed * Time.deltaTime);
            m_insufficient.color = new Color(1, 1, 1, m_alph);
            yield return null;
        }
        m_alph = 0;
    }
    private void BtnBack_Click()
    {
        // The panel is hidden only when the shrink tween ends and calls CloseUI.
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
    public void CloseUI()
    {
        this.gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }


    /// <summary>
    /// This runs the same sequence as BtnCashOutNotes_Click on the insufficient image: a fade-in of
    /// about 0.5 s at m_fadeSpeed 2, a hold of m_waitTime seconds, then CloseInsufficient.
    /// </summary>
    private IEnumerator BtnCashOutNow_Click()
    {
        while (m_alph <= 1)
        {
            m_alph += (m_fadeSpeed * Time.deltaTime);
            m_insufficient.color = new Color(1, 1, 1, m_alph);
            yield return null;
        }
        yield return new WaitForSeconds(m_waitTime);
        yield return CloseInsufficient();
    }

    private void btn_500_Click()
    {
        Debug.Log("btn_500_Click");
        OnClickNum(500);
    }

    private void btn_300_Click()
    {
        Debug.Log("btn_300_Click");
        OnClickNum(300);
    }

    private void btn_200_Click()
    {
        Debug.Log("btn_200_Click");
        OnClickNum(200);
    }

    private void btn_100_Click()
    {
        Debug.Log("btn_100_Click");
        OnClickNum(100);
    }
    /// <summary>
    /// Gives the chosen amount its plain-named sprite and the other three their "(2)"-suffixed
    /// sprites; for 300, the buttons get "100(2)", "200(2)", "300" and "500(2)". Any other value
    /// leaves all four sprites as they were.
    /// </summary>
    private void OnClickNum(int moneyNum)
    {

        switch (moneyNum)
        {
            case 100:
                m_100Pic.sprite = Manager_Asset._Instance.GetImage("100");
                m_200Pic.sprite = Manager_Asset._Instance.GetImage("200(2)");
                m_300Pic.sprite = Manager_Asset._Instance.GetImage("300(2)");
                m_500Pic.sprite = Manager_Asset._Instance.GetImage("500(2)");
                break;
            case 200:
                m_100Pic.sprite = Manager_Asset._Instance.GetImage("100(2)");
                m_200Pic.sprite = Manager_Asset._Instance.GetImage("200");
                m_300Pic.sprite = Manager_Asset._Instance.GetImage("300(2)");
                m_500Pic.sprite = Manager_Asset._Instance.GetImage("500(2)");
                break;
            case 300:
                m_100Pic.sprite = Manager_Asset._Instance.GetImage("100(2)");
                m_200Pic.sprite = Manager_Asset._Instance.GetImage("200(2)");
                m_300Pic.sprite = Manager_Asset._Instance.GetImage("300");
                m_500Pic.sprite = Manager_Asset._Instance.GetImage("500(2)");
                break;
            case 500:
                m_100Pic.sprite = Manager_Asset._Instance.GetImage("100(2)");
                m_200Pic.sprite = Manager_Asset._Instance.GetImage("200(2)");
                m_300Pic.sprite = Manager_Asset._Instance.GetImage("300(2)");
                m_500Pic.sprite = Manager_Asset._Instance.GetImage("500");
                break;
        }
    }
}
