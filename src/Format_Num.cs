/*
 * Lays out a non-negative integer as a row of per-digit pictures. The row is built either from
 * pooled UI images placed by anchoredPosition inside this RectTransform, or from pooled 3D
 * MeshRenderer quads for the ball form. Each Show method splits the number into decimal digits in
 * NumList, walks them from the most significant end, and fetches the sprite or texture named
 * strPath + "/" + digit. Each piece is placed at a running width fWidth. Pieces come from
 * Manager_BackUP through GetNumUI or GetBallNum, which first reuse what this object already holds,
 * and the Collect methods return every piece past the ones just used. m_vPos, m_vSize and fWidth
 * are scratch state rewritten by the Show calls and carry no meaning between them.
 */
using System.Collections.Generic;
using UnityEngine;
using Math = System.Math;

public class Format_Num : MonoBehaviour
{
    /// <summary>
    /// Lower bound for the container width in the UI layouts. It is only applied when above 1, so 0
    /// or 1 leaves the width fitted to the content.
    /// </summary>
    public float fMinWidth;
    //数字宽度偏移
    public float OffsetWidth;
    /// <summary>
    /// UI digit pieces owned by this object, in display order: index n is the nth piece drawn.
    /// </summary>
    List<Data_UIImage> m_NumList = new List<Data_UIImage>();
    /// <summary>
    /// 3D quads for the ball form, in display order. Letter quads from ShowNum_Ball follow the
    /// digit quads.
    /// </summary>
    List<MeshRenderer> m_3DNum = new List<MeshRenderer>();
    Vector3 m_vPos = Vector3.zero;
    private RectTransform m_MeRect;
    /// <summary>
    /// Gap added after every piece. The UI layouts subtract the last one so the row does not end
    /// with a gap.
    /// </summary>
    public float fOffsetX;
    Vector2 m_vSize = Vector2.zero;
    /// <summary>
    /// Decimal digits of the current number, least significant first. For example, 305 is stored as
    /// 5, 0, 3.
    /// </summary>
    List<int> NumList = new List<int>();
    /// <summary>
    /// Running x extent of the row being built. In the UI layouts it starts at OffsetWidth.
    /// </summary>
    float fWidth;
    /// <summary>
    /// Converts texture pixel size to the local scale of a 3D quad. A 64x80 texture with 0.1
    /// becomes 6.4 by 8.
    /// </summary>
    public float fScaleToNum = 0.1f;
    /// <summary>
    /// Inspector trigger: setting it makes the next Update show TestNum with strNumPath once and
    /// clear the flag.
    /// </summary>
    public bool bTest;
    public long TestNum = 1000;
    public string strNumPath = "Num_W";
    void Awake()
    {
        Init();
    }
    void Init()
    {
        // Only the first call looks up the RectTransform. Every Show method calls Init, so the
        // cached rect is present even before Awake has run.
        if (m_MeRect != null)
        {
            return;
        }
        m_MeRect = transform.GetComponent<RectTransform>();
    }
    MeshRenderer GetBallNum(int nindex)
    {
        // Reuses the quad already held at this index, otherwise takes a free one from the pool and
        // appends it. Indexes should be requested in increasing order, because an append always
        // lands at the end of the list, not at nindex.
        if (nindex < m_3DNum.Count)
        {
            return m_3DNum[nindex];
        }
        MeshRenderer re = Manager_BackUP._Instance.GetFreeBallNum();
        re.transform.SetParent(transform);
        // Default scale only; the Show methods overwrite it from the texture size.
        re.transform.localScale = Vector3.one * 0.1f;
        re.transform.localEulerAngles = Vector3.zero;
        m_3DNum.Add(re);
        return re;
    }
    public void ShowNumBall_Base(long Num, string strPath)
    {
        // Negative values are clamped to 0, which renders a single 0 digit.
        Num = Num < 0 ? 0 : Num;
        Init();
        NumList.Clear();
        if (Num == 0)
        {
            NumList.Add(0);
        }
        else
        {
            // Peels digits off the low end: 1203 yields 3, 0, 2, 1.
            while (Num > 0)
            {
                NumList.Add((int)( Num % 10 ));
                Num /= 10;
            }
        }

        fWidth = 0f;
        int nIndex = 0;

        m_vPos = Vector3.zero;
        // Walking NumList backwards draws the most significant digit first, at x = 0. Each
        // following quad is shifted right by its scaled width plus fOffsetX.
        for (int i = NumList.Count - 1; i >= 0; i--)
        {
            MeshRenderer beSel = GetBallNum(nIndex);
            beSel.gameObject.SetActive(true);
            Texture tex = Manager_Asset._Instance.GetTex(strPath + "/" + NumList[i]);
            if (tex == null)
            {
                // A missing digit texture falls back to the 0 texture.
                tex = Manager_Asset._Instance.GetTex(strPath + "/0");
            }
            beSel.material.SetTexture("_MainTex", tex);
            m_vSize.x = tex.width;
            m_vSize.y = tex.height;
            Vector3 vScale = new Vector3(tex.width, tex.height, 1) * fScaleToNum;
            beSel.transform.localScale = vScale;
            beSel.transform.localPosition = m_vPos;
            m_vPos.x += vScale.x + fOffsetX;
            // fWidth ends up including one trailing fOffsetX after the last digit; ShowNum_Ball
            // uses this total when recentring.
            fWidth += vScale.x + fOffsetX;
            nIndex++;
        }
        // Returns surplus quads left over from a longer earlier number.
        CollectBallNumUI(nIndex);
    }
    void CollectBallNumUI(int Cnt)
    {
        for (int i = Cnt; i < m_3DNum.Count; i++)
        {
            Manager_BackUP._Instance.CollectBallNum(m_3DNum[i]);
            // Stepping i back after RemoveAt keeps the scan on the element that slid into slot i.
            // The net effect is to release every entry from Cnt onward.
            m_3DNum.RemoveAt(i--);
        }
    }

