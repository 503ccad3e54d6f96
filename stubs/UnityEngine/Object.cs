// Stand-in for Unity's UnityEngine.Object (engine not available here): Unity's null rule (a destroyed object
// equals null), names, ids, Destroy at frame end, DontDestroyOnLoad, Instantiate (deep copy) and FindObjectOfType(s).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal static int s_NextID;
        internal int m_InstanceID = ++s_NextID;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public int GetInstanceID() { return m_InstanceID; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (ReferenceEquals(obj, null)) return;
            if (t > 0f) PlayerLoop.s_DelayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else PlayerLoop.s_PendingDestroys.Add(obj);
        }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj, true); }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (IsNull(obj)) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            // An object that is neither a GameObject nor a component, such as a ScriptableObject,
            // is only flagged destroyed here and gets no OnDisable or OnDestroy, which Unity sends
            // to a ScriptableObject.
            if (go != null)
            {
                var all = new List<GameObject>();
                go.CollectTree(all, true);
                if (messages)
                    foreach (var g in all)
                        foreach (var b in g.m_Components.OfType<MonoBehaviour>().ToArray()) PlayerLoop.Disable(b);
                if (messages)
                    foreach (var g in all)
                        foreach (var b in g.m_Components.OfType<MonoBehaviour>().ToArray())
                            if (b.m_Awoken && !b.m_Destroyed) PlayerLoop.Send(b, "OnDestroy");
                go.transform.SetParentRaw(null);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) Forget(c);
                    PlayerLoop.s_GameObjects.Remove(g);
                    g.m_Destroyed = true;
                }
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                var b = comp as MonoBehaviour;
                if (b != null && messages)
                {
                    PlayerLoop.Disable(b);
                    if (b.m_Awoken) PlayerLoop.Send(b, "OnDestroy");
                }
                comp.gameObject.m_Components.Remove(comp);
                Forget(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null)
            {
                PlayerLoop.s_Behaviours.Remove(b);
                Coroutine.StopAll(b);
                PlayerLoop.s_Invokes.RemoveAll(i => i.owner == b);
            }
            if (c is Collider) PlayerLoop.s_Colliders.Remove((Collider)c);
            c.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Serializer.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Serializer.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Serializer.Instantiate(original, position, rotation); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components on active objects are found, so FindObjectsOfType<GameObject>() and
            // a search for ScriptableObjects give nothing here, while Unity returns the active
            // GameObjects and the loaded ScriptableObjects.
            return PlayerLoop.s_GameObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<T>()).ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }
}
