// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components, hierarchy activity,
// tags and layers, lookups by name/tag/type; lives in the object registry of PlayerLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, m_IsTemplate, m_DontDestroy, m_Placeholder;
        internal int m_Scene = SceneManager.s_Handle;
        /// <summary>
        /// Any string can be assigned as a tag here, while Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            Attach(new Transform());
            PlayerLoop.s_GameObjects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        internal static GameObject CreateTemplate(string name)
        {
            var go = new GameObject(name) { m_IsTemplate = true };
            PlayerLoop.s_GameObjects.Remove(go);
            return go;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && !m_IsTemplate && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            PlayerLoop.Refresh(this, true);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform) { m_Transform = (Transform)c; m_Components.Insert(0, c); return; }
            m_Components.Add(c);
            if (c is MonoBehaviour) PlayerLoop.s_Behaviours.Add((MonoBehaviour)c);
            if (c is Collider) PlayerLoop.s_Colliders.Add((Collider)c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform)) return m_Transform as RectTransform ?? m_Transform.ReplaceWith(new RectTransform());
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type == typeof(Collider) ? typeof(BoxCollider) : r.m_Type);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Serializer.FillDefaults(c, 0);
            PlayerLoop.Refresh(this, false);
            return c;
        }

        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }

        internal void CollectTree(List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.Add(this);
            foreach (var child in m_Transform.m_Children) child.gameObject.CollectTree(list, includeInactive);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var tree = new List<GameObject>();
            CollectTree(tree, includeInactive);
            return tree.SelectMany(g => g.m_Components.OfType<T>()).ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        // Not public here: only iTween's oncomplete/onupdate send messages; every behaviour that has the method gets it.
        internal void SendMessage(string methodName, object value)
        {
            foreach (var b in m_Components.OfType<MonoBehaviour>().ToArray())
            {
                var m = PlayerLoop.FindMethod(b.GetType(), methodName, value);
                if (m != null) PlayerLoop.Call(b, m, value);
            }
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var go in PlayerLoop.s_GameObjects)
            {
                if (go.m_Name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.gameObject.m_Name != parts[i]) break;
                }
                if (i < 0 || (parts[i] == "" && t.m_Parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, so FindWithTag gives null,
        /// unlike Unity, where both throw for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return PlayerLoop.s_GameObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }
}
