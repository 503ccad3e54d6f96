// Stand-in for Unity's Android bridge, AndroidJavaClass/AndroidJavaObject/AndroidJNI (no Android device or
// ad/pay SDK here): calls do nothing and return defaults (a plain AndroidJavaObject where one is asked for,
// so chained calls work); every call is logged in AndroidJavaObject.calls for tests to read.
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
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Log("<init>", args);
        }

        internal AndroidJavaObject(string className) { this.className = className; }

        T Log<T>(string methodName, object[] args)
        {
            calls.Add(new JavaCall { className = className, methodName = methodName, args = args });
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
