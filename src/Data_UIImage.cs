using UnityEngine;
using UnityEngine.UI;

// One pooled UI digit of Format_Num (from Manager_BackUP.GetFreeImage).
public class Data_UIImage
{
    public Image UIPic;
    public RectTransform MeRect;
}
