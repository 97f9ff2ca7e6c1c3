/*
 * Loads textures, sprites and materials from Resources on first request and caches each result by
 * name. Null is cached too, so a missing asset is not searched for again. Awake registers the
 * instance as the shared one, so _Instance is null before that. A material uses the Standard
 * shader with a cached texture, and is null when that texture is missing.
 */
using System.Collections.Generic;
using UnityEngine;

// Loads art from Resources by name and keeps it; a name without art gives null.
public class Manager_Asset : MonoBehaviour
{
    private static Manager_Asset _meInstance;
    public static Manager_Asset _Instance { get { return _meInstance; } }
    private Dictionary<string, Texture> m_TexList = new Dictionary<string, Texture>();
    private Dictionary<string, Sprite> m_ImageList = new Dictionary<string, Sprite>();
    private Dictionary<string, Material> m_MaterList = new Dictionary<string, Material>();

    void Awake()
    {
        _meInstance = this;
    }

    public Texture GetTex(string strName)
    {
        if (!m_TexList.ContainsKey(strName))
            m_TexList.Add(strName, Resources.Load(strName) as Texture);
        return m_TexList[strName];
    }

    public Sprite GetImage(string strName)
    {
        if (!m_ImageList.ContainsKey(strName))
            m_ImageList.Add(strName, Resources.Load<Sprite>(strName));
        return m_ImageList[strName];
    }

    public bool IsHaveImage(string strName)
    {
        return GetImage(strName) != null;
    }

    public Material GetMaterByID(int id, int nIndex)
    {
        return GetMaterByName(id.ToString(), nIndex);
    }

    // The material carries the texture "<name>/<index + 1>".
    public Material GetMaterByName(string strName, int nIndex)
    {
        // For example, GetMaterByID(3, 0) uses the key "3/1", which is also the Resources path of
        // the texture.
        string strKey = strName + "/" + (nIndex + 1);
        if (!m_MaterList.ContainsKey(strKey))
        {
            Texture tex = GetTex(strKey);
            Material mat = null;
            if (tex != null)
            {
                mat = new Material(Shader.Find("Standard"));
                mat.mainTexture = tex;
            }
            m_MaterList.Add(strKey, mat);
        }
        return m_MaterList[strKey];
    }
}
