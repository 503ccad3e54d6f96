/// <summary>
/// Holds the soft and hard amounts read from one dailyQuestsReward row.
/// </summary>
public class DailyReward
{
	public int soft = 0;
	public int hard = 0;
	public DailyReward(int dailyRewardId)
	{
		soft = DailyQuestesRewardData.GetSoftReward (dailyRewardId);
		hard = DailyQuestesRewardData.GetHardReward (dailyRewardId);
	}
}