    public void ClearBallNum()
    {
        // Releases all 3D quads back to the pool.
        CollectBallNumUI(0);
    }


    public void ShowNum_Ball(int nPower, string strPath)
    {
        int nNum = 0;
        int nOfferCnt = 0;
        // Below 12 the full value 2^nPower is shown; for example, nPower 11 shows 2048.
        if (nPower < 12)
        {
            nNum = (int)Mathf.Pow(2, nPower);
            ShowNumBall_Base(nNum, strPath);
        }
        else
        {
            int nJinShi = 0;
            // Integer division makes this 4096 / 1000 = 4, so counting starts in thousands and the
            // remainder is dropped.
            nNum = (int)Mathf.Pow(2, 12) / 1000;
            nPower -= 12;
            // Each remaining power doubles nNum, and whenever it passes 1000 it is divided by 1000
            // and nJinShi counts one more step. Example, nPower 22: ten doublings take 4 to 1024
            // on the eighth, which becomes 1 with nJinShi 1. The last two doublings give 2 and 4,
            // so 4 is shown followed by the letters for 1.
            while (nPower > 0)
            {
                nNum *= 2;
                nPower -= 1;
                if (nNum > 1000)
                {
                    nNum /= 1000;
                    nJinShi += 1;
                }
            }
            ShowNumBall_Base(nNum, strPath);
            char[] cAdd = Manager_Math._Instance.GetLetter(nJinShi);
            // With no letters returned, the method returns before the recentring pass, leaving the
            // digits where ShowNumBall_Base put them.
            if (cAdd == null) return;
            // Letter quads are appended after the digit quads. nSz starts at the current count, so
            // GetBallNum takes new quads from the pool.
            int nSz = m_3DNum.Count;
            nOfferCnt = cAdd.Length;
            for (var i = 0; i < nOfferCnt; i++)
            {
                MeshRenderer beSel = GetBallNum(nSz++);
                beSel.gameObject.SetActive(true);
                Texture tex = Manager_Asset._Instance.GetTex(strPath + "/" + cAdd[i]);
                if (tex == null)
                {
                    // A missing letter texture falls back to the A texture.
                    tex = Manager_Asset._Instance.GetTex(strPath + "/A");
                }
                beSel.material.SetTexture("_MainTex", tex);
                m_vSize.x = tex.width;
                m_vSize.y = tex.height;
                Vector3 vScale = new Vector3(tex.width, tex.height, 1) * fScaleToNum;
                beSel.transform.localScale = vScale;
                beSel.transform.localPosition = m_vPos;
                // Letters are packed with no fOffsetX between them.
                m_vPos.x += vScale.x;
                fWidth += vScale.x;
            }
        }
        if (m_3DNum.Count > 0)
        {
            // Recentres the row around x = 0. Positions are quad centres, so the first quad sits
            // half its own width to the right of -fWidth/2.
            float fStart = -fWidth * 0.5f + m_3DNum[0].transform.localScale.x * 0.5f;
            m_vPos = Vector3.zero;
            m_vPos.x = fStart;
            // nOfferCnt is 0 when nPower < 12, so every quad is then laid out as a digit.
            int nBegin = m_3DNum.Count - nOfferCnt;
            for (var i = 0; i < nBegin; i++)
            {
                m_3DNum[i].transform.localPosition = m_vPos;
                m_vPos.x += m_3DNum[i].transform.localScale.x + fOffsetX;
            }
            // Removes the gap after the last digit so the first letter sits directly against it.
            m_vPos.x -= fOffsetX;
            //加个千位之类的要特别处理相隔位置
            for (var i = nBegin; i < m_3DNum.Count; i++)
            {
                m_3DNum[i].transform.localPosition = m_vPos;
                m_vPos.x += m_3DNum[i].transform.localScale.x;
            }
        }
    }
    /// <summary>
    /// Like ShowNum, but also places the sprite named strPath + strOther (no slash inserted) before
    /// the digits when bForward is true, or after them otherwise. If that sprite is missing it is
    /// skipped.
    /// </summary>
    public void ShowNum_X(long Num, string strPath, string strOther, bool bForward = true)
    {
        Num = Num < 0 ? 0 : Num;
        Init();
        NumList.Clear();
        if (Num == 0)
        {
            NumList.Add(0);
        }
        else
        {
            while (Num > 0)
            {
                NumList.Add((int)( Num % 10 ));
                Num /= 10;
            }
        }

        // UI pieces are placed by their left edge starting at OffsetWidth, so OffsetWidth becomes
        // left padding.
        fWidth = OffsetWidth;
        int nIndex = 0;
        if (bForward)
        {
            Sprite spXSign = Manager_Asset._Instance.GetImage(strPath + strOther);
            if (spXSign != null)
            {
                Data_UIImage beSel = GetNumUI(nIndex++);
                beSel.UIPic.gameObject.SetActive(true);
                beSel.UIPic.sprite = spXSign;
                m_vSize.x = spXSign.rect.width;
                m_vSize.y = spXSign.rect.height;
                m_vPos = Vector3.zero;
                m_vPos.x = fWidth;
                beSel.MeRect.sizeDelta = m_vSize;
                beSel.MeRect.anchoredPosition = m_vPos;
                fWidth += m_vSize.x;
                fWidth += fOffsetX;
            }
        }

        for (int i = NumList.Count - 1; i >= 0; i--)
        {
            Data_UIImage beSel = GetNumUI(nIndex);
            beSel.UIPic.gameObject.SetActive(true);
            Sprite sp = Manager_Asset._Instance.GetImage(strPath + "/" + NumList[i]);
            if (sp == null)
            {
                sp = Manager_Asset._Instance.GetImage(strPath + "/0");
            }
            beSel.UIPic.sprite = sp;
            m_vSize.x = sp.rect.width;
            m_vSize.y = sp.rect.height;
            m_vPos = Vector3.zero;
            m_vPos.x = fWidth;
            beSel.MeRect.sizeDelta = m_vSize;
            beSel.MeRect.anchoredPosition = m_vPos;
            fWidth += m_vSize.x;
            fWidth += fOffsetX;
            nIndex++;
        }
        if (!bForward)
        {
            Sprite spXSign = Manager_Asset._Instance.GetImage(strPath + strOther);
            if (spXSign != null)
            {
                Data_UIImage beSel = GetNumUI(nIndex++);
                beSel.UIPic.gameObject.SetActive(true);
                beSel.UIPic.sprite = spXSign;
                m_vSize.x = spXSign.rect.width;
                m_vSize.y = spXSign.rect.height;
                m_vPos = Vector3.zero;
                m_vPos.x = fWidth;
                beSel.MeRect.sizeDelta = m_vSize;
                beSel.MeRect.anchoredPosition = m_vPos;
                fWidth += m_vSize.x;
                fWidth += fOffsetX;
            }
        }
        // Drops the trailing gap, then adds OffsetWidth again as right padding while keeping the
        // container's current height. Example with OffsetWidth 5, fOffsetX 2 and two digits 20
        // wide: fWidth goes 5, 27, 49, then 47, and the width becomes 52.
        fWidth -= fOffsetX;
        m_vSize = m_MeRect.sizeDelta;
        m_vSize.x = fWidth + OffsetWidth;
        if (fMinWidth > 1f)
        {
            m_vSize.x = ( m_vSize.x < fMinWidth ) ? fMinWidth : m_vSize.x;
        }
        m_MeRect.sizeDelta = m_vSize;
        // nIndex counts the sign piece too, so it is kept rather than released.
        CollectNumUI(nIndex);
    }

