// Stand-in for Unity's Android bridge, AndroidJavaClass/AndroidJavaObject/AndroidJNI (no Android device or
// ad/pay SDK here): calls do nothing and return defaults (a plain AndroidJavaObject where one is asked for,
// so chained calls work), or the answer a test or a run set for the method's name in AndroidJavaObject.answers;
// every call is logged in AndroidJavaObject.calls for tests to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public class JavaCall
        {
            public string className, methodName;
            public object[] args;
        }

        public static readonly List<JavaCall> calls = new List<JavaCall>();
        // The device's or the SDK's answer to a call, by the method's name (e.g. "getLanguage", "checkVideoIconClick").
        public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Log("<init>", args);
        }

        internal AndroidJavaObject(string className) { this.className = className; }

        T Log<T>(string methodName, object[] args)
        {
            calls.Add(new JavaCall { className = className, methodName = methodName, args = args });
            object answer;
            if (answers.TryGetValue(methodName, out answer)) return (T)answer;
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + methodName) : default(T);
        }

        void Log(string methodName, object[] args) { Log<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Log<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Log<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Log<T>(fieldName, new object[0]); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}
