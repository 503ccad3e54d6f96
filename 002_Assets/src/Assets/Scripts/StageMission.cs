/*
 * Describes one stage mission: its type, its target value (the condition), the reward paid once a
 * value reaches that target, and the player's progress, which is capped at the target. Float
 * inputs are rounded to whole numbers before they are stored or compared. The mission's type
 * selects its localization key, and a MissionUI can be attached to it for display.
 */
using UnityEngine;

public class StageMission
{
    #region Fields

    /// <summary>
    /// Indexed by (int)_Type, so entries must follow the MissionType order; a type value of 4 or
    /// more throws IndexOutOfRangeException.
    /// </summary>
    readonly string[] MissionKey = {
    "gameplay_missions_overtake",
    "gameplay_missions_oneWheel",
    "gameplay_missions_wrongWay",
        "opponent_quest_daily"
	};
    readonly string[] MissionKeySummary = {
    "gameplay_missions_overtake_new",
    "gameplay_missions_oneWheel_new",
    "gameplay_missions_wrongWay_new",
            "opponent_quest_daily"
	};

    int _Condition;
    int _Reward;
    int _Progress;
    MissionType _Type;
    MissionUI _UI;

    #endregion

    #region Constructor

    public StageMission(MissionType type, int condition, int reward)
    {
        _Type = type;
        _Condition = condition;
        _Reward = reward;
    }

    public StageMission(MissionType type, float condition, int reward)
    {
        _Type = type;
        // Mathf.RoundToInt rounds to the nearest integer, e.g. 99.6 becomes 100.
        _Condition = Mathf.RoundToInt(condition);
        _Reward = reward;
    }

    #endregion

    #region Properties

    public MissionType Type { get { return _Type; } }
    public int Condition { get { return _Condition; } }
    /// <summary>
    /// Formats with digit grouping, e.g. 12000 becomes "12,000" in an English culture; a target of
    /// zero or less shows "-".
    /// </summary>
    public string ConditionString { get { return _Condition > 0 ? _Condition.ToString("N0") : "-"; } }
    public int Progress
    {
        get
        {
            return _Progress;
        }
        set
        {
            // Clamps to the target, e.g. with Condition 500 a value of 620 is stored as 500.
            _Progress = Mathf.Min(value, Condition);
        }
    }
    public int Reward { get { return _Reward; } }
    public bool IsAvailable { get { return _Condition > 0; } }
    public bool IsFinished(int value)
    {
        // With a Condition of 0, any value of 0 or more counts as finished.
        return value >= _Condition;
    }
    public bool IsFinished(float value)
    {
        return Mathf.RoundToInt(value) >= _Condition;
    }
    public string MissionName { get { return LocalizationManager.GetText(MissionKey[(int)_Type]); } }

    public string MissionNameSummary { get { return LocalizationManager.GetText(MissionKeySummary[(int)_Type]); } }
    
    public MissionUI UI { get { return _UI; } private set { _UI = value; } }
    #endregion

    #region Public Methods

    /// <summary>
    /// All or nothing: the full Reward once the value reaches Condition, otherwise 0.
    /// </summary>
    public int CheckAndGetReward(int value)
    {
        if (IsFinished(value))
            return Reward;
        return 0;
    }

    public int CheckAndGetReward(float value)
    {
        return CheckAndGetReward(Mathf.RoundToInt(value));
    }

    public void RegisterUI(MissionUI ui)
    {
        UI = ui;
    }

    #endregion

}
