/*
 * Runs the level-up screen. PrepareAndShowLevelUp resets state, claims the normal reward, builds a
 * horizontal strip of reward boxes, shows the window and animates the progress bar. When the bar
 * finishes, the label switches to the new level and the strip spins; the current-reward box then
 * animates and the rewarded-video button becomes clickable. A successful video claims the premium
 * reward, rebuilds the strip from premium rewards and spins again. The menu's back action runs
 * Claim while the window is open, and OnDisable undoes subscriptions, animations and the strip
 * position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerLevelWindow : MonoBehaviour
{
    public GameObject playerLevelWindow;
    public TextMesh playerLevelLabel;
    public GameObject watchVideoButton;
    public GameObject watchVideoButtonNoInternet;
    public PlayerLevelProgressBar levelUpProgressBar;

    private PlayerLevelManager playerLevelManager;
    public bool isShown = false;
    /// <summary>
    /// True once the rewarded video has paid out. It keeps the video button hidden, and it skips
    /// enabling the button's collider after the spin.
    /// </summary>
    private bool includePremium = false;
    public GameObject spinBoxesGo;
    public List<PlayerLevelSpinBox> spinBoxes;
    public Animation spinBoxAnim;
    public ParticleSystem stripes;
    public Animation stripesAnim;
    public Animation bonusButtonShakeAnim;

    /// <summary>
    /// Captured in Init and restored in OnDisable, because OrganizeSpinBoxes moves the container to
    /// zero.
    /// </summary>
    private Vector3 spinBoxesGoInitPos;
    private int newLevel;
    /// <summary>
    /// The back handler the menu had before this window took over, handed back by Claim when the
    /// window closes.
    /// </summary>
    private Action backAction;

    void Init()
    {
        playerLevelManager = PlayerLevelManager.Instance;
        spinBoxesGoInitPos = spinBoxesGo.transform.localPosition;
        includePremium = false;
        watchVideoButtonNoInternet.SetActive(false);
        watchVideoButton.SetActive( false );
        // The button stays unclickable until the normal spin ends, when StartNormalRewardSpin
        // enables the collider.
        watchVideoButton.GetComponent<BoxCollider>().enabled = false;
        bonusButtonShakeAnim.Stop();
        // Resets any tilt left by a shake animation that was stopped mid-way.
        bonusButtonShakeAnim.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        if( MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected()) {
            watchVideoButton.SetActive( true );
        }

        // With no connection, the no-internet placeholder replaces the button even when a video is
        // cached.
        if ( !Connectivity.IsInternetConnected() ) {
            watchVideoButtonNoInternet.SetActive(true);
            watchVideoButton.SetActive(false);
        }

        // Both subscriptions are removed again in OnDisable.
        Connectivity.networkStateChange += NetworkStateChanged;
        AdManager.onRewardedVideoLoaded += VideoAdReceived;

        // The back action is swapped after a 0.1 s delay; OnDisable cancels the pending call if
        // the window closes first.
        Invoke("SetBackAction", 0.1f);
        // The normal reward is claimed during preparation, before any animation, so it is granted
        // however the window is later closed.
        ClaimNormalSilent();
    }

    private void SetBackAction()
    {
        // Saves the menu's current back handler so Claim can restore it, then routes back presses
        // to Claim.
        backAction = MenuController.instance.backAction;
        MenuController.instance.backAction = Claim;
    }

    void Show()
    {
        Adunion4Unity.Instance.HiddenVideoIcon ();
        playerLevelWindow.SetActive(true);
        isShown = true;
    }

    void Hide()
    {
        // The current menu pane decides which ad icon appears after closing; any pane not listed
        // hides the video icon.
        if (MenuController.instance.PaneCurrent == MenuController.instance.paneGarage)
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("PlayerLevelWindow.Hide.paneGarage");
            Adunion4Unity.Instance.showLevelUpIcon ();
        }
        else if (MenuController.instance.PaneCurrent == MenuController.instance.paneFreeRide)
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("PlayerLevelWindow.Hide.paneFreeRide");
        }
        else if (MenuController.instance.PaneCurrent == MenuController.instance.paneMainMenu)
        {
            Adunion4Unity.Instance.LogPlusPlusPlus("PlayerLevelWindow.Hide.paneMainMenu");
            Adunion4Unity.Instance.showMainIcon ();
        }
        else
        {
            Adunion4Unity.Instance.HiddenVideoIcon ();
        }

        playerLevelWindow.SetActive(false);
        isShown = false;
    }

    void SetLevelLabel( int level ) {
        playerLevelLabel.text = level.ToString() + " lvl";
    }

    void SetLevelLabelAnimated( int level ) {
        // Starting from 1.5 times the current scale, iTween.ScaleFrom shrinks the label back to
        // normal over 2 seconds.
        Vector3 scaleFrom = playerLevelLabel.transform.localScale * 1.5f;
        SetLevelLabel(newLevel);
        iTween.ScaleFrom(playerLevelLabel.gameObject, iTween.Hash("scale", scaleFrom, "time", 2f));
    }

    public void PrepareAndShowLevelUp(int level)
    {
        Init();
        newLevel = level;
        // Shows the previous level first: for level 5 the label reads "4 lvl" until
        // BarAnimationFinished sets "5 lvl".
        SetLevelLabel(level - 1);
        // Removed again in OnDisable.
        levelUpProgressBar.barAnimationFinished += BarAnimationFinished;
        InitNormalRewards();
        Show();
        AnimateProgressBar();
    }

    void BarAnimationFinished()
    {
        SetLevelLabel(newLevel);
        StartCoroutine("StartNormalRewardSpin");
    }

    void Claim()
    {
        // While the spin is playing, back jumps the spin and stripe animations to their last frame
        // and stops the progress bar instead of closing. Only when no spin is playing does it hide
        // the window and return the saved back action to the menu.
        if (spinBoxAnim.isPlaying)
        {
            spinBoxAnim["Lvl_up_bonus_anim"].normalizedTime = 1;
            spinBoxAnim.Sample();

            if (stripesAnim.isPlaying)
            {
                stripesAnim["Premium_lottery_anim"].normalizedTime = 1;
                stripesAnim.Sample();
            }

            levelUpProgressBar.ForceStop();
        }
        else
        {
            Hide();
            MenuController.instance.backAction = backAction;
            backAction = null;
        }
    }

    void ClaimNormalSilent()
    {
        playerLevelManager.ClaimNormalReward();
    }

    void ClaimPremiumSilent()
    {
        playerLevelManager.ClaimPremiumReward();
    }

    void WatchVideo()
    {
        Adunion4Unity.Instance.ShowVideoAd("14");
        // Success is reported through this registered callback, which runs RewardedVideoSuccess.
        AdVedioCallBack.Instance.SetCallback(RewardedVideoSuccess);
    }

    void RewardedVideoSuccess()
    {
        PlayerLevelManager.onRewardedVideoSuccess -= RewardedVideoSuccess;

        // Set before the spin so that StartNormalRewardSpin keeps the button's collider off and
        // passes true to the box animation.
        includePremium = true;
        watchVideoButton.SetActive(false);
        ClaimPremiumSilent();
        // Premium boxes replace the normal strip, and the same spin coroutine runs again with the
        // stripe effects.
        InitPremiumRewards();
        stripes.Play();
        stripesAnim.Play();
        StartCoroutine("StartNormalRewardSpin");
    }

    void InitNormalRewards()
    {
        // Puts the claimed reward first under a fixed name, then repeats the available rewards 35
        // times. For example, 4 available rewards give 1 + 140 = 141 boxes.
        List<PlayerLevelUpRewardNormal> rewards = playerLevelManager.GetAvailableNormalRewards();
        spinBoxes = new List<PlayerLevelSpinBox>();
        PlayerLevelUpRewardNormal currentReward = PlayerLevelManager.Instance.lastRewardNormal;
        // Old boxes are destroyed before new ones are added, so a rebuild replaces the earlier
        // strip.
        CleanSpinBoxesGameObject();

        int boxesToSpin = 35;

        //Current reward
        CreateNormalRewardSpinBox(currentReward, "PlayerCurrentRewardNormal");

        for (int i = 0; i < boxesToSpin; i++)
        {
            foreach (PlayerLevelUpRewardNormal item in rewards)
            {
                CreateNormalRewardSpinBox(item);
            }
        }

        OrganizeSpinBoxes();
    }

    void InitPremiumRewards()
    {
        // Same layout as InitNormalRewards, filled from the premium reward list and the last
        // premium reward.
        List<PlayerLevelUpRewardPremium> rewards = playerLevelManager.GetAvailablePremiumRewards();
        spinBoxes = new List<PlayerLevelSpinBox>();
        PlayerLevelUpRewardPremium currentReward = PlayerLevelManager.Instance.lastRewardPremium;
        CleanSpinBoxesGameObject();

        int boxesToSpin = 35;

        //Current reward
        CreateNormalRewardSpinBox(currentReward, "PlayerCurrentRewardPremium");

        for (int i = 0; i < boxesToSpin; i++)
        {
            foreach (PlayerLevelUpRewardPremium item in rewards)
            {
                CreateNormalRewardSpinBox(item);
            }
        }

        OrganizeSpinBoxes();
    }

    void CreateNormalRewardSpinBox(PlayerLevelUpRewardNormal reward, string name = null)
    {
        // Each box is a fresh instance of one prefab loaded from Resources; only the
        // current-reward box gets a custom name.
        GameObject spinBoxGo = Instantiate(Resources.Load("Prefabs/PlayerLevel/spin_box_player_level_current")) as GameObject;
        if (!string.IsNullOrEmpty(name))
        {
            spinBoxGo.name = name;
        }
        PlayerLevelSpinBox spinBox = spinBoxGo.GetComponent<PlayerLevelSpinBox>();

        spinBox.id = reward.rewardId;
        spinBox.softAmmount = reward.softAmmount;
        spinBox.hardAmmount = reward.hardAmmount;
        spinBox.carId = reward.carId;
        spinBox.grafId = reward.grafId;
        spinBox.Init();

        spinBoxGo.transform.parent = spinBoxesGo.transform;
        // OrganizeSpinBoxes later overwrites only x, keeping this y and z.
        spinBoxGo.transform.localPosition = new Vector3(0, 0, 0.1f);

        spinBoxes.Add(spinBox);
    }

    void OrganizeSpinBoxes()
    {
        // Boxes step 235 units to the left by list index: index 0 at 235, index 1 at 0, index 2 at
        // -235, and so on.
        int x = 0;
        foreach ( PlayerLevelSpinBox spinBox in spinBoxes ) {
            spinBox.transform.localPosition = new Vector3((x-1) * -235, spinBox.transform.localPosition.y, spinBox.transform.localPosition.z);
            x++;
        }

        // Swapping the first two positions puts the current-reward box at 0 and the first
        // available reward at 235. This needs at least two boxes, which holds whenever at least
        // one reward is available.
        Vector3 firstBoxPos = spinBoxes[0].transform.localPosition;
        spinBoxes[0].transform.localPosition = spinBoxes[1].transform.localPosition;
        spinBoxes[1].transform.localPosition = firstBoxPos;

        spinBoxesGo.transform.localPosition = Vector3.zero;
        // Play, Sample, then disable poses the strip at the animation's first frame without
        // running it; StartNormalRewardSpin enables it again.
        spinBoxAnim.Play();
        spinBoxAnim.Sample();
        spinBoxAnim.enabled = false;
    }

    IEnumerator StartNormalRewardSpin()
    {
        spinBoxAnim.enabled = true;
        spinBoxAnim.Play();
        yield return StartCoroutine(WaitForAnimation( spinBoxAnim ));
        if (!includePremium) {
            // Only after the normal spin does the video button become clickable and shake; after
            // the premium spin it stays off.
            watchVideoButton.GetComponent<BoxCollider>().enabled = true;
            bonusButtonShakeAnim.Play();
        }
        // Index 0 is still the current-reward box, because OrganizeSpinBoxes swapped positions but
        // not list order.
        spinBoxes[0].PlayAnim( includePremium );
    }

    IEnumerator WaitForAnimation(Animation animation)
    {
        // The do-while waits at least one frame before the first isPlaying check.
        do
        {
            yield return null;
        } while (animation.isPlaying);
    }

    void OnDisable()
    {
        if (stripesAnim.isPlaying)
        {
            stripesAnim.Stop();
        }         
        if (stripes.isPlaying)
        {
            stripes.Stop();
        }
        iTween.Stop(spinBoxesGo);
        iTween.Stop(playerLevelLabel.gameObject);
        // Returns the strip container to the position Init captured.
        spinBoxesGo.transform.localPosition = spinBoxesGoInitPos;

        levelUpProgressBar.barAnimationFinished -= BarAnimationFinished;

        Connectivity.networkStateChange -= NetworkStateChanged;
        AdManager.onRewardedVideoLoaded -= VideoAdReceived;

        watchVideoButton.SetActive(false);
        watchVideoButtonNoInternet.SetActive( false );

        // Cancels the delayed back-action swap if the window closes within 0.1 seconds.
        CancelInvoke("SetBackAction");

        PlayerLevelManager.Instance.rewardPremiumGlobal = null;

        watchVideoButton.GetComponent<BoxCollider>().enabled = false;
        bonusButtonShakeAnim.Stop();
    }

    void CleanSpinBoxesGameObject()
    {
        // The result includes the container's own transform, hence the check; deeper descendants
        // are listed too and go with their parents.
        Transform[] children = spinBoxesGo.GetComponentsInChildren<Transform>();
        foreach ( Transform child in children ) {
            if (child != spinBoxesGo.transform) {
                Destroy( child.gameObject );
            }
        }
    }

    void AnimateProgressBar()
    {
        levelUpProgressBar.AnimateLevelUp();
    }

    void NetworkStateChanged( bool isConnected )
    {
        // Reconnecting shows the button only if no premium reward was taken and a video is cached;
        // losing the connection swaps to the placeholder.
        if ( isConnected ) {
            watchVideoButtonNoInternet.SetActive(false);
            if (!includePremium && MIVEFEN.Ads.AdManagerBase<AdManager>.Instance.IsRewardedVideoCached()) {
                watchVideoButton.SetActive( true );
            }
        } else {
            watchVideoButton.SetActive( false );
            watchVideoButtonNoInternet.SetActive(true);
        }
    }

    void VideoAdReceived()
    {
        // A newly loaded video shows the button only when online and before the premium reward is
        // taken.
        if ( Connectivity.IsInternetConnected() && !includePremium ) {
            watchVideoButton.SetActive( true );
        }
    }
}
