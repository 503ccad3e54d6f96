/*
 * Loads the "dailyMaxReward" table through TSVManager on the first getter call and returns its
 * cells as integers, looked up by row id and column name.
 */
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;

public class DailyMaxRewardData
{
	/// <summary>
	/// Set only after LoadTSV returns, so a load that throws is retried on the next call.
	/// </summary>
	static bool Init;
	static TSVData data;

	static void Initialize()
	{
		if (!Init) {
			data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyMaxReward");
			Init = true;
		}
	}

	public static int GetMaxRewardAmount()
	{
		if (!Init) {
			Initialize ();
		}
		return data.Count;
	}

	public static int GetMaxSoftReward(int idMaxReward)
	{
		if (!Init) {
			Initialize ();
		}
		// int.Parse reads with the current culture and throws if the cell is not a whole number.
		return int.Parse(data[idMaxReward]["max_streak_soft"]);
	}
	public static int GetMaxHardReward(int idMaxReward)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data[idMaxReward]["max_streak_hard"]);
	}
	public static int GetCarId(int idMaxReward)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data[idMaxReward]["car_id"]);
	}
	public static int GetSoftAmountBike(int idMaxReward)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data[idMaxReward]["soft_amount_bike"]);
	}
	public static int GetHardAmountBike(int idMaxReward)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data[idMaxReward]["hard_amount_bike"]);
	}
}
