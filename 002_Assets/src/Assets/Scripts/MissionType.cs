/// <summary>
/// Mission kinds, such as overtaking or riding the wrong way.
/// </summary>
public enum MissionType
{
	OVERTAKE,
	ONE_WHEEL,
	WRONG_WAY,
	NM,
	AI
}
