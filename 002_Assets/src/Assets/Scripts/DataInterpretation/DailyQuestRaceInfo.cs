/// <summary>
/// Builds one daily quest race description by reading every column of its row through
/// DailyQuestRaceData, one getter per field. The first getter call loads the table. A missing row
/// or an unparsable cell makes the constructor throw, so no half-filled object is returned. Two
/// flag fields come from integer codes.
/// </summary>
public class DailyQuestRaceInfo
{
	public int raceId;
	public int overtake;
	public int oneWheel;
	public int wrongWay;
	public int idAi;
	public bool twoWay;
	public int stageMapId;
	public int weatherId;
	public int timeOfDayId;
	public int finishDistance = 0;
	public float stageStartingTime = 0;
	public float stageAdditionalTime = 10;
	public bool videoContinueCondition = true;
	public int premiumContinuationCost = 1;
	public float[] timeGatesDistances;
	public float[] timeGateBonuses;
	public int x1 = 800;
	public int y = 100;
	public int x2 = 600;
	public int x3 = 600;
	public float z1 = 0.16f;
	public float z2 = 0.19f;
	public float z3 = 0.18f;
	public float zMax = 1.5f;
	public int[] carSpawnModif;
	public DailyQuestRaceInfo (int _raceId)
	{
		raceId = _raceId;
		overtake = DailyQuestRaceData.GetOvertakeMission (raceId);
		oneWheel = DailyQuestRaceData.GetOneWheelMission (raceId);
		wrongWay = DailyQuestRaceData.GetWrongWayMission (raceId);
		idAi = DailyQuestRaceData.GetIdAi (raceId);
		// Only a stage_mode of exactly 1 sets twoWay; 0, 2 or any other value give false.
		twoWay = DailyQuestRaceData.GetStageMode(raceId) == 1;
		stageMapId = DailyQuestRaceData.GetStageMapId (raceId);
		weatherId = DailyQuestRaceData.GetWeatherStage (raceId);
		timeOfDayId = DailyQuestRaceData.GetTimeOfDay (raceId);
		finishDistance = DailyQuestRaceData.GetFinishDistance (raceId);
		stageStartingTime = DailyQuestRaceData.GetStageStartingTime (raceId);
		// The integer from the table widens to float here.
		stageAdditionalTime = DailyQuestRaceData.GetStageAdditionalTime(raceId);
		// Only the code 1 turns this on; any other number turns it off.
		videoContinueCondition = DailyQuestRaceData.GetVideoContinueCondition(raceId) == 1;
		premiumContinuationCost = DailyQuestRaceData.GetPremiumContinuationCost(raceId);
		// The gate distances and bonuses come from separate columns and are stored as returned.
		timeGatesDistances = DailyQuestRaceData.GetTimepointDistance(raceId);
		timeGateBonuses = DailyQuestRaceData.GetTimepointTime(raceId);

		x1 = DailyQuestRaceData.GetX1(raceId);
		y = DailyQuestRaceData.GetY(raceId);
		x2 = DailyQuestRaceData.GetX2(raceId);
		x3 = DailyQuestRaceData.GetX3(raceId);
		z1 = DailyQuestRaceData.GetZ1(raceId);
		z2 = DailyQuestRaceData.GetZ2(raceId);
		z3 = DailyQuestRaceData.GetZ3(raceId);
		zMax = DailyQuestRaceData.GetZMax(raceId);
		carSpawnModif = DailyQuestRaceData.GetCarSpawnModif(raceId);
	}
}
