// Stands in for the engine's player loop (Unity is not available here): the object registry, the messages sent
// to MonoBehaviours (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, physics contacts, scene loads and frame-end destroys. Not a Unity API: the Host and tests call
// Step to run frames and Reset to start from nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class InvokeCall { public MonoBehaviour owner; public string method; public float time, rate; }

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Object> s_PendingDestroys = new List<Object>();
        internal static readonly List<KeyValuePair<float, Object>> s_DelayedDestroys = new List<KeyValuePair<float, Object>>();
        internal static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<GameObject> s_Deferred = new List<GameObject>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static int s_DeferDepth;
        static float s_FixedTime;

        public static void Step(int frames = 1, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.BeginFrame(deltaTime);
                SceneManager.Update();
                RunStarts();
                for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime)
                {
                    Time.s_InFixedStep = true;
                    Broadcast("FixedUpdate");
                    Physics.Simulate();
                    Coroutine.Resume(0);
                    Time.s_InFixedStep = false;
                }
                Broadcast("Update");
                Coroutine.Resume(1);
                RunInvokes();
                Broadcast("LateUpdate");
                Coroutine.Resume(2);
                foreach (var d in s_DelayedDestroys.Where(d => d.Key <= Time.time).ToArray())
                {
                    s_DelayedDestroys.Remove(d);
                    s_PendingDestroys.Add(d.Value);
                }
                while (s_PendingDestroys.Count > 0)
                {
                    var pending = s_PendingDestroys.ToArray();
                    s_PendingDestroys.Clear();
                    foreach (var o in pending) Object.DestroyNow(o, true);
                }
            }
        }

        public static void Reset()
        {
            foreach (var go in s_GameObjects.ToArray())
            {
                foreach (var c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_GameObjects.Clear(); s_Behaviours.Clear(); s_Colliders.Clear(); s_PendingDestroys.Clear(); s_DelayedDestroys.Clear();
            s_Invokes.Clear(); s_StartQueue.Clear(); s_Deferred.Clear(); Coroutine.s_All.Clear();
            s_DeferDepth = 0; s_FixedTime = 0f;
            Time.Reset(); SceneManager.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Physics.Reset();
        }

        internal static void BeginDefer() { s_DeferDepth++; }
        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            var deferred = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (var go in deferred) Refresh(go, true);
        }

        // Brings the behaviours of go (and its children) in line with their activity: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go, bool recursive)
        {
            if (s_DeferDepth > 0) { s_Deferred.Add(go); return; }
            if (go.m_Destroyed) return;
            var tree = new List<GameObject>();
            if (recursive) go.CollectTree(tree, true); else tree.Add(go);
            foreach (var g in tree)
                foreach (var b in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.m_Destroyed) continue;
                    if (g.activeInHierarchy && !b.m_Awoken) { b.m_Awoken = true; Send(b, "Awake"); }
                    if (b.m_Destroyed) continue;
                    if (b.m_Enabled && g.activeInHierarchy)
                    {
                        if (b.m_EnableSent) continue;
                        b.m_EnableSent = true;
                        Send(b, "OnEnable");
                        if (!b.m_Started) s_StartQueue.Add(b);
                    }
                    else Disable(b);
                    if (!g.activeInHierarchy) Coroutine.StopAll(b);
                }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.m_EnableSent) return;
            b.m_EnableSent = false;
            Send(b, "OnDisable");
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                var queue = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (var b in queue)
                {
                    if (b.m_Destroyed || b.m_Started || !b.m_EnableSent) continue;
                    b.m_Started = true;
                    var m = FindMethod(b.GetType(), "Start", null);
                    var routine = m == null ? null : Call(b, m, null) as IEnumerator;
                    if (routine != null) b.StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Started && b.m_EnableSent) Send(b, message);
        }

        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(inv) || inv.time > Time.time) continue;
                if (inv.rate > 0f) inv.time += inv.rate; else s_Invokes.Remove(inv);
                var m = FindMethod(inv.owner.GetType(), inv.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, m, null);
            }
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var m = FindMethod(b.GetType(), message, arg);
            if (m != null) Call(b, m, arg);
        }

        // The method a message of that name reaches: declared on the type or a base class, any visibility,
        // without a parameter or with one that takes arg.
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = type.FullName + ":" + name + ":" + arg?.GetType().FullName;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderByDescending(m => m.GetParameters().Length == (arg == null ? 0 : 1))
                    .FirstOrDefault(m => m.GetParameters().Length == 0 || arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
            return s_Methods[key] = found;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object arg)
        {
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
        }
    }
}
