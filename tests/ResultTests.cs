/*
 * Plays a race to its end through CrashOnLastLife and then checks the revive and result windows.
 * It checks that skipping the revive pays cash by the sheet formula and saves the score. Paying
 * with premium currency or a watched video instead resumes the race. Video results arrive as
 * strings through the ad callback, and purchases through ShopManager. A story stage ridden past
 * its finish must show the stage summary and save the stars earned.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 8: the last life ends the race: revive window, then results with score and cash; revive by premium or video.
public class ResultTests : GameTest
{
    [Fact]
    public void LastLifeOpensResultsWithScoreAndCashFromTheBikesBonuses()
    {
        // A near-miss bonus of 2 adds 1 per miss on top of the sheet's rate in the cash formula.
        StartRace(Global.PlayModeType.one_line, nearMissBonus: 2f);
        CrashOnLastLife();
        // Set after the crash but before the results are computed, so the cash counts exactly 10
        // near misses.
        Bike.overTaked = 10;
        var shop = ShopManager.instance;
        decimal money = shop.GetMoney();
        Tap(UI.reviveWindow.gameObject, "SkipRevive");
        var result = UI.resultWindow.GetComponentInChildren<ResultWindow>(true);
        StepUntil(() => result.gameObject.activeInHierarchy, 10);
        Assert.False(UI.reviveWindow.gameObject.activeSelf);

        var sheets = InGameTSVManager.instance;
        // Each term is truncated separately. For example, distance 1000 with CashDistance 10 gives
        // 100; CashNearMiss 5 gives 10 × (5 + 2 − 1) = 60; over100Time 0 adds 0; the total is 160.
        int cash = (int)(Game.distanceTravelled / sheets.CashDistance(0)) + (int)(10 * (sheets.CashNearMiss(0) + 2f - 1f))
            + (int)(Game.over100Time * sheets.CashFast(0));
        Assert.Equal(money + cash, shop.GetMoney());
        // The near-miss term alone is 10 × (CashNearMiss + 1), already above 10 × CashNearMiss, so
        // this holds while the other terms are non-negative.
        Assert.True(cash > 10 * sheets.CashNearMiss(0));
        int score = (int)Game.score;
        Assert.Equal(score.ToString(), result.scoreText.text);
        // A one_line race saves its score under scoreOneWay. The high-score badge shows because
        // nothing was saved before.
        Assert.Equal(score, PlayerPrefs.GetInt("scoreOneWay"));
        Assert.True(result.highScore.activeSelf);
        Assert.Equal(10, PlayerPrefs.GetInt("nearMisses"));
        // the counting runs to the total earned
        StepUntil(() => result.endMoney.text == cash.ToString(), 200);
        AssertNoErrors();
        Tap(result.gameObject, "Garage");
        // The cash must still be there after returning to the menu, so the payment is saved and
        // not just displayed.
        StepUntil(() => MenuController.instance != null, 300);
        Assert.Equal(money + cash, ShopManager.instance.GetMoney());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ReviveWithPremiumDebitsItAndTheRaceGoesOn()
    {
        StartRace(Global.PlayModeType.one_line);
        CrashOnLastLife();
        Assert.Equal(InGameTSVManager.instance.ReviveHardCost(0).ToString(), UI.reviveWindow.transform.Find("_HardPrice").GetComponent<TextMesh>().text);
        var shop = ShopManager.instance;
        // Hard currency is credited first, so the balance can pay the revive.
        shop.CreditBalance(100, ShopManager.CurrencyType.hard);
        decimal hard = shop.GetMoney(ShopManager.CurrencyType.hard);
        Tap(UI.reviveWindow.gameObject, "HardRevive");
        Step();
        Assert.Equal(hard - InGameTSVManager.instance.ReviveHardCost(0), shop.GetMoney(ShopManager.CurrencyType.hard));
        Assert.False(Game.gameOver);
        Assert.False(UI.reviveWindow.gameObject.activeSelf);
        // After one revive, CanRevive reports false.
        Assert.False(ReviveWindow.CanRevive);
        // The race resumes only once the pause and the bike reset are over, and then the bike must
        // regain speed.
        StepUntil(() => !Game.isPaused && !Game.carResetting, 150);
        Step(30);
        Assert.True(Bike.isMoving && Bike.currentSpeed > 20f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ReviveWithTooLittlePremiumShowsThePopupAndDebitsNothing()
    {
        StartRace(Global.PlayModeType.one_line);
        CrashOnLastLife();
        var shop = ShopManager.instance;
        // The whole hard balance is debited, leaving exactly 0 for the revive.
        shop.DebitBalance(shop.GetMoney(ShopManager.CurrencyType.hard), ShopManager.CurrencyType.hard);
        Tap(UI.reviveWindow.gameObject, "HardRevive");
        Step();
        Assert.Equal(0m, shop.GetMoney(ShopManager.CurrencyType.hard));
        Assert.True(UI.reviveWindow.GetComponentInChildren<Popup>(true).gameObject.activeSelf);
        // The failed payment leaves the game over, and the popup shows instead.
        Assert.True(Game.gameOver);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ReviveByVideoWhenTheAdSdkReportsItWatched()
    {
        StartRace(Global.PlayModeType.one_line);
        CrashOnLastLife();
        Tap(UI.reviveWindow.gameObject, "VideoRevive");
        Step();
        // The game stays frozen while the video is requested. The call's second argument must be
        // "14".
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(AndroidJavaObject.calls, c => c.methodName == "showVideo" && (string)c.args[1] == "14");
        // A result of "0" does not revive. "1" restores the time scale, clears game over and marks
        // the results as coming after a video.
        AdVedioCallBack.Instance.handleResult("0");
        Step(2);
        Assert.True(Game.gameOver);
        AdVedioCallBack.Instance.handleResult("1");
        Step(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.gameOver);
        Assert.True(ResultWindow.s_IsAfterVideo);
        StepUntil(() => !Game.isPaused && Bike.isMoving && !Game.carResetting, 150);
        Assert.Empty(Exceptions);
    }

    // A story stage ridden to its finish: the stage summary shows success, saves the stars the time left earns and
    // pays the stage's reward for them (with mission rewards; a level-up from the race's experience may pay on top).
    [Fact]
    public void StoryStageReachedInTimeShowsTheSummaryAndSavesItsStarsAndReward()
    {
        StartStory(0);
        var sheets = InGameTSVManager.instance;
        decimal money = ShopManager.instance.GetMoney();
        // The ride goes in two legs: to 400 short of the finish, then to 400 past it.
        RideTo(sheets.StageFinishDistance(0) - 400f);
        RideTo(sheets.StageFinishDistance(0) + 400f);
        Assert.True(Game.gameOver && Game.StageWon);
        var summary = UI.resultWindow.GetComponentInChildren<StageSummary>(true);
        StepUntil(() => summary.gameObject.activeInHierarchy, 10);
        // Stars depend on the gameTime at the end. Stage 0 saves them, and stage 1 is saved as 0
        // instead of the absent default -1.
        int stars = sheets.GetStars(0, Game.gameTime);
        Assert.True(stars > 0);
        Assert.Equal("SUCCESS!", summary.message.text);
        Assert.Equal(stars, PlayerPrefs.GetInt("stage0"));
        Assert.Equal(0, PlayerPrefs.GetInt("stage1", -1));
        int paid = int.Parse(summary.totalMoney.text);
        // Mission rewards or a level-up may add to the total, so only a lower bound can be
        // checked.
        Assert.True(paid >= sheets.GetReward(0, stars), "summary pays " + paid);
        Assert.True(ShopManager.instance.GetMoney() >= money + paid);
        StepUntil(() => summary.buttons.All(b => b.activeSelf), 120);
        AssertNoErrors();
        Assert.Empty(Exceptions);
    }
}
