// Stand-in for Unity's UnityEngine.Resources, TextAsset and ScriptableObject (engine not available here): data
// files are read from the folders named Resources under Application.dataPath; a ScriptableObject is filled from
// the JSON file of its name; art and prefabs are blank placeholders (a prefab is a GameObject outside any scene,
// a template for Instantiate). A path loads the same object each time until Resources.UnloadAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd(); } }
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".tsv", ".xml" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static string s_ScannedPath;
        static string[] s_Folders;

        static IEnumerable<string> Files(string path)
        {
            if (s_ScannedPath != Application.dataPath)
            {
                s_ScannedPath = Application.dataPath;
                s_Folders = Directory.Exists(s_ScannedPath) ? Directory.GetDirectories(s_ScannedPath, "Resources", SearchOption.AllDirectories) : new string[0];
            }
            var dir = Path.GetDirectoryName(path);
            var name = Path.GetFileName(path);
            return s_Folders.Select(f => Path.Combine(f, dir)).Where(Directory.Exists).SelectMany(Directory.GetFiles)
                .Where(f => !f.EndsWith(".meta") && (name == "" || string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(f => s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()) ? 0 : 1);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        internal static Object Load(string path, Type systemTypeInstance)
        {
            Object loaded;
            var requested = systemTypeInstance.FullName + ":" + path;
            if (s_Loaded.TryGetValue(requested, out loaded) && loaded) return loaded;
            var type = systemTypeInstance;
            var file = Files(path).FirstOrDefault();
            bool isText = file != null && s_TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
            if (type == typeof(Object)) type = isText ? typeof(TextAsset) : typeof(GameObject);
            // Only text and ScriptableObject loads need a file; a GameObject or another plain
            // asset type is made up for any path, even one with no file, where Unity returns null.
            if ((type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type)) && file == null) return null;
            var key = type.FullName + ":" + path;
            if (s_Loaded.TryGetValue(key, out loaded) && loaded) return s_Loaded[requested] = loaded;
            var name = Path.GetFileName(path);
            if (type == typeof(TextAsset)) loaded = new TextAsset(File.ReadAllBytes(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                loaded = (Object)Activator.CreateInstance(type, true);
                Serializer.FillDefaults(loaded, 0);
                Serializer.FromJson(File.ReadAllText(file), loaded);
            }
            else if (type == typeof(GameObject)) loaded = GameObject.CreateTemplate(name);
            else if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            else loaded = (Object)Activator.CreateInstance(type, true);
            loaded.m_Name = name;
            return s_Loaded[requested] = s_Loaded[key] = loaded;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Files(path + "/").Select(f => Load(path + "/" + Path.GetFileNameWithoutExtension(f), typeof(T))).OfType<T>().Distinct().ToArray();
        }

        /// <summary>
        /// Built-in resources are looked up in the project's Resources folders like any other path,
        /// while Unity loads them from the engine's own built-in assets.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object { return Load<T>(path); }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in s_Loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray()) s_Loaded.Remove(key);
        }

        /// <summary>
        /// Nothing is freed, and the operation is already done when it is returned; Unity unloads
        /// unreferenced assets in the background and completes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }

        internal static void Reset()
        {
            foreach (var o in s_Loaded.Values) o.m_Destroyed = true;
            s_Loaded.Clear();
            s_ScannedPath = null;
        }
    }
}
