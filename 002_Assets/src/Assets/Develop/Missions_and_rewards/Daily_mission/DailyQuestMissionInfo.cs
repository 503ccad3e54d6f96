/*
 * Builds one daily quest entry. The id-based constructor draws a random car and race for that
 * daily from DailyQuestsData, maps the car id to an index, and builds the race info and reward.
 * Offline or with multiplayer switched off, a race with idAi above zero is swapped for one with
 * idAi of zero.
 */
using UnityEngine;

public class DailyQuestMissionInfo {
    public int dailyId;
    public int dayInRow;
    public string carId;
    public int carIndex;
    public int raceId;

    public DailyQuestRaceInfo dailyQuestRaceInfo;
    public DailyReward dailyReward;

    public DailyQuestMissionInfo(int _dailyId) {
        dailyId = _dailyId;
        var carIds = (DailyQuestsData.GetCarId(dailyId));
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // drawn; an empty list would throw.
        carId = carIds[Random.Range(0, carIds.Length)];
        carIndex = GetCarIndex(carId);
        var raceIds = (DailyQuestsData.GetRaceId(dailyId));
        raceId = raceIds[Random.Range(0, raceIds.Length)];
        dailyQuestRaceInfo = new DailyQuestRaceInfo(raceId);

        if (!KIllSwitch.multiplayer || !Connectivity.IsInternetConnected()) {
            if (dailyQuestRaceInfo.idAi > 0) {
                dailyQuestRaceInfo = null;
                // The loop does not stop at a match, so the last race with idAi of zero wins; if
                // none qualifies, race 0 is used.
                for (var i = 0; i < raceIds.Length; i++) {
                    var qInfo = new DailyQuestRaceInfo(raceIds[i]);
                    if (qInfo.idAi == 0) {
                        dailyQuestRaceInfo = new DailyQuestRaceInfo(raceIds[i]);
                    }
                }
                if (dailyQuestRaceInfo == null) {
                    dailyQuestRaceInfo = new DailyQuestRaceInfo(0);
                }
            }
        }

        // Indexes the reward list by today's daily win count; for example, 2 wins picks the third
        // entry.
        dailyReward = new DailyReward(DailyQuestsData.GetRewardDailyId(dailyId)[DailyQuestsManager.GetDailyRacersWinInDay()]);
    }

    /// <summary>
    /// Leaves dailyId at 0 and dailyReward null, and skips the offline race swap.
    /// </summary>
    public DailyQuestMissionInfo(int _raceId, string _carId) {
        carId = _carId;
        carIndex = GetCarIndex(carId);
        raceId = _raceId;
        dailyQuestRaceInfo = new DailyQuestRaceInfo(raceId);
    }
    
    /// <summary>
    /// "CarN" maps to N-1 for 1 to 15; "Police" and any other id map to 15.
    /// </summary>
    private int GetCarIndex(string carId) {
        switch (carId) {
            case "Car1":
                return 0;
            case "Car2":
                return 1; 
            case "Car3":
                return 2; 
            case "Car4":
                return 3; 
            case "Car5":
                return 4; 
            case "Car6":
                return 5; 
            case "Car7":
                return 6; 
            case "Car8":
                return 7; 
            case "Car9":
                return 8; 
            case "Car10":
                return 9; 
            case "Car11":
                return 10; 
            case "Car12":
                return 11; 
            case "Car13":
                return 12; 
            case "Car14":
                return 13; 
            case "Car15":
                return 14; 
            case "Police":
                return 15; 
        }
        return 15;
    }
}
