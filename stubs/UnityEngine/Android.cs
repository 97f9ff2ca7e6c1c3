// Stand-in for Unity's Java bridge (AndroidJavaClass/AndroidJavaObject). There is no Java VM: a
// static field of a Java class is whatever object the phone side registered for it, and calls go
// to that object. An object with nothing behind it only notes the calls it gets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args)
        {
            Debug.Log("[java] " + methodName + "(" + string.Join(", ", args) + ")");
        }
        public virtual T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public virtual T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, object> s_Statics = new Dictionary<string, object>();
        readonly string m_ClassName;
        public AndroidJavaClass(string className) { m_ClassName = className; }
        public static void Register(string className, string fieldName, object value) { s_Statics[className + "." + fieldName] = value; }
        public override T GetStatic<T>(string fieldName)
        {
            return s_Statics.TryGetValue(m_ClassName + "." + fieldName, out object v) ? (T)v : default(T);
        }
    }
}
