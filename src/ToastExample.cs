/*
 * Calling Toast shows a fixed-text toast through ToastHelper.ShowToast; nothing else happens.
 */
using UnityEngine;
using UnityEngine.UI;
using ToastPlugin;

public class ToastExample : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void Toast()
    {
        ToastHelper.ShowToast("This is a Toast", false);
    }
}
