using UnityEngine;

public class MissionControllerGUI : MonoBehaviour
{
	//	mission ui prefab
	public MissionUI prefabMissionUI;

	//	each mission has its own sprite
	public Sprite[] missionSprites;
	
	//	returns all missions
	public MissionUI[] activeMissions;

	/// <summary>
	/// missionSprites is indexed by the numeric mission type, so it needs an entry for every type
	/// used.
	/// </summary>
	public void SetMissions(MissionBase[] missionBase)
	{
		//	start a new array for all missions
		activeMissions = new MissionUI[missionBase.Length];

		for (int index = 0; index < missionBase.Length; ++index) 
		{
			activeMissions[index] = Instantiate(prefabMissionUI);

			activeMissions[index].transform.SetParent(transform);

			// Rows stack 80 units downward, so index 2 sits at y = -315.
			activeMissions[index].transform.localPosition = new Vector3(350f, -155f - (80f * index), 0);

			//	set values from mission into ui
			activeMissions[index].Set(missionBase[index].conditional, missionBase[index].progress, missionSprites[(int)missionBase[index].missionType], missionBase[index].missionType);		
		}
	}

	public MissionUI SetMission(MissionBase missionBase)
	{
		//	start a new array for all missions
		activeMissions = new MissionUI[1];

		activeMissions[0] = Instantiate(prefabMissionUI);
		
		activeMissions[0].transform.SetParent(transform);
		
		activeMissions[0].transform.localPosition = new Vector3(350f, -155f, 0);
		
		//	set values from mission into ui
		activeMissions[0].Set(missionBase.conditional, missionBase.progress, missionSprites[(int)missionBase.missionType], missionBase.missionType);

		return activeMissions[0];
	}

	public void UpdateProgress(MissionBase missionBase)
	{
		for (int index = 0; index < activeMissions.Length; ++index)
		{
			// Every entry with a matching type is updated, not just the first.
			if (activeMissions[index].missionType == missionBase.missionType)
			{
				//	updates ui
				if (missionBase.progress > missionBase.conditional)
				{
					activeMissions[index].SetProgress(missionBase.conditional, missionBase.conditional);

				} else {

					activeMissions[index].SetProgress(missionBase.progress, missionBase.conditional);
				}
			}
		}
	}
}
