// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): a scene is built by a builder
// the Host registers with AddSceneBuilder (not Unity API); loads happen at the start of the next frame, destroy
// what isn't kept with DontDestroyOnLoad, then fill unset scene references and send the deferred Awake/OnEnable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_Loads = new List<KeyValuePair<string, AsyncOperation>>();
        static Scene s_Active;
        internal static int s_Handle;

        public static void AddSceneBuilder(string sceneName, Action build)
        {
            int i = s_Builders.FindIndex(b => b.Key == sceneName);
            if (i < 0) s_Builders.Add(new KeyValuePair<string, Action>(sceneName, build));
            else s_Builders[i] = new KeyValuePair<string, Action>(sceneName, build);
        }

        public static Scene GetActiveScene() { return s_Active; }
        public static void LoadScene(string sceneName) { s_Loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, null)); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            s_Loads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        // At the start of a frame, the first queued load.
        internal static void Update()
        {
            if (s_Loads.Count == 0) return;
            var load = s_Loads[0];
            s_Loads.RemoveAt(0);
            Load(load.Key);
            if (load.Value != null) load.Value.m_IsDone = true;
        }

        static void Load(string sceneName)
        {
            int index = s_Builders.FindIndex(b => b.Key == sceneName);
            if (index < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (var go in PlayerLoop.s_GameObjects.Where(g => g.transform.m_Parent == null && !g.m_DontDestroy).ToArray())
                Object.DestroyNow(go, true);
            s_Handle++;
            s_Active = new Scene { name = sceneName };
            Time.LevelLoaded();
            PlayerLoop.BeginDefer();
            try
            {
                s_Builders[index].Value();
                Serializer.FillReferences(PlayerLoop.s_GameObjects.Where(g => g.m_Scene == s_Handle).ToList(), null);
            }
            finally { PlayerLoop.EndDefer(); }
        }

        internal static void Reset()
        {
            s_Loads.Clear();
            s_Active = default(Scene);
            s_Handle++;
        }
    }
}
