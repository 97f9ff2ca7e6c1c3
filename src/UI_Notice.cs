/*
 * Notice popup, built from the Pre/UI_Notice prefab the first time _Instance is read, with one
 * button that closes it. OpenUI plays the open sound, registers the popup with Manager_Game, pops
 * the panel in and hides the main screen's destination ball. Ok_Click shrinks the panel to 0.2
 * scale, then CloseUI hides it and asks UI_Main to show the ball again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Notice : UI_Base
{
    static UI_Notice _meInstance = null;

    GameObject m_BackObj;

    GameObject BtnObj;



    public static UI_Notice _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                GameObject InsObj = (GameObject)GameObject.Instantiate(Resources.Load("Pre/UI_Notice"));
                InsObj.transform.SetParent(Manager_Game._Instance.Root_UI);
                InsObj.transform.localEulerAngles = Vector3.zero;
                InsObj.transform.localScale = Vector3.one;
                RectTransform rect = InsObj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                _meInstance = InsObj.GetComponent<UI_Notice>();
            }
            return _meInstance;
        }
    }

    void Init()
    {
        // The m_BackObj guard makes the button's Anima_Scale and callback get added only once,
        // however often the popup reopens.
        if (m_BackObj != null)
            return;

        m_BackObj = transform.Find("Back").gameObject;


        BtnObj = transform.Find("Back/Btn_GO").gameObject;
        UI_Button btn = BtnObj.transform.GetComponent<UI_Button>();
        Anima_Scale scale = btn.gameObject.AddComponent<Anima_Scale>();
        scale.AddAnima("down", Const_Data.BtnDownAnima);
        scale.AddAnima("up", Const_Data.BtnUpAnima);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Ok_Click);
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
        UI_Main._Instance.ActDestObj(true);
    }


    public void OpenUI()
    {
        Init();
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_UIOpen);
        Manager_Game._Instance.AddUI(this);
        gameObject.SetActive(true);
        // Resets the 0.2 scale that the closing tween leaves behind.
        m_BackObj.transform.localScale = Vector3.one;
        Const_Data.ScaleToObj(m_BackObj, Vector3.zero, 0.5f  , iTween.EaseType.easeOutBounce);
        UI_Main._Instance.ActDestObj(false);
    }

    void Ok_Click()
    {
        // This object and the name "CloseUI" are handed to the tween helper as the callback target
        // for the end of the shrink.
        Const_Data.ScaleToObj_EndCall(m_BackObj, Vector3.one* 0.2f, 0.5f,gameObject, "CloseUI", iTween.EaseType.easeInBack);
    }
}
