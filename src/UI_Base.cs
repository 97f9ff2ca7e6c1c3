/*
 * Base for UI panels that reports whether the panel's own GameObject is active.
 */
using UnityEngine;

public class UI_Base : MonoBehaviour
{
    public bool IsAct()
    {
        return gameObject.activeSelf;
    }
}
