using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;
        private bool initialized;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    if (!instance.initialized)
                    {
                        instance.initialized = true;
                        instance.Init();
                    }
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
