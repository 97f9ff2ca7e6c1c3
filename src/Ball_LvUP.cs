/*
 * Plays a level-up pop for a ball. The ball texture is loaded by the path "<skin ID>/<level>",
 * with the level taken from GetBallLV(nPower), and the number label shows nPower.
 * Const_Data.ScaleToObj is given Vector3.zero, 3 and easeOutBounce for both the ball and the
 * label. HoleLvUP replaces HoleObj until AnimaEnd, passed by name with this object in the first
 * call, swaps them back.
 */
using UnityEngine;

public class Ball_LvUP : MonoBehaviour {
    public MeshRenderer BallRender;
    public Format_Num BallLvText;
    public GameObject HoleObj;
    public GameObject HoleLvUP;

    public void StartAnima(int nPower)
    {
        int nLv = Manager_Math._Instance.GetBallLV(nPower);
        BallRender.material.SetTexture("_MainTex", Manager_Asset._Instance.GetTex(Manager_Game._Instance.MePlayer.GetBallSkinID() + "/" + nLv));
        BallRender.transform.localScale = Vector3.one;
        BallLvText.transform.localScale = new Vector3(1, 0.8f, 1);

        BallLvText.ShowNum_Ball(nPower, "Num_Ball");
        Const_Data.ScaleToObj(BallRender.gameObject, Vector3.zero, 3, gameObject, "AnimaEnd", iTween.EaseType.easeOutBounce);
        Const_Data.ScaleToObj(BallLvText.gameObject, Vector3.zero, 3, iTween.EaseType.easeOutBounce);

        HoleObj.SetActive(false);
        HoleLvUP.SetActive(true);
    }

    void AnimaEnd()
    {
        HoleObj.SetActive(true);
        HoleLvUP.SetActive(false);
    }
}
