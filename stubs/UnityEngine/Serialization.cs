// Stands in for Unity's serializer (engine not available here): the defaults it gives serialized fields, the
// scene references a loaded scene would hold (blank placeholders here), the deep copy behind Instantiate, and
// JsonUtility-like filling of ScriptableObjects from JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return (t.IsClass || (t.IsValueType && !t.IsPrimitive && !t.IsEnum)) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System.") && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // What Unity's serializer gives a new object: "" for strings, empty arrays and lists, new [Serializable] objects.
        internal static void FillDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t) || (IsSerializableClass(t) && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)) v = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(target, v);
                }
                if (IsSerializableClass(t) && t.IsClass) FillDefaults(v, depth + 1);
            }
        }

        // Unset references of the components of gos: an object of that type in the owner's tree (or, in a scene,
        // one of the game's components anywhere), else a new child GameObject named after the field; assets blank.
        internal static void FillReferences(List<GameObject> gos, GameObject cloneRoot)
        {
            foreach (var go in gos)
                foreach (var c in go.m_Components.ToArray())
                    if (!(c is Transform)) FillReferences(c, c, cloneRoot, 0);
        }

        static void FillReferences(object target, Component owner, GameObject cloneRoot, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (v != null && IsSerializableClass(t) && t.IsClass && depth < 7) FillReferences(v, owner, cloneRoot, depth + 1);
                // In Unity an unassigned reference field stays null, but here it is filled. Only
                // types Placeholder cannot make stay null: abstract ones, Object itself, and
                // assets without a parameterless constructor.
                if (v == null && typeof(Object).IsAssignableFrom(t)) f.SetValue(target, Placeholder(t, f.Name, owner, cloneRoot, depth));
            }
        }

        static Object Placeholder(Type t, string name, Component owner, GameObject cloneRoot, int depth)
        {
            if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t))
            {
                var go = NewChild(name, owner);
                return t == typeof(GameObject) ? go : t == typeof(RectTransform) ? go.AddComponent(t) : (Object)go.transform;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                var found = (cloneRoot ?? owner.gameObject).GetComponentsInChildren<Component>(true).FirstOrDefault(c => t.IsInstanceOfType(c) && !c.gameObject.m_Placeholder);
                if (found == null && cloneRoot == null && t.Assembly != typeof(Object).Assembly)
                    found = PlayerLoop.s_GameObjects.Where(g => !g.transform.root.gameObject.m_IsTemplate).SelectMany(g => g.m_Components).FirstOrDefault(t.IsInstanceOfType);
                if (found != null) return found;
                if (t == typeof(Collider)) t = typeof(BoxCollider);
                if (t.IsAbstract) return null;
                var comp = NewChild(name, owner).AddComponent(t);
                if (depth < 3) FillReferences(comp, comp, cloneRoot, depth + 1);
                return comp;
            }
            if (t.IsAbstract || t == typeof(Object) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }

        static GameObject NewChild(string name, Component owner)
        {
            var go = new GameObject(name) { m_Placeholder = true, layer = owner.gameObject.layer, m_Scene = owner.gameObject.m_Scene };
            go.transform.SetParentRaw(owner.transform);
            return go;
        }

        // Instantiate: a GameObject tree is copied with its components' fields; references into the tree point
        // at the copies, arrays and lists are new; anything else (an asset) is a shallow copy.
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // MemberwiseClone leaves arrays, lists and [Serializable] objects shared with the
                // original, while Unity's Instantiate of an asset copies its serialized fields, so
                // a clone there gets its own lists and arrays.
                var asset = (Object)s_MemberwiseClone.Invoke(original, null);
                asset.m_InstanceID = ++Object.s_NextID;
                asset.m_Name = original.m_Name + "(Clone)";
                return asset;
            }
            PlayerLoop.BeginDefer();
            try
            {
                var map = new Dictionary<object, object>(RefEq.Instance);
                var copy = CopyTree(src, map);
                copy.m_Name = src.m_Name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                var tr = copy.transform;
                tr.position = position ?? src.transform.position;
                tr.rotation = rotation ?? src.transform.rotation;
                var tree = new List<GameObject>();
                copy.CollectTree(tree, true);
                FillReferences(tree, copy);
                PlayerLoop.Refresh(copy, true);
                return original is GameObject ? copy : (Object)map[original];
            }
            finally { PlayerLoop.EndDefer(); }
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name) { m_Active = src.m_Active, tag = src.tag, layer = src.layer, m_Placeholder = src.m_Placeholder };
            if (src.transform is RectTransform) go.m_Transform.ReplaceWith(new RectTransform());
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.m_Children) CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Every declared field below Component is copied here, serialized or not, whereas
            // Unity's Instantiate carries over only serialized fields and leaves the rest at their
            // initial values.
            for (var t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (f.Name != "m_Parent" && f.Name != "m_Children" && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(dst, Remap(f.GetValue(src), map, 0));
            if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            object mapped;
            if (v == null || v is Object) return v != null && map.TryGetValue(v, out mapped) ? mapped : v;
            var type = v.GetType();
            if (v is Array && type.GetArrayRank() == 1)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth), i);
                return n;
            }
            if (IsList(type))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) n.Add(Remap(e, map, depth));
                return n;
            }
            if (depth < 5 && type.IsClass && IsSerializableClass(type))
            {
                var n = s_MemberwiseClone.Invoke(v, null);
                for (var t = type; t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields)) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }

        class RefEq : IEqualityComparer<object>
        {
            internal static readonly RefEq Instance = new RefEq();
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        // JsonUtility-like: public and [SerializeField] fields of target take the values of the JSON object's keys.
        internal static void FromJson(string json, object target)
        {
            // JSON whose top level is not an object leaves target unchanged here, whereas Unity's
            // JsonUtility throws an ArgumentException for it.
            Populate(target, Plain(JToken.Parse(json)) as Dictionary<string, object>);
        }

        static void Populate(object target, Dictionary<string, object> values)
        {
            if (values == null) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                object v;
                if (values.TryGetValue(f.Name, out v)) f.SetValue(target, ConvertTo(v, f.FieldType));
            }
        }

        static object ConvertTo(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (t.IsEnum) return v is string ? Enum.Parse(t, (string)v) : Enum.ToObject(t, Convert.ToInt64(v));
            if (t.IsPrimitive) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            // A string is taken as a Resources path and loaded, which Unity's JsonUtility never
            // does for object references.
            if (typeof(Object).IsAssignableFrom(t)) return v is string ? Resources.Load((string)v, t) : null;
            var list = v as List<object>;
            if (t.IsArray)
            {
                var a = Array.CreateInstance(t.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++) a.SetValue(ConvertTo(list[i], t.GetElementType()), i);
                return a;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in list) l.Add(ConvertTo(e, t.GetGenericArguments()[0]));
                return l;
            }
            var o = Activator.CreateInstance(t);
            FillDefaults(o, 1);
            Populate(o, v as Dictionary<string, object>);
            return o;
        }

        // The JSON itself is read by Newtonsoft.Json; this hands its tokens on as plain values, objects and lists.
        static object Plain(JToken token)
        {
            if (token is JObject) return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
            if (token is JArray) return token.Select(Plain).ToList();
            return ((JValue)token).Value;
        }
    }
}
