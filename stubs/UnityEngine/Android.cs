// Stand-in for Unity's Android bridge (AndroidJavaObject/AndroidJavaClass): records each call; no Java runs here (a recording writes an empty clip file).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Every call as "class.method(arg, ...)", oldest first.
        public static readonly List<string> Calls = new List<string>();
        // Optional answer for a call (className, method, args); null or absent gives default(T).
        public static Func<string, string, object[], object> Answer;

        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) : this(className) { Invoke("<init>", args); }
        internal AndroidJavaObject(string className) { m_ClassName = className; }

        object Invoke(string method, object[] args)
        {
            args = args ?? new object[0];
            lock (Calls) Calls.Add(m_ClassName + "." + method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()).ToArray()) + ")");
            // The phone's recorder: StartRecord(name) writes the clip persistentDataPath/name.amr (empty here).
            if (method == "StartRecord" && args.Length > 0)
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, args[0] + ".amr"), new byte[0]);
            var f = Answer;
            return f == null ? null : f(m_ClassName, method, args);
        }

        static T As<T>(object o) => o is T ? (T)o : default(T);

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) => As<T>(Invoke(methodName, args));
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Invoke(methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            var o = Invoke(fieldName, null);
            if (o == null && typeof(T) == typeof(AndroidJavaObject) && fieldName == "currentActivity")
                o = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            return As<T>(o);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
