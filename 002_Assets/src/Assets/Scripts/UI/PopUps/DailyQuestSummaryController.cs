/*
 * Shows the result of a daily quest race. It judges the win against the race's targets, records it
 * and pays the daily reward. Once the day's win count reaches its race count, it also pays the
 * day's maximum reward. It then offers the first locked bike with a premium price.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyQuestSummaryController : MonoBehaviour
{
    public DailyRewardsController dailyRewardsController;
    public DailyMaxRewardsController dailyMaxRewardsController;
    public SuperSaleBike superSaleBike;

    public void Show(DailyRaceStats stats, bool lost)
    {
        DailyQuestMissionInfo info = DailyQuestsManager.GetDailyQuestMissionInfo();
        DailyQuestRaceInfo race = info.dailyQuestRaceInfo;
        // A win needs no loss and every target met; e.g. targets of 10 overtakes, 2 one-wheel and
        // 0 wrong-way with stats 12, 2, 0 count as a win.
        bool win = !lost && stats.nearHits >= race.overtake && stats.oneWheelDriving >= race.oneWheel && stats.wrongWay >= race.wrongWay;

        gameObject.SetActive(true);
        dailyRewardsController.Show(win);
        PlayerLevelManager.Instance.AddExpForDailyQuest(info.raceId, win);

        if (win)
        {
            ShopManager.instance.CreditBalance(info.dailyReward.soft, ShopManager.CurrencyType.soft);
            ShopManager.instance.CreditBalance(info.dailyReward.hard, ShopManager.CurrencyType.hard);

            // Read before WinDaily records this win.
            DailyMaxReward maxReward = DailyQuestsManager.GetDailyMaxReward();
            DailyQuestsManager.WinDaily();
            // The maximum reward is either a bike, unlocked and saved at once, or soft and hard
            // currency.
            if (DailyQuestsManager.GetDailyRacersWinInDay() >= DailyQuestsManager.GetDailyRacersInDay())
            {
                if (maxReward.GetDailyMaxRewardEnum() == DailyMaxRewardEnum.Bike)
                {
                    CarsData.carsInfo[maxReward.bikeId].available = true;
                    CarsData.carsInfo[maxReward.bikeId].Save();
                }
                else
                {
                    ShopManager.instance.CreditBalance(maxReward.soft, ShopManager.CurrencyType.soft);
                    ShopManager.instance.CreditBalance(maxReward.hard, ShopManager.CurrencyType.hard);
                }
                dailyMaxRewardsController.Show(maxReward.id);
            }
        }
        else
        {
            DailyQuestsManager.LoseDaily();
        }

        // -1 matches no bike, so none is skipped.
        CheckOffersBottom(-1);
    }

    public void CheckOffersBottom(int boughtBikeId)
    {
        for (int i = 0; i < CarsData.carsInfo.Length; i++)
        {
            // The search stops at the first match in carsInfo order; with no match the offer is
            // hidden.
            if (i != boughtBikeId && !CarsData.carsInfo[i].available && InGameTSVManager.instance.GetCarPremiumPrice(i) > 0)
            {
                superSaleBike.gameObject.SetActive(true);
                superSaleBike.Show(i);
                return;
            }
        }
        superSaleBike.gameObject.SetActive(false);
    }

    void BackToMenu()
    {
        Global.sceneToLoad = "MainMenu";
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
    }
}
