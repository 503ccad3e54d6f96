/*
 * Polls Unity's internet reachability every frame and raises a static event when it flips. Awake
 * caches the starting state, so no event fires for it, and keeps the object alive across scene
 * loads.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
    public class ConnectivityBase : MonoBehaviour
    {
        public static event Action<bool> onNetworkStateChangeEvent;

        private bool connected;

        protected static bool IsConnected()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        protected void Awake()
        {
            connected = IsConnected();
            DontDestroyOnLoad(gameObject);
        }

        protected void Update()
        {
            if (IsConnected() != connected)
            {
                // The two values differ, so negating the cache makes it match the new state.
                connected = !connected;
                OnNetworkStateChange(connected);
            }
        }

        protected virtual void OnNetworkStateChange(bool isConnected)
        {
            if (onNetworkStateChangeEvent != null) onNetworkStateChangeEvent(isConnected);
        }
    }
}
