// Stand-in for the Unity player loop: the scene, activation and messages, the frame with its fixed
// steps, coroutines and invokes, Instantiate/Destroy, and the host's side (input, clicks, dumps)
// that the player program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated Unity player loop for the player program and the tests. LoadScene builds
    /// root objects from a layout file, and activation wakes components with Awake, OnEnable and a
    /// queued Start. Each Frame then runs, in order, posted actions, touch input, pending Starts,
    /// fixed steps with physics, Update, component engine updates, invokes, coroutines,
    /// end-of-frame coroutines and deferred destroys. Static lists shared by all these methods hold
    /// the roots, pending starts, destroys, posted actions and touch events. Host-side helpers
    /// resolve paths with "#n" indices so they can click objects, send messages and dump the
    /// visible tree.
    /// </summary>
    public static class Host
    {
        public static string AssetsPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "PersistentData");
        public static bool QuitRequested;
        public static event Action<LogType, string> LogMessage;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
        static readonly Queue<Action> s_Posted = new Queue<Action>();
        static readonly Queue<Touch> s_TouchEvents = new Queue<Touch>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static bool s_Initialized;
        internal static float s_Time, s_FixedTime, s_DeltaTime = 1f / 60f;
        internal static int s_Frame;
        internal static bool s_InFixed;
        internal static Touch s_Touch;
        internal static int s_TouchCount;

        public static float Time { get { return s_Time; } }
        public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }

        internal static void Log(LogType type, string msg)
        {
            Console.WriteLine(type == LogType.Log ? msg : type + ": " + msg);
            LogMessage?.Invoke(type, msg);
        }

        // ---- scene bookkeeping ----
        internal static void AddRoot(GameObject go)
        {
            if (!go.m_InScene) SetInScene(go, true);
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static List<Transform> RootList(GameObject go)
        {
            // Sibling order of roots; a fresh list each time is enough for the scripts' use.
            return s_Roots.Select(r => r.transform).ToList();
        }
        internal static void SetInScene(GameObject go, bool inScene)
        {
            go.m_InScene = inScene;
            foreach (Transform c in go.transform.m_Children) SetInScene(c.gameObject, inScene);
        }
        internal static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject r in s_Roots.ToArray()) Collect(r.transform, all);
            return all;
        }
        static void Collect(Transform t, List<GameObject> all)
        {
            if (t.m_Destroyed) return;
            all.Add(t.gameObject);
            foreach (Transform c in t.m_Children) Collect(c, all);
        }
        internal static List<Component> ActiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in AllObjects())
                if (go.activeInHierarchy) foreach (Component c in go.m_Components) if (!c.m_Destroyed) list.Add(c);
            return list;
        }

        internal static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in AllObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.transform.m_Parent != null) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- activation and messages ----
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go.transform);
            else if (was && !now) Deactivate(go.transform);
        }
        static void Activate(Transform t)
        {
            if (!t.gameObject.m_ActiveSelf) return;
            foreach (Component c in t.gameObject.m_Components.ToArray()) Wake(c);
            foreach (Transform c in t.m_Children.ToArray()) Activate(c);
        }
        static void Deactivate(Transform t)
        {
            if (!t.gameObject.m_ActiveSelf) return;
            foreach (Component c in t.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken) { mb.StopAllCoroutines(); Call(mb, "OnDisable", null, false); }
            foreach (Transform c in t.m_Children.ToArray()) Deactivate(c);
        }
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake", null, false);
                if (!mb.m_Started && !s_PendingStart.Contains(mb)) s_PendingStart.Add(mb);
            }
            // OnEnable here depends only on the object being active in the hierarchy, not on the
            // behaviour's enabled flag, whereas Unity skips OnEnable for a disabled behaviour.
            if (mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            s_Methods[key] = m;
            return m;
        }
        internal static bool Call(MonoBehaviour mb, string method, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), method);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object a = arg;
                if (ps.Length == 1 && a is string s && ps[0].ParameterType != typeof(string) && ps[0].ParameterType.IsPrimitive)
                    a = Convert.ChangeType(s, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                // The return value is dropped, so a Start declared to return IEnumerator never
                // runs its body here, whereas Unity runs such a Start as a coroutine.
                m.Invoke(mb, ps.Length == 0 ? null : new[] { a });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
        static void Broadcast(string method)
        {
            foreach (Component c in ActiveComponents())
                if (c is MonoBehaviour mb && mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy && mb.m_Started) Call(mb, method, null, false);
        }

        // ---- coroutines ----
        internal static void Step(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_WaitUntil = -1; co.m_EndOfFrame = false; co.m_Waiting = null;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.m_Done = true; co.m_Owner.m_Coroutines.Remove(co); return; }
            object cur = co.m_Routine.Current;
            co.m_Frame = s_Frame;
            if (cur is WaitForSeconds w) co.m_WaitUntil = s_Time + w.m_Seconds;
            else if (cur is WaitForEndOfFrame) co.m_EndOfFrame = true;
            else if (cur is AsyncOperation || cur is Coroutine) co.m_Waiting = cur;
            else if (cur is IEnumerator inner) co.m_Waiting = co.m_Owner.StartCoroutine(inner);
        }
        static bool Ready(Coroutine co)
        {
            if (co.m_Done || co.m_EndOfFrame || co.m_Frame >= s_Frame) return false;
            if (co.m_Waiting is AsyncOperation op) return op.isDone;
            if (co.m_Waiting is Coroutine inner) return inner.m_Done;
            return co.m_WaitUntil < 0 || s_Time >= co.m_WaitUntil;
        }

        // ---- the frame ----
        public static void Frame()
        {
            s_Frame++;
            while (s_Posted.Count > 0) s_Posted.Dequeue()();
            if (s_TouchEvents.Count > 0) { s_Touch = s_TouchEvents.Dequeue(); s_TouchCount = 1; }
            else if (s_TouchCount > 0)
            {
                if (s_Touch.phase == TouchPhase.Ended) s_TouchCount = 0;
                else s_Touch.phase = TouchPhase.Stationary;
            }
            // Every frame advances time by exactly 1/60 s, whatever the wall clock shows, so 60
            // frames make one second of Time, whereas Unity measures the real time that has
            // passed.
            s_DeltaTime = 1f / 60f;
            s_Time += s_DeltaTime;
            RunStarts();
            while (s_FixedTime + UnityEngine.Time.fixedDeltaTime <= s_Time + 1e-5f)
            {
                s_FixedTime += UnityEngine.Time.fixedDeltaTime;
                s_InFixed = true;
                Broadcast("FixedUpdate");
                Physics.Simulate(UnityEngine.Time.fixedDeltaTime);
                s_InFixed = false;
            }
            Broadcast("Update");
            List<Component> active = ActiveComponents();
            foreach (Component c in active) if (!c.m_Destroyed) c.EngineUpdate();
            foreach (Component c in active)
                if (c is MonoBehaviour mb && !mb.m_Destroyed) RunInvokes(mb);
            foreach (Component c in active)
                if (c is MonoBehaviour mb) foreach (Coroutine co in mb.m_Coroutines.ToArray()) if (Ready(co)) Step(co);
            foreach (Component c in active)
                if (c is MonoBehaviour mb) foreach (Coroutine co in mb.m_Coroutines.ToArray()) if (co.m_EndOfFrame && !co.m_Done) Step(co);
            RunDestroys();
        }
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_PendingStart.ToArray())
            {
                if (mb.m_Destroyed) { s_PendingStart.Remove(mb); continue; }
                if (!mb.gameObject.activeInHierarchy || !mb.enabled) continue;
                s_PendingStart.Remove(mb);
                mb.m_Started = true;
                Call(mb, "Start", null, false);
            }
        }
        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (KeyValuePair<string, float[]> inv in mb.m_Invokes.ToArray())
            {
                if (inv.Value[0] > s_Time) continue;
                if (inv.Value[1] < 0) mb.m_Invokes.Remove(inv); else inv.Value[0] += Math.Max(inv.Value[1], 1e-4f);
                Call(mb, inv.Key, null, false);
            }
        }
        public static void Run(float seconds)
        {
            float end = s_Time + seconds - 1e-4f;
            while (s_Time < end && !QuitRequested) Frame();
        }
        public static void Post(Action a) { s_Posted.Enqueue(a); }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            s_Destroy.Add(new KeyValuePair<Object, float>(obj, s_Time + t));
        }
        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in s_Destroy.ToArray())
            {
                if (d.Value > s_Time) continue;
                s_Destroy.Remove(d);
                DestroyNow(d.Key);
            }
        }
        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go.transform);
                Kill(go.transform);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else s_Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (c.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
                    Call(mb, "OnDestroy", null, false);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        static void Kill(Transform t)
        {
            foreach (Transform c in t.m_Children.ToArray()) Kill(c);
            foreach (Component c in t.gameObject.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy", null, false);
                c.m_Destroyed = true;
            }
            t.gameObject.m_Destroyed = true;
        }

        // ---- scene load and unload ----
        static void Init()
        {
            if (s_Initialized) return;
            s_Initialized = true;
            foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    AssemblyName an = AssemblyName.GetAssemblyName(dll);
                    if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == an.Name)) continue;
                    Assembly.Load(an);
                }
                catch (Exception) { }
            }
            // Every RuntimeInitializeOnLoadMethod runs once, before the first scene loads,
            // whatever load type its attribute names, whereas Unity runs each one at the point its
            // load type sets.
            foreach (Type t in Layout.ScriptTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) m.Invoke(null, null);
        }
        public static void LoadScene(string name)
        {
            Init();
            Unload();
            // Time and the frame count restart at zero on every scene load, and the scene is built
            // and awoken before LoadScene returns, whereas Unity keeps Time.time running and
            // finishes the load on a later frame.
            s_Time = s_FixedTime = 0; s_Frame = 0;
            QuitRequested = false;
            List<GameObject> roots = Layout.Load(Path.Combine(AssetsPath, "Scenes", name + ".layout"));
            foreach (GameObject r in roots) { SetInScene(r, true); s_Roots.Add(r); }
            foreach (GameObject r in roots) if (r.activeInHierarchy) Activate(r.transform);
        }
        public static void Unload()
        {
            foreach (GameObject r in s_Roots.ToArray()) if (r.activeInHierarchy) Deactivate(r.transform);
            foreach (GameObject r in s_Roots.ToArray()) Kill(r.transform);
            s_Roots.Clear();
            s_PendingStart.Clear();
            s_Destroy.Clear();
            s_Posted.Clear();
            s_TouchEvents.Clear();
            s_TouchCount = 0;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            GameObject src = original is GameObject g ? g : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src.transform, map);
            foreach (KeyValuePair<Object, Object> p in map.ToArray())
                if (p.Key is Component c) Layout.CopyFields(c, (Component)p.Value, map);
            copy.name = src.name + "(Clone)";
            if (pos.HasValue) copy.transform.position = pos.Value;
            if (rot.HasValue) copy.transform.rotation = rot.Value;
            AddRoot(copy);
            if (copy.activeInHierarchy) Activate(copy.transform);
            return map[original];
        }
        static GameObject CopyTree(Transform t, Dictionary<Object, Object> map)
        {
            GameObject src = t.gameObject;
            GameObject go = new GameObject(src.name, t is RectTransform);
            go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[t] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in t.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = CopyTree(child, map);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        // A host path is GameObject.Find's, where "Name#2" takes the third active child of that name.
        public static GameObject Resolve(string path)
        {
            string[] parts = path.Split('/');
            int first = Array.FindIndex(parts, p => p.Contains('#'));
            if (first < 0) return Find(path);
            GameObject cur = first == 0 ? null : Find(string.Join("/", parts.Take(first)));
            if (first > 0 && cur == null) return null;
            for (int i = first; i < parts.Length; i++)
            {
                int hash = parts[i].IndexOf('#');
                string name = hash < 0 ? parts[i] : parts[i].Substring(0, hash);
                int index = hash < 0 ? 0 : int.Parse(parts[i].Substring(hash + 1));
                IEnumerable<Transform> pool = cur != null ? cur.transform.m_Children : s_Roots.Select(r => r.transform);
                Transform t = pool.Where(c => c.gameObject.name == name && c.gameObject.activeInHierarchy).ElementAtOrDefault(index);
                if (t == null) return null;
                cur = t.gameObject;
            }
            return cur;
        }

        // ---- the host's input ----
        public static void TouchDown(float x, float y) { s_TouchEvents.Enqueue(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) }); }
        public static void TouchMove(float x, float y) { s_TouchEvents.Enqueue(new Touch { phase = TouchPhase.Moved, position = new Vector2(x, y) }); }
        public static void TouchUp()
        {
            Vector2 last = s_TouchEvents.Count > 0 ? s_TouchEvents.Last().position : s_Touch.position;
            s_TouchEvents.Enqueue(new Touch { phase = TouchPhase.Ended, position = last });
        }

        // A pointer click as the event system sends it: down, up, click, each to the nearest handler upward.
        public static bool Click(string path)
        {
            GameObject go = Resolve(path);
            if (go == null) { Debug.LogError("click: no active object " + path); return false; }
            PointerEventData e = new PointerEventData();
            Execute<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            Execute<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            Execute<IPointerClickHandler>(go, h => h.OnPointerClick(e));
            return true;
        }
        static void Execute<T>(GameObject go, Action<T> act)
        {
            for (Transform t = go.transform; t != null; t = t.m_Parent)
            {
                T[] hs = t.gameObject.GetComponents<T>();
                if (hs.Length == 0) continue;
                foreach (T h in hs)
                {
                    if (h is Behaviour b && (!b.enabled || !b.gameObject.activeInHierarchy)) continue;
                    try { act(h); } catch (Exception ex) { Debug.LogException(ex); }
                }
                // The search stops at the first object upward that has any handler of the type,
                // even when all of those handlers are disabled or inactive, whereas Unity's event
                // system passes over such an object and keeps looking higher up.
                return;
            }
        }
        public static bool SendMessage(string path, string method, string arg = null)
        {
            GameObject go = Resolve(path);
            if (go == null) { Debug.LogError("send: no active object " + path); return false; }
            go.SendMessage(method, arg);
            return true;
        }

        // Active objects under path (all roots without it), one a line, indented, with what they show.
        public static string Dump(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(path)) { foreach (GameObject r in s_Roots.ToArray()) DumpTree(r.transform, 0, sb); }
            else
            {
                GameObject go = Resolve(path);
                if (go == null) return "dump: no active object " + path + "\n";
                DumpTree(go.transform, 0, sb);
            }
            return sb.ToString();
        }
        static void DumpTree(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                if (c is UI.Text text) sb.Append(" text=\"").Append(text.text).Append('"');
                if (c is UI.InputField input) sb.Append(" input=\"").Append(input.text).Append('"');
                if (c is UI.Image img) sb.Append(" sprite=").Append(img.sprite != null ? img.sprite.name : "-").Append(" fill=").Append(img.fillAmount.ToString("0.##"));
                if (c is Renderer r && r.sharedMaterial != null && r.sharedMaterial.mainTexture != null) sb.Append(" tex=").Append(r.sharedMaterial.mainTexture.name);
                if (c is UI.Graphic g && g.color.a != 1f) sb.Append(" alpha=").Append(Mathf.F(Mathf.Clamp01(g.color.a), "0.##"));
            }
            sb.Append(" pos=").Append(t.position);
            if (t.localEulerAngles != Vector3.zero) sb.Append(" rot=").Append(t.localEulerAngles);
            if (t.localScale != Vector3.one) sb.Append(" scale=").Append(t.localScale);
            sb.Append('\n');
            foreach (Transform c in t.m_Children.ToArray()) DumpTree(c, depth + 1, sb);
        }
    }
}
