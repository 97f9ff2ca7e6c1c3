// Stand-in for the ToastPlugin (Android toast messages): prints the toast.
using UnityEngine;

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text, bool isLong)
        {
            Debug.Log("[Toast" + (isLong ? " long" : "") + "] " + text);
        }
    }
}
