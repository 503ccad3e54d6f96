using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.Ads
{
    public abstract class AdManagerBase<T> : MonoBehaviour where T : AdManagerBase<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                Create();
                return instance;
            }
        }

        public static event Action InterstitialClosedEvent;
        public static event Action<bool> RewardedVideoClosedEvent;
        public static event Action RewardedVideoLoadedEvent;
        public static event Action onRewardedVideoLoaded;

        public static bool blockUI;

        protected bool sceneLoaded;
        protected bool loaderFinished;

        public static void Create()
        {
            if (instance == null)
            {
                GameObject adGo = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(adGo);
                instance = adGo.AddComponent<T>();
            }
        }

        public void MarkSceneLoaded()
        {
            sceneLoaded = true;
        }

        public void MarkLoaderFinished()
        {
            loaderFinished = true;
        }

        // The ads go through the Android bridge (Adunion4Unity); its SDK holds the ads once the bridge is up.
        public bool IsReady()
        {
            return AdVedioCallBack.Instance != null;
        }

        public bool IsRewardedVideoCached()
        {
            return AdVedioCallBack.Instance != null;
        }

        // The bridge reports no close for a full-screen ad: it counts as closed once handed to the SDK.
        protected void ShowInterstitial(string type)
        {
            Adunion4Unity.Instance.AndroidFullAd(type);
            StartCoroutine(InterstitialClosed());
        }

        private IEnumerator InterstitialClosed()
        {
            yield return null;
            if (InterstitialClosedEvent != null) InterstitialClosedEvent();
        }
    }
}
