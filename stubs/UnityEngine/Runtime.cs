// Stand-in for Unity's runtime services: Time, Screen, Input, Application, Debug, Random, LayerMask,
// Resources with its assets (TextAsset, Texture, Sprite, Material), renderers, Camera, AudioSource
// and Animator. Nothing is drawn or played: state is kept so scripts and the host can read it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(LogType.Log, Str(message)); }
        public static void LogWarning(object message) { Host.Log(LogType.Warning, Str(message)); }
        public static void LogError(object message) { Host.Log(LogType.Error, Str(message)); }
        public static void LogException(Exception e) { Host.Log(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        // Lines and rays are drawn in the editor's scene view only.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        static string Str(object o) { return o == null ? "Null" : Convert.ToString(o, CultureInfo.InvariantCulture); }
    }

    public static class Time
    {
        public static float time { get { return Host.s_InFixed ? Host.s_FixedTime : Host.s_Time; } }
        public static float deltaTime { get { return Host.s_InFixed ? fixedDeltaTime : Host.s_DeltaTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get { return Host.s_Frame; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that code may overwrite; Unity instead reports the current display
        /// or window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }
    public static class Input
    {
        public static int touchCount { get { return Host.s_TouchCount; } }
        /// <summary>
        /// The index is ignored and the single stored touch is returned for every index; Unity
        /// throws for an index outside the touches.
        /// </summary>
        public static Touch GetTouch(int index) { return Host.s_Touch; }
        public static Vector3 mousePosition { get { return Host.s_Touch.position; } }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; }
        }
        /// <summary>
        /// Only logs and raises a flag for the host to act on; Unity closes the player itself.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
    }

    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        public static int Range(int min, int max) { return min >= max ? min : s_Rng.Next(min, max); }
        /// <summary>
        /// NextDouble never gives 1, so max is never returned here and value stays below 1, whereas
        /// Unity's float Range and value include their upper bound.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }
        public static float value { get { return (float)s_Rng.NextDouble(); } }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> s_Layers;
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        static Dictionary<string, int> Layers()
        {
            if (s_Layers != null) return s_Layers;
            s_Layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
            string file = Path.Combine(Host.AssetsPath, "TagManager.txt");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Trim().Split(new[] { ' ' }, 3);
                    if (p.Length == 3 && p[0] == "layer") s_Layers[p[2]] = int.Parse(p[1]);
                }
            return s_Layers;
        }
        public static int NameToLayer(string name) { return Layers().TryGetValue(name, out int l) ? l : -1; }
        public static string LayerToName(int layer) { return Layers().FirstOrDefault(p => p.Value == layer).Key ?? ""; }
        public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public class TextAsset : Object
    {
        byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, name = texture != null ? texture.name : "" };
        }
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
    public class Material : Object
    {
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; name = source.name;
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }
        internal Material(Texture tex) { mainTexture = tex; name = tex != null ? tex.name : ""; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
            string basePath = Path.Combine(Host.AssetsPath, "Resources", path);
            Object o = null;
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(basePath + ".layout"))
            {
                GameObject go = Layout.Load(basePath + ".layout")[0];
                o = go;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(basePath + ".txt") || File.Exists(basePath + ".json") || File.Exists(basePath + ".bytes")))
            {
                string file = new[] { ".txt", ".json", ".bytes" }.Select(e => basePath + e).First(File.Exists);
                o = new TextAsset(File.ReadAllBytes(file));
            }
            else if (File.Exists(basePath + ".png") && (type == typeof(Sprite) || type.IsAssignableFrom(typeof(Texture2D))))
            {
                byte[] png = File.ReadAllBytes(basePath + ".png");
                Texture2D tex = new Texture2D(ReadInt(png, 16), ReadInt(png, 20));
                if (type == typeof(Sprite)) o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                else o = tex;
            }
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            if (o is Sprite sp) sp.texture.name = o.name;
            s_Cache[key] = o;
            return o;
        }
        static int ReadInt(byte[] b, int at) { return b.Length < at + 4 ? 0 : (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
    }

    public class Renderer : Component
    {
        Material m_SharedMaterial;
        [NonSerialized] Material m_Material;
        public bool enabled = true;
        public Material sharedMaterial { get { return m_Material ?? m_SharedMaterial; } set { m_SharedMaterial = value; m_Material = null; } }
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Texture)null);
                return m_Material;
            }
            set { m_Material = value; }
        }
        // Layout files give a renderer its texture by this name.
        public Texture texture { set { m_SharedMaterial = new Material(value); } }
    }
    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public static Camera main
        {
            // Takes the first object tagged MainCamera and its Camera, which may be disabled or
            // null; Unity returns the first enabled Camera with that tag.
            get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; }
        }
        float HalfH { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Ray ViewportPointToRay(Vector3 v)
        {
            Quaternion rot = transform.rotation;
            float x = (2 * v.x - 1) * HalfH * aspect, y = (2 * v.y - 1) * HalfH;
            if (orthographic) return new Ray(transform.position + rot * new Vector3(x, y, nearClipPlane), rot * Vector3.forward);
            Vector3 dir = rot * new Vector3(x, y, 1);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0)); }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float d = orthographic ? 1 : l.z;
            if (d == 0) d = 1e-6f;
            return new Vector3((l.x / (d * HalfH * aspect) + 1) * 0.5f, (l.y / (d * HalfH) + 1) * 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        // No audio device: the play is noted on the console.
        public void Play() { isPlaying = true; Debug.Log("[sound] " + gameObject.name); }
        public void Stop() { isPlaying = false; }
    }

    // Each state is "fullName:seconds[:eventFunction]"; Play starts a state, and when its time has
    // passed the state's animation event is sent to the object's scripts.
    public class Animator : Behaviour
    {
        public string[] states = new string[0];
        [NonSerialized] string m_Current;
        [NonSerialized] float m_Start;
        [NonSerialized] bool m_EventSent = true;
        public string currentState { get { return m_Current; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
        public void Play(string stateName, int layer = -1) { Play(StringToHash(stateName), layer); }
        /// <summary>
        /// The layer argument is ignored: the first entry of states whose full or last dotted name
        /// hashes to the value is started.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1)
        {
            foreach (string s in states)
            {
                string full = s.Split(':')[0];
                string shortName = full.Substring(full.LastIndexOf('.') + 1);
                if (StringToHash(full) != stateNameHash && StringToHash(shortName) != stateNameHash) continue;
                m_Current = s;
                m_Start = Time.time;
                m_EventSent = false;
                return;
            }
            Debug.LogWarning("Animator on " + name + ": no state " + stateNameHash);
        }
        internal override void EngineUpdate()
        {
            if (m_EventSent || m_Current == null || !enabled) return;
            string[] p = m_Current.Split(':');
            float length = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 0;
            if (Time.time - m_Start < length) return;
            m_EventSent = true;
            if (p.Length > 2 && p[2].Length > 0) gameObject.SendMessage(p[2], null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
