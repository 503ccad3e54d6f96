/*
 * Lazy per-type singleton: the first Instance read, or a read after Unity destroys the held
 * object, builds a GameObject named after T, adds T and calls Init, which keeps it across scene
 * loads.
 */
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    instance.Init();
                }
                return instance;
            }
        }

        protected virtual void Init()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void SetParent(Transform parent)
        {
            transform.parent = parent;
        }
    }
}
