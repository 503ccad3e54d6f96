/*
 * Builds one streak-end reward from its index. A positive car id from DailyMaxRewardData selects
 * the bike-specific soft and hard amounts; otherwise the plain maximum amounts are used.
 * GetDailyMaxRewardEnum then picks which kind of reward to show.
 */
using System;

[Serializable]
public class DailyMaxReward {

    public int id;
    public int soft;
    public int hard;
    public int bikeId;
    public DailyMaxReward(int i) {
        id = i;
        bikeId = DailyMaxRewardData.GetCarId(i);
        if (bikeId > 0)
        {
            soft = DailyMaxRewardData.GetSoftAmountBike(i);
            hard = DailyMaxRewardData.GetHardAmountBike(i);

        }
        else
        {
            soft = DailyMaxRewardData.GetMaxSoftReward(i);
            hard = DailyMaxRewardData.GetMaxHardReward(i);

        }
    }

    public DailyMaxRewardEnum GetDailyMaxRewardEnum() {
        if (bikeId > 0)
        {
            // Bike is returned only while carsInfo is loaded and that car is not yet available.
            // Otherwise the currencies are given instead.
            if (CarsData.carsInfo != null && !CarsData.carsInfo[bikeId].available)
            {
                return DailyMaxRewardEnum.Bike;
            }
            return DailyMaxRewardEnum.SoftAndHard;
             
        }
        if (soft > 0) return DailyMaxRewardEnum.Soft;
        if (hard > 0) return DailyMaxRewardEnum.Hard;
        return DailyMaxRewardEnum.Soft;
    }
}
