/*
 * Button subclass that runs user callbacks and optional press animations on pointer down and up.
 * Callbacks are set with SetBtnCall. Animations use either SetAnimaCompent with SetAnima(string,
 * string), which plays named clips on an Anima_Scale, or SetAnima(Action, Action) for custom
 * actions. Pointer down plays the button sound, runs the base Button handling, then the down
 * callback and down animation; pointer up follows the same order without sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Button : Button
{

    private Action m_DownCall;
    private Action m_UpCall;
    private Action m_ClickCall;
    private Action m_DownAnima;
    private Action m_UpAnima;
    private Anima_Scale m_Anima;
    string strDown;
    string strUp;
    //动画组件
    public void SetAnimaCompent(Anima_Scale scr)
    {
        m_Anima = scr;
    }
    //动画事件
    public void SetAnima(string Down, string Up)
    {
        strDown = Down;
        strUp = Up;
        // The delegates read strDown, strUp and m_Anima when invoked, so the component may be set
        // before or after this call. A null component skips the animation.
        m_DownAnima = delegate ()
        {
            if (m_Anima == null)
            {
                return;
            }
            m_Anima.ActAnima(strDown);
        };
        m_UpAnima = delegate ()
        {
            if (m_Anima == null)
            {
                return;
            }
            m_Anima.ActAnima(strUp);
        };
    }
    //开发者自定义动画
    public void SetAnima(Action Down = null, Action Up = null)
    {
        // Replaces any delegates made by the string overload; passing nothing clears both.
        m_DownAnima = Down;
        m_UpAnima = Up;
    }

    public void SetBtnCall(Action down = null, Action up = null, Action click = null)
    {
        // Each call replaces all three callbacks, and omitted arguments clear them.
        m_DownCall = down;
        m_UpCall = up;
        m_ClickCall = click;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Btn);
        base.OnPointerDown(eventData);
        if (m_DownCall != null)
        {
            m_DownCall();
        }
        if (m_DownAnima != null)
        {
            m_DownAnima();
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (m_UpCall != null)
        {
            m_UpCall();
        }
        if (m_UpAnima != null)
        {
            m_UpAnima();
        }
    }
}