    public void ShowNum_Center(long Num, string strPath)
    {
        ShowNum(Num, strPath);
        // Lays out exactly as ShowNum, then resets the container's anchoredPosition to zero.
        m_MeRect.anchoredPosition = Vector3.zero;
    }
    public void ShowNum(long Num, string strPath)
    {
        Num = Num < 0 ? 0 : Num;
        Init();
        NumList.Clear();
        if (Num == 0)
        {
            NumList.Add(0);
        }
        else
        {
            while (Num > 0)
            {
                NumList.Add((int)( Num % 10 ));
                Num /= 10;
            }
        }

        fWidth = OffsetWidth;
        int nIndex = 0;

        for (int i = NumList.Count - 1; i >= 0; i--)
        {
            Data_UIImage beSel = GetNumUI(nIndex);
            beSel.UIPic.gameObject.SetActive(true);
            Sprite sp = Manager_Asset._Instance.GetImage(strPath + "/" + NumList[i]);
            if (sp == null)
            {
                sp = Manager_Asset._Instance.GetImage(strPath + "/0");
            }
            beSel.UIPic.sprite = sp;
            m_vSize.x = sp.rect.width;
            m_vSize.y = sp.rect.height;
            m_vPos = Vector3.zero;
            m_vPos.x = fWidth;
            beSel.MeRect.sizeDelta = m_vSize;
            beSel.MeRect.anchoredPosition = m_vPos;
            fWidth += m_vSize.x;
            fWidth += fOffsetX;
            nIndex++;
        }

        fWidth -= fOffsetX;
        // m_vSize is reloaded from the container so that only its width changes.
        m_vSize = m_MeRect.sizeDelta;
        m_vSize.x = fWidth + OffsetWidth;
        if (fMinWidth > 1f)
        {
            m_vSize.x = ( m_vSize.x < fMinWidth ) ? fMinWidth : m_vSize.x;
        }
        m_MeRect.sizeDelta = m_vSize;
        // This layout draws only digits, so NumList.Count equals the number of pieces used.
        CollectNumUI(NumList.Count);
    }
    public void ShowNumByStep(long Num, string strPath)
    {
        Num = Num < 0 ? 0 : Num;
        Init();
        NumList.Clear();

        int nType = 0;

        if (Num == 0)
        {
            NumList.Add(0);
        }
        else
        {
            // Shortens large values by truncation. From 1,000,000,000 up the value is divided by
            // 1e9 and followed by the /A sprite; from 1,000,000 up it is divided by 1e6 and
            // followed by the /M sprite. For example, 2,750,000 shows 2 then M.
            if (Num >= 1000000000)
            {
                nType = 2;
                Num /= 1000000000;
            }
            else if (Num >= 1000000)
            {
                nType = 1;
                Num /= 1000000;
            }
            NumList.Clear();
            while (Num > 0)
            {
                NumList.Add((int)( Num % 10 ));
                Num /= 10;
            }
        }
        fWidth = OffsetWidth;
        int nIndex = 0;
        for (int i = NumList.Count - 1; i >= 0; i--)
        {
            Data_UIImage beSel = GetNumUI(nIndex);
            beSel.UIPic.gameObject.SetActive(true);
            Sprite sp = Manager_Asset._Instance.GetImage(strPath + "/" + NumList[i]);
            if (sp == null)
            {
                sp = Manager_Asset._Instance.GetImage(strPath + "/0");
            }
            beSel.UIPic.sprite = sp;
            m_vSize.x = sp.rect.width;
            m_vSize.y = sp.rect.height;
            m_vPos = Vector3.zero;
            m_vPos.x = fWidth;
            beSel.MeRect.sizeDelta = m_vSize;
            beSel.MeRect.anchoredPosition = m_vPos;
            fWidth += m_vSize.x;
            fWidth += fOffsetX;
            nIndex++;
        }
        if (nType == 1)
        {
            Sprite spOther = Manager_Asset._Instance.GetImage(strPath + "/M");
            // A missing suffix sprite is skipped, leaving only the shortened digits.
            if (spOther != null)
            {
                Data_UIImage beSel = GetNumUI(nIndex++);
                beSel.UIPic.gameObject.SetActive(true);
                beSel.UIPic.sprite = spOther;
                m_vSize.x = spOther.rect.width;
                m_vSize.y = spOther.rect.height;
                m_vPos = Vector3.zero;
                m_vPos.x = fWidth;
                beSel.MeRect.sizeDelta = m_vSize;
                beSel.MeRect.anchoredPosition = m_vPos;
                fWidth += m_vSize.x;
                fWidth += fOffsetX;
            }
        }
        else if (nType == 2)
        {
            Sprite spOther = Manager_Asset._Instance.GetImage(strPath + "/A");
            if (spOther != null)
            {
                Data_UIImage beSel = GetNumUI(nIndex++);
                beSel.UIPic.gameObject.SetActive(true);
                beSel.UIPic.sprite = spOther;
                m_vSize.x = spOther.rect.width;
                m_vSize.y = spOther.rect.height;
                m_vPos = Vector3.zero;
                m_vPos.x = fWidth;
                beSel.MeRect.sizeDelta = m_vSize;
                beSel.MeRect.anchoredPosition = m_vPos;
                fWidth += m_vSize.x;
                fWidth += fOffsetX;
            }
        }
        fWidth -= fOffsetX;
        m_vSize = m_MeRect.sizeDelta;
        m_vSize.x = fWidth + OffsetWidth;
        if (fMinWidth > 1f)
        {
            m_vSize.x = ( m_vSize.x < fMinWidth ) ? fMinWidth : m_vSize.x;
        }
        m_MeRect.sizeDelta = m_vSize;
        CollectNumUI(nIndex);
    }
    void CollectNumUI(int Cnt)
    {
        for (int i = Cnt; i < m_NumList.Count; i++)
        {
            Manager_BackUP._Instance.CollectImage(m_NumList[i]);
            m_NumList.RemoveAt(i--);
        }
    }
    Data_UIImage GetNumUI(int Index)
    {
        // Same reuse-then-pool rule as GetBallNum, but for UI images, which are kept at scale one.
        if (Index < m_NumList.Count)
        {
            return m_NumList[Index];
        }
        else
        {
            Data_UIImage beBack = Manager_BackUP._Instance.GetFreeImage();
            beBack.UIPic.transform.SetParent(transform);
            beBack.UIPic.transform.localScale = Vector3.one;
            beBack.UIPic.transform.localEulerAngles = Vector3.zero;
            m_NumList.Add(beBack);
            return beBack;
        }
    }

    void Update()
    {
        if (bTest)
        {
            bTest = false;
            ShowNum_Center(TestNum, strNumPath);
        }
    }
}
