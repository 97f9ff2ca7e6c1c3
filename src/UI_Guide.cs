/*
 * Guide overlay with an OK button. SetAct shows or hides it together with the extra objects in
 * ShowObj. Pressing OK destroys all of them, shows UI_Main's destination objects again and asks
 * Manager_Game to start the game after the guide.
 */
using UnityEngine;

public class UI_Guide : MonoBehaviour {

    public GameObject[] ShowObj;
    public void SetAct(bool bAct)
    {
        if (ShowObj != null)
        {
            for (var i = 0; i < ShowObj.Length; i++)
            {
                ShowObj[i].SetActive(bAct);
            }
        }
        gameObject.SetActive(bAct);
    }

    public void Init()
    {
        // Must run before OK responds. It attaches the press animation and registers Ok_Click on
        // release.
        UI_Button btn = transform.Find("OK").GetComponent<UI_Button>();
        Anima_Scale scale = btn.gameObject.AddComponent<Anima_Scale>();

        scale.AddAnima("down", Const_Data.BtnDownAnima, -1);
        scale.AddAnima("up", Const_Data.BtnUpAnima, -1);
        btn.SetAnimaCompent(scale);
        btn.SetAnima("down", "up");
        btn.SetBtnCall(null, Ok_Click, null);
    }
    void Ok_Click()
    {
        // Unity's Destroy takes effect at the end of the frame, so the calls after it still run.
        DestroyMe();
        UI_Main._Instance.ActDestObj(true);
        Manager_Game._Instance.StartGame_After_Guid();
    }
    /// <summary>
    /// 摧毁这个实例
    /// </summary>
    public void DestroyMe()
    {
        if (ShowObj != null)
        {
            for (var i = 0; i < ShowObj.Length; i++)
            {
                // ShowObj entries are destroyed one by one as well as this object.
                Destroy(ShowObj[i]);
            }
        }
        Destroy(gameObject);
    }
}
