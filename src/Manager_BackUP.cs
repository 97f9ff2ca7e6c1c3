/*
 * Keeps four pools of reusable objects: effects per Type_Obj, rings, 3D ball digits and UI digits.
 * A get returns the oldest collected object if one is waiting, otherwise it instantiates a prefab
 * from Resources/Pool. Collecting deactivates the object and queues it. A reused object comes back
 * still inactive, while a new one keeps the prefab's state, so callers must set active state and
 * placement themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Pools of effects, rings, 3D digits and UI digits: what is taken back is hidden and handed out again.
public class Manager_BackUP : MonoBehaviour
{
    private static Manager_BackUP _meInstance;
    public static Manager_BackUP _Instance { get { return _meInstance; } }
    private Dictionary<Type_Obj, Queue<Delay_Time>> m_EffectList = new Dictionary<Type_Obj, Queue<Delay_Time>>();
    private Queue<Transform> m_RingList = new Queue<Transform>();
    private Queue<MeshRenderer> m_BallNumList = new Queue<MeshRenderer>();
    private Queue<Data_UIImage> m_ImageList = new Queue<Data_UIImage>();

    void Awake()
    {
        _meInstance = this;
    }

    private GameObject NewObj(string strPath)
    {
        return Instantiate(Resources.Load("Pool/" + strPath) as GameObject);
    }

    public Delay_Time GetEffectObj(Type_Obj type)
    {
        Delay_Time effect = null;
        // An effect queue is created only by CollectEffect, so the first request for a type always
        // instantiates. The prefab path is the member name, such as Pool/Type_Gold.
        if (m_EffectList.ContainsKey(type) && m_EffectList[type].Count > 0)
            effect = m_EffectList[type].Dequeue();
        else
            effect = NewObj(type.ToString()).GetComponent<Delay_Time>();
        // MeType is set on both paths, so a new and a reused effect both carry the type they were
        // requested as.
        effect.MeType = type;
        return effect;
    }

    public void CollectEffect(Type_Obj type, Delay_Time effect)
    {
        effect.gameObject.SetActive(false);
        if (!m_EffectList.ContainsKey(type))
            m_EffectList.Add(type, new Queue<Delay_Time>());
        m_EffectList[type].Enqueue(effect);
    }

    public Transform GetRing()
    {
        return m_RingList.Count > 0 ? m_RingList.Dequeue() : NewObj("Ring").transform;
    }

    public void CollectRing(Transform ring)
    {
        ring.gameObject.SetActive(false);
        m_RingList.Enqueue(ring);
    }

    public MeshRenderer GetFreeBallNum()
    {
        return m_BallNumList.Count > 0 ? m_BallNumList.Dequeue() : NewObj("BallNum").GetComponent<MeshRenderer>();
    }

    public void CollectBallNum(MeshRenderer num)
    {
        num.gameObject.SetActive(false);
        m_BallNumList.Enqueue(num);
    }

    public Data_UIImage GetFreeImage()
    {
        if (m_ImageList.Count > 0)
            return m_ImageList.Dequeue();
        // A new UI digit is built from Pool/UINum, and its Image and RectTransform are stored in a
        // Data_UIImage. Nothing is parented here.
        GameObject obj = NewObj("UINum");
        Data_UIImage image = new Data_UIImage();
        image.UIPic = obj.GetComponent<Image>();
        image.MeRect = obj.GetComponent<RectTransform>();
        return image;
    }

    public void CollectImage(Data_UIImage image)
    {
        image.UIPic.gameObject.SetActive(false);
        m_ImageList.Enqueue(image);
    }
}
