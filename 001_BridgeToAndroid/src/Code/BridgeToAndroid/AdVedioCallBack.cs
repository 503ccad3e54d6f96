/*
 * Receives ad results sent back from the Android side and runs the reward action that was
 * registered for the icon currently on screen. Adunion4Unity.Init creates the GameObject that
 * hosts this component and gives its name to the Java class, so handleResult is reached by that
 * name. Each frame, Update polls for taps on the native video icon, starts a video ad or shows the
 * level-up cooldown popup, and shows a full-screen ad once the pause timer has run 5 seconds
 * without a touch. It also keeps two named scene objects switched off.
 */
using UnityEngine;
using System.Collections;
public class AdVedioCallBack : MonoBehaviour
{

    /// <summary>
    /// One pending reward; SetCallback replaces it rather than queuing, and it is never cleared, so
    /// every later result of 1 runs it again.
    /// </summary>
    private System.Action callback;

    private static AdVedioCallBack mInstance;

    private GameObject endOfContestBox;
    private GameObject showAchievements;

    public static AdVedioCallBack Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        Debug.Log("+++AdVedioCallBack Awake: ");
        // Instance stays null until this Awake runs, which happens inside Adunion4Unity.Init when
        // the component is added.
        mInstance = this;

        DontDestroyOnLoad(gameObject);

        // Backdates the last level-up so the first tap passes the cooldown: at realtime 3 s this
        // gives 3 − 120 = −117, the difference is 120, and that is not below 120.
        lastLevelUpTime = Time.realtimeSinceStartup - cooldownTime;
    }

    /// <summary>
    /// Only "1" runs the callback; other numbers do nothing, an empty string is skipped, and a
    /// non-numeric string makes int.Parse throw.
    /// </summary>
    public void handleResult(string result)
    {
        Debug.Log("+++AdVedioCallBack handleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            int adResult = int.Parse(result);
            if (adResult == 1)
            {
                Debug.Log("+++AdVedioCallBack");
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
    public void SetCallback(System.Action action)
    {
        callback = action;
    }

    float normalDelay = 0.2f;
    float overDelay = 0.2f;

    /// <summary>
    /// Started by name through StartCoroutine's string form, which passes the single index argument
    /// on to AndroidFullAd.
    /// </summary>
    IEnumerator delayNormal(string index)
    {
        Debug.Log("+++ Ready To Show Nomal Delay");
        yield return new WaitForSeconds(normalDelay);
        Adunion4Unity.Instance.AndroidFullAd(index);
    }

    IEnumerator delayOver()
    {
        Debug.Log("+++ Ready To Show Over Delay");
        yield return new WaitForSeconds(overDelay);
        Adunion4Unity.Instance.AndroidFullAd("12");
    }

    public void showDelayOver()
    {
        StartCoroutine("delayOver");
    }

    public void showDelayFull(string index)
    {
        StartCoroutine("delayNormal", index);
    }

    IEnumerator delayHideIcon()
    {
        Debug.Log("+++ Ready To Hide Icon Delay");
        yield return new WaitForSeconds(0.2f);
        Adunion4Unity.Instance.HiddenVideoIcon();
    }

    public void HideIconDelay()
    {
        // Stopping first means repeated calls within 0.2 s restart the wait, so only the last one
        // hides the icon.
        StopCoroutine("delayHideIcon");
        StartCoroutine("delayHideIcon");
    }

    bool isPause = false;
    float timeAtPauseStart = 0;
    public float lastLevelUpTime = 0;
    public float cooldownTime = 120;
    /// <summary>
    /// Arms the idle countdown on realtimeSinceStartup, which keeps running when Time.timeScale is
    /// 0.
    /// </summary>
    public void stratPauseTimer()
    {
        Debug.Log("+++ PauseAd Timer Started!");
        timeAtPauseStart = Time.realtimeSinceStartup;
        isPause = true;
    }
    public void stopPauseTimer()
    {
        Debug.Log("+++ PauseAd Timer Stoped!");
        isPause = false;
    }
    // Update is called once per frame
    void Update()
    {
        // Fires once when more than 5 s pass, then disarms; this check runs before the touch reset
        // in the same frame.
        if (isPause && Time.realtimeSinceStartup - timeAtPauseStart > 5)
        {
            isPause = false;
            Adunion4Unity.Instance.AndroidFullAd("11");
        }
        // Any touch while armed restarts the 5 s wait, so the ad only comes after 5 s without a
        // touch.
        if (isPause && Input.touchCount > 0)
        {
            Debug.Log("+++ PauseAd Timer Restarted!");
            timeAtPauseStart = Time.realtimeSinceStartup;
        }

        if (Adunion4Unity.Instance.CheckInVideoIconArea())
        {
            // Puts mainIconCallback back in place, because showing any other icon replaces the
            // callback.
            if (Adunion4Unity.Instance.isMainIconShowing)
            {
                SetCallback(Adunion4Unity.Instance.mainIconCallback);
            }
            // With the last level-up at 300 s and a tap at 350 s, 50 < 120, so the popup shows and
            // the early return skips the video and the hiding below for that frame.
            if (Adunion4Unity.Instance.isLevelUpIconShowing && Time.realtimeSinceStartup - lastLevelUpTime < cooldownTime)
            {
                MenuController.instance.ShowLevelUpCoolDowPopup();
                return;
            }

            Adunion4Unity.Instance.ShowVideoAd("14");
        }

        // GameObject.Find only returns active objects, so each reference is cached once the object
        // appears and is then switched off on every frame it becomes active.
        if(endOfContestBox == null)
        {
            endOfContestBox = GameObject.Find("End of contest box");
        }

        if (showAchievements == null)
        {
            showAchievements = GameObject.Find("ShowAchievements");
        }

        if (endOfContestBox != null && endOfContestBox.activeSelf)
        {
            endOfContestBox.SetActive(false);
        }

        if (showAchievements != null && showAchievements.activeSelf)
        {
            showAchievements.SetActive(false);
        }
    }

    public void extraVideoCallback()
    {

    }

}
