using System;
using UnityEngine;

[System.Serializable]
public class MissionBase
{
	/// <summary>
	/// Type of mission.
	/// </summary>
	public MissionType missionType;
	
	/// <summary>
	/// The conditional that must be fulfilled to complete a mission.
	/// E.g. if mission says overtake 2 cars = 2
	/// </summary>
	public int conditional;

	/// <summary>
	/// The progress of the mission.
	/// E.g. overtake 1/2 cars, progress = 1
	/// </summary>
	public int progress;
}

public class MissionController : MonoBehaviour
{
	//	just contains a list of missions
	MissionBase[] missions;

	public void Init(MissionBase[] _missions)
	{
		missions = _missions;

		SetMission(missions);
	}

	//	used to show missions in UI
	public void SetMission(MissionBase[] missionsBase)
	{
		GameInterface.instance.missionControllerGUI.SetMissions(missionsBase);
	}

	public void OnOverTake()
	{
		if (missions != null)
		{
			for (int index = 0; index < missions.Length; ++index)
			{
				if (missions[index].missionType == MissionType.OVERTAKE)
				{
					//	increase progress
					missions[index].progress++;

					//	update mission ui
					GameInterface.instance.missionControllerGUI.UpdateProgress(missions[index]);

					return;
				}
			}
		}
	}

	public void OnDistanceTravelled_ONE_WHEEL()
	{
		if (missions != null)
		{
			for (int index = 0; index < missions.Length; ++index)
			{
				if (missions[index].missionType == MissionType.ONE_WHEEL)
				{
					//	update progress
					missions[index].progress = (int)(OneWheelDrivingButton.s_DistanceTravelled + (OneWheelDrivingButton.IsOnOneWheel
                                                                                         ? (GameController.instance.playerObj.transform.position.x - OneWheelDrivingButton.s_LastPosition) / 1.33f
                                                                                         : 0));
					
					//	update mission ui
					GameInterface.instance.missionControllerGUI.UpdateProgress(missions[index]);
				}
			}
		}
	}

    public void OnDistanceTravelled_WRONG_WAY()
    {
        if (missions != null)
        {
            for (int index = 0; index < missions.Length; ++index)
            {
                if (missions[index].missionType == MissionType.WRONG_WAY)
                {
                    //	update progress
                    if (GameController.instance.wrongWayDistance > 0)
                    {
                        missions[index].progress = (int)GameController.instance.wrongWayDistance;
                    }
                    
                    //	update mission ui
                    GameInterface.instance.missionControllerGUI.UpdateProgress(missions[index]);
                }
            }
        }
    }
}
