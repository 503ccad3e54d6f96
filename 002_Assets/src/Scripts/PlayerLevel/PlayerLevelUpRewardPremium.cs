/*
 * Adds a reward chance to the normal reward data; its Log hides the base one.
 */
using UnityEngine;

public class PlayerLevelUpRewardPremium : PlayerLevelUpRewardNormal
{
	public float rewardChance;

	string LogTag = "[PlayerLevelUpRewardPremium] ";

	public new void Log ()
	{
	}
}
