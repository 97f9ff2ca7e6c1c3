/*
 * Forwards open-end and close-end callbacks to UI_Skin, logging each one.
 */
using UnityEngine;

public class Event_Skin : MonoBehaviour
{
    public void Open_End()
    {
        Debug.Log("Open_End");
        UI_Skin._Instance.Anima_OpenEnd();
    }
    public void Close_End()
    {
        Debug.Log("Close_End");
        UI_Skin._Instance.Anima_CloseEnd();
    }
}
