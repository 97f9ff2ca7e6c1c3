/*
 * Shows a reward panel whose body is either a line of text or a sprite, chosen on each call to
 * OpenUI. Init looks up the text, the ball image and the button once and hides both bodies. OpenUI
 * then enables exactly one body and fills it. CloseUI, reached at the end of the button's shrink
 * tween, hides the panel and both bodies again.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_Reward : UI_Base
{
    static private UI_Reward _meInstance;
    public static UI_Reward _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                GameObject obj = GameObject.Instantiate(Resources.Load("Pre/UI_Reward") as GameObject);
                obj.transform.SetParent(Manager_Game._Instance.Root_UI);
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = obj.GetComponent<UI_Reward>();
            }
            return _meInstance;
        }
    }

    private GameObject m_BackObj;
    private Text m_Info;
    private GameObject InfoObj;

    private GameObject BallObj;
    private Image m_BallPic;

    private void Init()
    {
        // Setup runs only once per instance, because a second pass would add another Anima_Scale
        // to the button.
        if (m_BackObj != null)
            return;
        m_BackObj = this.transform.Find("Back").gameObject;
        m_Info = this.transform.Find("Back/InfoText").GetComponent<Text>();
        InfoObj = m_Info.gameObject;
        m_BallPic = this.transform.Find("Back/Ball/Ball").GetComponent<Image>();
        BallObj = this.transform.Find("Back/Ball").gameObject;
        InfoObj.SetActive(false);
        BallObj.SetActive(false);


        UI_Button uibutton = this.transform.Find("Back/Btn_Free").GetComponent<UI_Button>();
        Anima_Scale scale = uibutton.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        uibutton.SetAnimaCompent(scale);
        uibutton.SetAnima("down", "up");
        uibutton.SetBtnCall(null, Ok_Click, null);
    }
    public void OpenUI(string str,bool bBall)
    {
        Init();
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        // Moving the panel to the end of its parent's child list makes it draw over sibling panels
        // that are already open.
        this.transform.SetAsLastSibling();
        this.gameObject.SetActive(true);
        // bBall picks the body: true shows the ball image and false shows the text line, while the
        // other one stays hidden.
        InfoObj.SetActive(!bBall);
        BallObj.SetActive(bBall);
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f, iTween.EaseType.easeOutBounce);

        UI_Main._Instance.ActDestObj(false);


        if (bBall)
        {
            //球球
            this.m_BallPic.sprite = Manager_Asset._Instance.GetImage(str);
            // Resizes the image to the pixel size of the sprite just looked up by name, so sprites
            // of different sizes are not stretched to the previous one's rect.
            this.m_BallPic.SetNativeSize();
        }
        else
        {
            //文字
            m_Info.text = str;
        }


    }
    private void Ok_Click()
    {
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one * 0.2f, 0.5f, this.gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
    private void CloseUI()
    {
        this.gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);

        // Both bodies are hidden on close, so neither one shows until OpenUI picks one again.
        InfoObj.SetActive(false);
        BallObj.SetActive(false);
    }
}
