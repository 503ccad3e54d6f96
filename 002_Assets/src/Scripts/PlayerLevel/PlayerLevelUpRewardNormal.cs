/*
 * Plain data for one level-up reward: amounts, car id, graphic id and target player level.
 */
using UnityEngine;

public class PlayerLevelUpRewardNormal
{
	public int rewardId;
	public int softAmmount;
	public int hardAmmount;
	public int carId;
	public string grafId;
	public int forPlayerLevel;

	string LogTag = "[PlayerLevelUpRewardNormal] ";

	public void Log ()
	{
	}
}
