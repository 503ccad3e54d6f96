/// <summary>
/// Kinds of maximum daily mission reward: soft, hard, both, or a bike.
/// </summary>
public enum DailyMaxRewardEnum
{
	Soft,
	Hard,
	SoftAndHard,
	Bike
}
