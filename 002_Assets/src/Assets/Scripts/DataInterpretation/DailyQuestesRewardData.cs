/*
 * Lazily loads the "dailyQuestsReward" table and returns each reward row's soft and hard amounts
 * as integers.
 */
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class DailyQuestesRewardData
{
	static bool Init;
	static TSVData data;

	/// <summary>
	/// Public, so callers can load the table before the first reward lookup.
	/// </summary>
	public static void Initialize()
	{
		if (!Init) {
			data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyQuestsReward");
			Init = true;
		}
	}

	public static int GetSoftReward(int rewardDailyId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data[rewardDailyId]["soft_reward"]);
	}


	public static int GetHardReward(int rewardDailyId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data[rewardDailyId]["hard_reward"]);
	}
}
