/*
 * Checks the ad flow against a recording Android bridge. AndroidJavaObject.calls logs each SDK
 * call the game makes, Called matches one by method and arguments, and AndroidJavaObject.answers
 * holds what the SDK returns. The SDK's results are fed back by calling
 * AdVedioCallBack.handleResult by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 19: interstitials and rewarded videos are asked of the Android ad SDK by the ads sheet's rules
// (entry_session_counter 2, ingame_session_counter 1, ingame_rotation_start 2, ingame_rotation_counter 3).
public class AdTests : GameTest
{
    [Fact]
    public void AVideoIsAskedOfTheSdkAndItsCallbackPaysTheReward()
    {
        Boot();
        // Boot must have given the SDK the callback handler's name; the video results below arrive
        // through that handler.
        Assert.True(Called("setHandleName", "AdVedioCallBack"));
        long money = Soft;
        Adunion4Unity.Instance.showMainIcon();
        Adunion4Unity.Instance.ShowVideoAd("14");
        Assert.True(Called("showVideo", "14"));
        // A result of "0" leaves the balance unchanged and "1" adds 2000, so only the second call
        // pays.
        AdVedioCallBack.Instance.handleResult("0");
        Assert.Equal(money, Soft);
        AdVedioCallBack.Instance.handleResult("1");
        Assert.Equal(money + 2000, Soft);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void InterstitialsFollowTheSheetsSessionAndRaceCounters()
    {
        Boot();
        var ads = AdManager.Instance;
        Assert.False(ads.CanShowEntry());
        ads.MarkLoaderFinished();
        Global.showInGameAd = true;
        ads.gameCounter = 1;
        // With the sheet's values, race 1 is before the rotation starts, race 2 shows one and sets
        // the next at 2 + 3 = 5, so race 4 is refused.
        Assert.False(ads.TryShowIngame());
        ads.gameCounter = 2;
        Assert.True(ads.TryShowIngame());
        Assert.True(Called("showFullAd", "12"));
        Assert.Equal(5, ads.gameCounterToShowAd);
        ads.gameCounter = 4;
        Assert.False(ads.TryShowIngame());
        ads.gameCounter = 5;
        // The noAds pref blocks an ad that is due and is read on each call, so clearing it lets
        // race 5 show one, two interstitials in all.
        PlayerPrefs.SetInt("noAds", 1);
        Assert.False(ads.TryShowIngame());
        PlayerPrefs.SetInt("noAds", 0);
        Assert.True(ads.TryShowIngame());
        Assert.Equal(2, AndroidJavaObject.calls.Count(c => c.methodName == "showFullAd"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FromTheSecondSessionTheLoaderShowsTheEntryAdOnceThePrivacyPolicyIsAccepted()
    {
        Boot();
        // The first session goes straight to the menu with no Loader; CloseGame keeps the prefs,
        // so the next Boot is session two.
        Assert.Null(Object.FindObjectOfType<Loader>());
        CloseGame();
        Boot();
        var loader = Object.FindObjectOfType<Loader>();
        Assert.True(loader.pp.activeSelf);
        Assert.False(Called("showFullAd", "10"));
        Tap(loader.pp, "Play");
        Step(3);
        Assert.True(Called("showFullAd", "10"));
        // Compared with == rather than Assert.Null, so a destroyed Loader counts as gone even
        // though the reference still points at it.
        Assert.True(loader == null);
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy"));
        Assert.Empty(Exceptions);
    }

    // The SDK's entry ad never gets ready: the loader stops waiting after its timeout and leaves the menu.
    [Fact]
    public void TheLoaderGivesUpOnAnEntryAdThatNeverGetsReady()
    {
        Boot();
        CloseGame();
        Boot();
        var loader = Object.FindObjectOfType<Loader>();
        // Removing the callback handler's object before Play is how this test keeps the entry ad
        // from ever getting ready.
        Object.DestroyImmediate(AdVedioCallBack.Instance.gameObject);
        Tap(loader.pp, "Play");
        // The loader's timeout must run out within StepUntil's limit of 900 frames or 10 s of real
        // time, or this fails.
        StepUntil(() => loader == null);
        Assert.False(Called("showFullAd", "10"));
        Assert.Empty(Exceptions);
    }

    // A finger down where the SDK reports its video icon, for one frame.
    static void TouchVideoIcon()
    {
        AndroidJavaObject.answers["checkVideoIconClick"] = true;
        // For the one stepped frame the SDK reports an icon hit and a Began touch is present; both
        // are removed afterwards so later frames touch nothing.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
        Step();
        Input.touches = new Touch[0];
        AndroidJavaObject.answers.Remove("checkVideoIconClick");
    }

    // On a German device: the garage's free-upgrade icon levels the bike up once a cooldown, the coin icon pays 2000.
    [Fact]
    public void TheSdksVideoIconsLevelTheBikeUpOnceACooldownAndPayCoins()
    {
        AndroidJavaObject.answers["getLanguage"] = "de";
        PlayerPrefs.SetInt("PlayerLevel", 3);
        var mc = OpenMenu(soft: 100);
        mc.paneLoader.SetActive(true);
        Assert.Equal("LADEN", mc.paneLoader.GetComponentInChildren<TextMesh>().text);
        mc.paneLoader.SetActive(false);
        var garage = OpenGarage(mc);
        Tap(garage.gameObject, "ShowUpgrade");
        var before = Saved(0);
        TouchVideoIcon();
        Assert.True(Called("showVideo", "14"));
        AdVedioCallBack.Instance.handleResult("1");
        // One free level raises both extraTime and totalLives by one over the state saved before
        // the touch.
        Assert.Equal(before.extraTime + 1, Saved(0).extraTime);
        Assert.Equal(before.totalLives + 1, Saved(0).totalLives);

        AndroidJavaObject.calls.Clear();
        TouchVideoIcon();
        Step();
        Assert.False(Called("showVideo", "14"));
        // Right after the first use, the popup shows 110 to 119 seconds of cooldown left.
        Assert.Matches("Cooldown time left:\n11\\d s", mc.popupOneButton.text.text);
        Tap(mc.popupOneButton.gameObject, "OneButtonPopup");

        // With a balance of 100, the speed upgrade opens the buy-money popup, where the same icon
        // pays coins instead.
        Tap(garage.gameObject, "buttonSpeedUpgrade");
        Assert.True(mc.buyMoneyPopupController.gameObject.activeSelf);
        long money = Soft;
        TouchVideoIcon();
        Assert.True(Called("showVideo", "14"));
        AdVedioCallBack.Instance.handleResult("1");
        Assert.Equal(money + 2000, Soft);
        Assert.Empty(Exceptions);
    }
}
