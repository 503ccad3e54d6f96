/*
 * Builds the mission rows for the current stage and feeds progress into them. Awake registers with
 * StageController only in story mode and always hides the object. SetMissions clones the template
 * row for each available mission, stacks the clones 75 units apart and hands each one to its
 * matching mission object. SetProgress then updates the first mission of a given type through that
 * registered row.
 */
using System.Linq;
using UnityEngine;

public class StageMissions : MonoBehaviour
{
    [SerializeField] public Sprite[] missionSprites;
    [SerializeField] MissionUI _MissionUI;

    #region Main Methods

    void Awake()
    {
        if (Global.isStoryMode)
        {
            StageController.RegisterMissionsController(this);
        }

        Hide();
    }

    #endregion

    #region Public Methods

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetMissions()
    {
        MissionUI NewMissionUI;
        var Index = 0;
        foreach (var mission in StageController.Current.AvailableMissions)
        {
            NewMissionUI = Instantiate<MissionUI>(_MissionUI);
            NewMissionUI.transform.SetParent(_MissionUI.transform.parent);
            // Clones share the template's parent; the third mission (Index 2) sits at y = -150.
            NewMissionUI.transform.localPosition = new Vector3(0.0f, -75.0f * Index, 0.0f);
            // The sprite is chosen by (int)mission.Type, and each row starts at progress 0.
            NewMissionUI.Set(mission.MissionName, mission.Condition, 0, missionSprites[(int)mission.Type]);
            NewMissionUI.gameObject.SetActive(true);
            if (mission.Type == MissionType.OVERTAKE)
            {
                StageController.Current.Overtake.RegisterUI(NewMissionUI);
            }
            else if (mission.Type == MissionType.ONE_WHEEL)
            {
                StageController.Current.OneWheel.RegisterUI(NewMissionUI);
            }
            else if (mission.Type == MissionType.WRONG_WAY)
            {
                StageController.Current.WrongWay.RegisterUI(NewMissionUI);
            }
            Index++;
        }
    }

    public void SetProgress(MissionType type, int progress)
    {
        // FirstOrDefault yields null when no mission has this type; missing or unavailable
        // missions are ignored.
        var mission = StageController.Current.AvailableMissions.FirstOrDefault((m) => m.Type == type);
        if (mission != null && mission.IsAvailable)
        {
            mission.Progress = progress;
            mission.UI.SetProgress(mission.Progress, mission.Condition);
        }
    }

    public void SetProgress(MissionType type, float progress)
    {
        // Mathf.RoundToInt sends halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
        SetProgress(type, Mathf.RoundToInt(progress));
    }

    #endregion
}
