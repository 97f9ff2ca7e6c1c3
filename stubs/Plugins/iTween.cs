// Stand-in for the iTween plug-in: ScaleFrom, ScaleTo, MoveTo and Stop. The static calls add an iTween
// component to the target, which runs its tweens in Update over Time.deltaTime with the named ease.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
    }

    public enum LoopType { none, loop, pingPong }

    class Tween
    {
        public bool bMove;
        public Vector3 vFrom, vTo;
        public float fTime, fElapsed;
        public EaseType Ease;
        public LoopType Loop;
        public string strComplete;
        public GameObject CompleteTarget;
    }

    private readonly List<Tween> m_Tweens = new List<Tween>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 vHad = target.transform.localScale;
        target.transform.localScale = GetVector(args, "scale", vHad);
        Launch(target, args, false, vHad);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false, GetVector(args, "scale", target.transform.localScale));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, true, GetVector(args, "position", target.transform.position));
    }

    public static void Stop(GameObject target)
    {
        iTween tw = target.GetComponent<iTween>();
        if (tw != null) tw.m_Tweens.Clear();
    }

    static object Arg(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }

    // The vector under key, else the current value with the axes "x", "y", "z" that are given.
    static Vector3 GetVector(Hashtable args, string key, Vector3 vCur)
    {
        object v = Arg(args, key);
        // Only a Vector3 is accepted under "position" or "scale" here. The real iTween also takes
        // a Transform for these keys, which this cast rejects with an exception.
        if (v != null) return (Vector3)v;
        object x = Arg(args, "x"), y = Arg(args, "y"), z = Arg(args, "z");
        if (x != null) vCur.x = Convert.ToSingle(x);
        if (y != null) vCur.y = Convert.ToSingle(y);
        if (z != null) vCur.z = Convert.ToSingle(z);
        return vCur;
    }

    /// <summary>
    /// Only time, easetype, looptype, oncomplete and oncompletetarget are read. Other iTween keys,
    /// such as delay, islocal and oncompleteparams, are ignored, so a delayed tween starts at once
    /// and MoveTo always sets the world position.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, bool bMove, Vector3 vTo)
    {
        Tween tw = new Tween { bMove = bMove, vTo = vTo, fTime = 1, Ease = EaseType.easeOutExpo };
        tw.vFrom = bMove ? target.transform.position : target.transform.localScale;
        object v;
        if ((v = Arg(args, "time")) != null) tw.fTime = Convert.ToSingle(v);
        if ((v = Arg(args, "easetype")) != null) tw.Ease = v is EaseType ? (EaseType)v : (EaseType)Enum.Parse(typeof(EaseType), v.ToString());
        if ((v = Arg(args, "looptype")) != null) tw.Loop = v is LoopType ? (LoopType)v : (LoopType)Enum.Parse(typeof(LoopType), v.ToString());
        tw.strComplete = Arg(args, "oncomplete") as string;
        tw.CompleteTarget = (Arg(args, "oncompletetarget") as GameObject) ?? target;

        iTween comp = target.GetComponent<iTween>();
        if (comp == null) comp = target.AddComponent<iTween>();
        comp.m_Tweens.RemoveAll(t => t.bMove == bMove);
        comp.m_Tweens.Add(tw);
    }

    void Update()
    {
        foreach (Tween tw in m_Tweens.ToArray())
        {
            if (!m_Tweens.Contains(tw)) continue;
            tw.fElapsed += Time.deltaTime;
            bool bEnd = tw.fTime <= 0 || tw.fElapsed >= tw.fTime;
            if (bEnd && tw.Loop != LoopType.none)
            {
                Apply(tw, tw.vTo);
                tw.fElapsed = tw.fTime > 0 ? tw.fElapsed % tw.fTime : 0;
                if (tw.Loop == LoopType.pingPong) { Vector3 v = tw.vFrom; tw.vFrom = tw.vTo; tw.vTo = v; }
                continue;
            }
            if (!bEnd)
            {
                Apply(tw, tw.vFrom + (tw.vTo - tw.vFrom) * Ease(tw.Ease, tw.fElapsed / tw.fTime));
                continue;
            }
            Apply(tw, tw.vTo);
            m_Tweens.Remove(tw);
            if (tw.strComplete != null && tw.CompleteTarget != null)
                tw.CompleteTarget.SendMessage(tw.strComplete, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Apply(Tween tw, Vector3 v)
    {
        if (tw.bMove) transform.position = v;
        else transform.localScale = v;
    }

    // Robert Penner's easing equations on t in 0..1: the "in" curves, the "out" and "in-out" ones made from them.
    static float Ease(EaseType type, float t)
    {
        if (type == EaseType.linear) return t;
        if (type == EaseType.spring)
            return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        string name = type.ToString();
        string family = name.StartsWith("easeInOut") ? name.Substring(9) : name.StartsWith("easeOut") ? name.Substring(7) : name.Substring(6);
        if (name.StartsWith("easeInOut"))
            return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
        if (name.StartsWith("easeOut"))
            return 1 - In(family, 1 - t);
        return In(family, t);
    }

    static float In(string family, float t)
    {
        switch (family)
        {
            case "Quad": return t * t;
            case "Cubic": return t * t * t;
            case "Quart": return t * t * t * t;
            case "Quint": return t * t * t * t * t;
            case "Sine": return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case "Expo": return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
            case "Circ": return 1 - Mathf.Sqrt(1 - t * t);
            case "Back": return t * t * (2.70158f * t - 1.70158f);
            case "Elastic": return t <= 0 ? 0 : t >= 1 ? 1 : -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.075f) * 2 * Mathf.PI / 0.3f);
            default: return 1 - OutBounce(1 - t);
        }
    }

    static float OutBounce(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
