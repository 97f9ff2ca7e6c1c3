/*
 * A lazily created singleton holding two lookup tables: suffix letters for large-number display,
 * and Unity layer indices. The first _Instance access builds both tables in InitLetter, so that
 * access must happen where LayerMask.NameToLayer can be called. It also maps a power value to a
 * level from 1 to 10.
 */
using System.Collections.Generic;
using UnityEngine;

//管理大数数值
public class Manager_Math
{
    static private Manager_Math _meInstance;
    private List<char[]> m_LetterList = new List<char[]>();
    private Vector3[] m_WallDir = new Vector3[4] { Vector3.forward*-1, Vector3.forward , Vector3.left*-1, Vector3.left};

    private int[] m_Layer = new int[5];
    public static Manager_Math _Instance
    {
        get
        {
            if (_meInstance == null)
            {
                _meInstance = new Manager_Math();
                _meInstance.InitLetter();
            }
            return _meInstance;
        }
    }

    //AA..AZ
    //BA..BZ
    //ZA..ZZ
    private void InitLetter()
    {
        // Order is K, M, B, T, then the other 22 letters from A to Z, then the 676 pairs AA to ZZ,
        // 702 entries in all. Index 0 is K, index 4 is A and index 26 is AA.
        List<char[]> FirstList = new List<char[]>();
        FirstList.Add(new char[] { 'K' });
        FirstList.Add(new char[] { 'M' });
        FirstList.Add(new char[] { 'B' });
        FirstList.Add(new char[] { 'T' });
        for (int i = 0; i < FirstList.Count; i++)
        {
            m_LetterList.Add(FirstList[i]);
        }
        for (char i = 'A'; i <= 'Z'; i++)
        {
            if (i == 'K') continue;
            if (i == 'M') continue;
            if (i == 'B') continue;
            if (i == 'T') continue;

            m_LetterList.Add(new char[] { i });
        }

        for (char i = 'A'; i <= 'Z'; i++)
        {
            for (char j = 'A'; j <= 'Z'; j++)
            {
                m_LetterList.Add(new char[] { i, j });
            }
        }
        // The order must match Layer_Object, because GetLayer indexes this array with the enum
        // cast to int. NameToLayer gives -1 for a layer name that is not defined.
        m_Layer[0] = LayerMask.NameToLayer("Ball");
        m_Layer[1] = LayerMask.NameToLayer("Wall");
        m_Layer[2] = LayerMask.NameToLayer("UI");
        m_Layer[3] = LayerMask.NameToLayer("Ground");
        m_Layer[4] = LayerMask.NameToLayer("Wall_1");

    }

    public char[] GetLetter(int nIndex)
    {
        // Any index above 701 gives null.
        if (nIndex > m_LetterList.Count - 1)
        {
            return null;
        }
        return m_LetterList[nIndex];
    }

    public int GetLayer(Layer_Object emLayer)
    {
        if (emLayer == Layer_Object.Max)
        {
            return -1;
        }
        return m_Layer[(int)emLayer];
    }

    public int GetBallLV(int nPower)
    {
        if (nPower<=0)
        {
            return 1;
        }
        // Maps power to the range 1..10 in a cycle: 7 gives 7, 20 gives 10 and 23 gives 3. Zero or
        // a negative value gives 1.
        int nLv = nPower %10;
        if (nLv ==0)
        {
            nLv = 10;
        }
        return nLv;
    }
    public int GetMaterIndex(int nPower)
    {
        // Like GetBallLV but without the clamp for zero or less: 0 gives 10, and -3 gives -3
        // because C# remainder keeps the sign.
        int nLv = nPower % 10;
        if (nLv == 0)
        {
            nLv = 10;
        }
        return nLv;
    }
}
