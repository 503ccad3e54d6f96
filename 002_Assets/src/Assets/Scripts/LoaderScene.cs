/*
 * Spins a wheel while waiting to switch scenes. Global.loadingOperation must be done and
 * IsMultiplayerLoaded must hold; then it starts loading Global.sceneToLoad exactly once. On a
 * return to MainMenu it may show an in-game interstitial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderScene : MonoBehaviour {
    public GameObject wheelObject;
    private float speed = 200f;
    private bool onlyOnce;
    private float time;
    private void OnEnable() {
        this.time = 0f;
    }
    private void Update() {
        Vector3 localEulerAngles = this.wheelObject.transform.localEulerAngles;
        localEulerAngles.z -= this.speed * Time.deltaTime;
        this.wheelObject.transform.localEulerAngles = localEulerAngles;
        // time grows only on frames where this check fails, so it measures how long the loader has
        // waited.
        if (!this.onlyOnce && Global.loadingOperation != null && Global.loadingOperation.isDone && IsMultiplayerLoaded()) {
            Resources.UnloadUnusedAssets();
            SceneManager.LoadSceneAsync(Global.sceneToLoad);
            this.onlyOnce = true;
            time = 0;
            // The close handler is attached before showing and detached again if the ad cannot
            // show.
            if (Global.sceneToLoad == "MainMenu" && AdManager.Instance.CanShowIngame())
            {
                AdManager.InterstitialClosedEvent += WatchedVideo;
                if (!AdManager.Instance.TryShowIngame())
                    AdManager.InterstitialClosedEvent -= WatchedVideo;
            }
        }
        else
            time += Time.deltaTime;
    }
    /// <summary>
    /// Blocks only for story-mode scenes whose name sorts before "MainMenu" and only while logged
    /// in and online with multiplayer enabled. It stops blocking once the tutorial applies or after
    /// 6 seconds.
    /// </summary>
    private bool IsMultiplayerLoaded()
    {
        if (TutorialController.ShouldTutorialBeActive())
            return true;
        if (time > 6)
            return true;
        else if (Global.sceneToLoad.CompareTo("MainMenu") < 0 && Global.isStoryMode && GPSManager.instance.IsLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable && KIllSwitch.multiplayerAvailable())
        {
            if (Multiplayer.online == null)
                return false;
            else
                return Multiplayer.online.isMultiplayerReady();
        }
        else
            return true;
    }
    private void WatchedVideo()
    {
        AdManager.InterstitialClosedEvent -= WatchedVideo;
        // Sets the gameplay count for the next ad: the current gameplay counter plus the in-game
        // rotation counter.
        ShowResultsOrVideo.s_ShowAdGameplayCount = ShowResultsOrVideo.s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
    }
}
