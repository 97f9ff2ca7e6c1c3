/*
 * Debug panel: OK parses the input as a float, passes it to Ctr_Line.SetHalfW when parsing
 * succeeds, and hides the panel either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestUI : MonoBehaviour
{
    public InputField Input;
    public Button OkBtn;

    private void Awake()
    {
        OkBtn.onClick.AddListener(Ok_click);
    }
    private void Ok_click()
    {
        float fVal=0;
        if (float.TryParse(Input.text, out fVal))
        {
            Ctr_Line._Instance.SetHalfW(fVal);
        }
        gameObject.SetActive(false);
    }
}
