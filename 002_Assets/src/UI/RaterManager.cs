/*
 * Keeps one persistent rater host that initialises the rater on first Awake and decides whether to
 * show the rating prompt. TryShowing and CanShow check the same three conditions: the rater
 * accepts the configured trigger, Global.canShowRater is set and the internet is reachable.
 */
using UnityEngine;

public class RaterManager : MonoBehaviour
{
    public static RaterManager instance;
    public GameObject raterWindow;

    private RaterWindow _RaterWindowScript;
    
    void Awake()
    {
        // The first instance wins and survives scene loads; any later copy destroys itself, so its
        // raterWindow is never cached.
        if (RaterManager.instance == null)
        {
            RaterManager.instance = this;

            MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.Init();            
            DontDestroyOnLoad(gameObject);
            _RaterWindowScript = raterWindow.GetComponent<RaterWindow>();
        }

        else
        {
            Destroy(gameObject);
        }
    
    }

    public bool TryShowing()
    {
        var trigger = MIVEFEN.ProjectPluginParameters.ParameterManager.Instance.Get("apprater_trigger");
        if ( MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.CanShow(trigger) && Global.canShowRater && Connectivity.IsInternetConnected())
        {
            // A pending level-up window is shown before the rater is asked to show.
            if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow)
            {
                PlayerLevelManager.Instance.TryShowLevelUpWindow();
            }
            MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.Show(trigger);
            return true;
        }
        return false;
    }

    public bool CanShow()
    {
        var trigger = MIVEFEN.ProjectPluginParameters.ParameterManager.Instance.Get("apprater_trigger");
        return MIVEFEN.Rater.Standard.StandardRaterBase<StandardRater>.Instance.CanShow(trigger) && Global.canShowRater && Connectivity.IsInternetConnected();
    }

    public RaterWindow RaterController
    {
        get { return _RaterWindowScript; }
    }

}
