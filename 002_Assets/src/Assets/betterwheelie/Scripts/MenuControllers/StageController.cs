/*
 * Represents one stage pin on the map menu and, for the stage being played, drives in-game
 * progress. Selecting a pin calls UpdateStageFromTSV to load the stage's mode, time and missions
 * from InGameTSVManager, then opens the stage menu; a second click within 0.5 s can start play.
 * OnStartGame sets the clock, finish distance and time-gate tables and passes them to the mission
 * and distance widgets, which register themselves in static fields. OnDistanceTravelled is then
 * fed the player's distance to spawn gates 500 units ahead, add time bonuses and update progress.
 * UpdateStageFromTSV must run before OnStartGame, because _StageTime and the missions are filled
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class StageController : MonoBehaviour
{
    /// <summary>
    /// Set by UpdateStageFromTSV to the id of the stage last opened; the mission lookups in that
    /// method read it.
    /// </summary>
    public static int s_currentStageID = 0;

    [SerializeField]
    int _StageID;
	[SerializeField]
    TextMesh _StageText;
	[SerializeField]
    TextMesh _StageTextShadow;
	[SerializeField]
    StarsController _StarsController;
    


    public int StageID => _StageID;


	public GameObject freeBike;

    public static StageMissions s_MissionsController;
    public static StageDistance s_DistanceController;
    public static StageDistanceMultiplayer s_DistanceMultiplayerController;
    public static StageMenu s_StageMenu;

    /// <summary>
    /// The pin last selected, or a temporary controller made by CreateNextStageFromCurrent;
    /// SelectStage shrinks the previous one before replacing it.
    /// </summary>
    public static StageController _CurrentStageController;

    StageMission _OvertakeMission;
    StageMission _OneWheelMission;
    StageMission _WrongWayMission;
    
    float _FinishDistance;
    float[] _TimeGateBonuses;
    float[] _TimeGatesDistances;
    float _StageTime;
    /// <summary>
    /// Index of the next gate whose bonus is still to be collected; OnStartGame resets it to 0.
    /// </summary>
    int timeGateIndex = 1;
    /// <summary>
    /// Index of the next gate to place ahead of the player; it runs ahead of timeGateIndex because
    /// gates spawn 500 units early.
    /// </summary>
    int timeGateToSpawnIndex = 1;

    /// <summary>
    /// Once true, OnDistanceTravelled stops spawning the finish gate and checks for reaching the
    /// finish instead.
    /// </summary>
    bool finishGateSpawned;

    /// <summary>
    /// Seconds since the last SelectStage; Update grows it each frame so a second click within 0.5
    /// s counts as a quick play.
    /// </summary>
    float openStageLastClickTime = 0;
    
    private void Awake()
    {
        // Only the first stage is patched: a star value of -1 becomes 0, and SelectStage enables
        // play only when Stars is at least 0.
        if (_StarsController != null && _StageID == 0)
        {
            if (_StarsController.GetStars(_StageID)==-1)
            {
                _StarsController.SetStars(0, 0);
            }
        }

    }
	void Update()
	{
		openStageLastClickTime += Time.deltaTime;
	}
    void OnEnable()
    {
        // Skipped when no text mesh is assigned, as on controllers built by
        // CreateNextStageFromCurrent.
        if (_StageText)
        {
            // Shows the stage number from one, so _StageID 4 displays "5".
            _StageText.text = (_StageID + 1).ToString("N0");
            _StageTextShadow.text = _StageText.text;
             _StarsController.ShowStars(_StageID, _StarsController.GetStars(_StageID));
			 				CheckFreeBike();
						}
    }
    public void OnStartGame()
    {
        GameController.instance.gameTime = _StageTime;
        // The stage's table distance plus a per-car offset for the current car.
        _FinishDistance = InGameTSVManager.instance.StageFinishDistance(_StageID)
                          + InGameTSVManager.instance.GetFinishOffset(PlayerCarControl.carID, _StageID);
        timeGateIndex = 0;
        timeGateToSpawnIndex = 0;

        _TimeGatesDistances = InGameTSVManager.instance.TimeGatesDistances(_StageID);
        _TimeGateBonuses = InGameTSVManager.instance.TimeGateBonus(_StageID);
        s_MissionsController.SetMissions();
        s_MissionsController.Show();
        s_DistanceController.SetMidPoints(_FinishDistance,_TimeGatesDistances);
        s_DistanceMultiplayerController.SetMidPoints(_FinishDistance, _TimeGatesDistances);
        s_DistanceController.Show();
    }

    public void OnOverTake()
    {
        s_MissionsController.SetProgress(MissionType.OVERTAKE, GameController.instance.playerObj.overTaked);
    }

    public void OnCrash(bool isGoingSlow = true)
    {
        if (!Global.isStoryMode)
            return;
        
        GameController.instance.gameTime -= InGameTSVManager.instance.GetCarCrashTime(GarageController.selectedCarIndex);
    }

    /// <summary>
    /// Each call spawns at most one time gate and collects at most one bonus. Example: with gates
    /// at 1000 and 2000, the first gate spawns once distance passes 500, and its bonus is added
    /// when distance reaches 1000.
    /// </summary>
    public void OnDistanceTravelled(float distance)
    {
        if (!finishGateSpawned)
        {
            // With _FinishDistance 3000, the finish gate is placed once distance reaches 2500.
            if (distance + 500 >= _FinishDistance)
            {
                SpawnGate(_FinishDistance, GameController.instance.TimeGate, true);
                finishGateSpawned = true;
            }
        }
        else if (distance >= _FinishDistance)
        {
            // Reaching the finish counts only on calls after the gate has spawned, because the
            // else branch is skipped on the call that spawns it.
            GameController.instance.FinishGame();
        }
        if (timeGateToSpawnIndex < _TimeGatesDistances.Length && distance + 500 > _TimeGatesDistances[timeGateToSpawnIndex])
        {
            SpawnGate(_TimeGatesDistances[timeGateToSpawnIndex], GameController.instance.TimeGate, false);
            ++timeGateToSpawnIndex;
        }
        if (timeGateIndex < _TimeGatesDistances.Length && distance >= _TimeGatesDistances[timeGateIndex])
        {
            // Returns the oldest in-use gate to the free pool so SpawnGate can reuse it.
            GameController.instance.timeGatesPool.Enqueue(GameController.instance.timeGatesPoolInUse.Dequeue());
            GameController.instance.gameTime += _TimeGateBonuses[timeGateIndex];
            GameInterface.instance.ShowFloatingTextTimer(((int)_TimeGateBonuses[timeGateIndex]).ToString());
            ++timeGateIndex;
        }

        // A fraction of the finish distance: 1500 of 3000 gives 0.5.
        s_DistanceController.SetProgress( distance / _FinishDistance);
        // Stored one-wheel distance plus, while on one wheel, the current run from s_LastPosition
        // in world x divided by 1.33, the same factor SpawnGate uses to turn distance into world
        // units.
        s_MissionsController.SetProgress(MissionType.ONE_WHEEL, OneWheelDrivingButton.s_DistanceTravelled + ((OneWheelDrivingButton.IsOnOneWheel) ? (GameController.instance.playerObj.transform.position.x - OneWheelDrivingButton.s_LastPosition) / 1.33f : 0));
        s_MissionsController.SetProgress(MissionType.WRONG_WAY, GameController.instance.wrongWayDistance);
    }

    public static void RegisterDistanceController(StageDistance controller)
    {
        s_DistanceController = controller;
    }
    public static void RegisterDistanceMultiplayerController(StageDistanceMultiplayer controller)
    {
        s_DistanceMultiplayerController = controller;
    }
    public static void RegisterMissionsController(StageMissions controller)
    {
        s_MissionsController = controller;
    }
    public static void RegisterStageMenuController(StageMenu controller)
    {
        s_StageMenu = controller;
    }
    /// <summary>
	/// 当前关卡id
	/// </summary>
    public void UpdateStageFromTSV()
    {
		// Records this stage as current and loads its mode, scene, time and missions from the
		// tables.
		s_currentStageID=_StageID;
        Global.playModeType = InGameTSVManager.instance.StagePlayMode(_StageID);
        Global.sceneType = InGameTSVManager.instance.StageSceneType(_StageID);
        // Base time scaled by a modifier chosen by the selected car and its extraTime level minus
        // one.
        _StageTime = InGameTSVManager.instance.StageInitTime(_StageID) * InGameTSVManager.instance.GetExtraTimeMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime-1);

        _OvertakeMission = InGameTSVManager.instance.MissionOvertake(s_currentStageID);
        _OneWheelMission = InGameTSVManager.instance.MissionOneWheel(s_currentStageID);
        _WrongWayMission = InGameTSVManager.instance.MissionWrongWay(s_currentStageID);
    }
	
	
	/// <summary>
	/// Acts only when KIllSwitch.freeBike is on; otherwise freeBike keeps its current state. Shows
	/// freeBike if this stage is listed and its "FreeBike" key for that id is still 0, stopping at
	/// the first match. Each entry that does not match hides it.
	/// </summary>
	void CheckFreeBike(){
		if(KIllSwitch.freeBike){
		for(int i=0; i<FreeBikeData.GetFreeBikesAmount(); i++){
			if(StageID == FreeBikeData.GetStageId(i) && PlayerPrefs.GetInt("FreeBike"+FreeBikeData.GetStageId(i),0) == 0)
			{
				freeBike.SetActive(true);
				break;
			}
			else
			{
				freeBike.SetActive(false);
			}
		}
		}
	}
	

    public void OpenStage()
    {
        // Must come first so SetInfo receives this stage's time.
        UpdateStageFromTSV();
        s_StageMenu.SetInfo(_StageTime);
        s_StageMenu.Show();
        if (Multiplayer.online != null&& Multiplayer.local.AvatarIsReady()&& MultiplayerStage.Instance != null )
            MultiplayerStage.Instance.RefreshLocalAvatar();

        // In story mode, once the tutorial has progressed, this starts the player search and skips
        // the multiplayer shortcut below.
        if (Multiplayer.isStoryMode && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
        {
            Multiplayer.SearchPlayer();
            return;
        }
        // Otherwise, this presses the multiplayer button when the stage is available, the selected
        // tier equals the one-based stage number and the tutorial has progressed; else the
        // multiplayer panel is hidden.
        if (!Multiplayer.isStoryMode && StageMenu.stageAvailable() && MultiplayerStage.SelectedTier == s_currentStageID + 1 && PlayerPrefs.GetInt("MenuTutorialProgress", 0) > 0)
            ButtonMultiplayer.Instance.OnTouchUp();
        else
            MultiplayerStage.Instance.Hide();
    }

    /// <summary>
    /// Grows the pin to 1.2 when selected and shrinks it to 0.85 when not, over 0.2 s.
    /// </summary>
    public void PinSelected(bool selected = true)
    {
        _StarsController.PinSelected(selected);
        if (selected)
        {
            iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.2f);
        }
        else
        {
            iTween.ScaleTo(gameObject, new Vector3(0.85f, 0.85f, 0.85f), 0.2f);
        }
    }

    public void SelectStage()
    {
        SelectStage(true);
    }
    public void SelectStage(bool playerClick = true)
    {
        // Play is offered only for stages whose star count is 0 or more.
        s_StageMenu.playButton.SetActive(Stars >= 0);

        if (_CurrentStageController)
        {
            _CurrentStageController.PinSelected(false);
        }
        _CurrentStageController = this;
        OpenStage();
        
        MultiplayerStoreModeUI.RefreshUIAction();
        // The key defaults to 2 here but to 0 in OpenStage, so a missing key counts as progressed
        // in both. Quick play needs a player click, stars of 0 or more, progress exactly 2 and
        // less than 0.5 s since the previous SelectStage.
        if (playerClick && Stars >= 0 && PlayerPrefs.GetInt("MenuTutorialProgress", 2) == 2 && openStageLastClickTime < 0.5f)
        {
            s_StageMenu.PlayStage();
        }
        // Reset after the check so the next click is timed from this one.
        openStageLastClickTime = 0;
    }

    /// <summary>
    /// Creates a controller on a new GameObject for the next stage id, makes it current and loads
    /// its table data. Its serialized fields stay unassigned, so members that use _StarsController
    /// or the text meshes cannot work on it.
    /// </summary>
    public static StageController CreateNextStageFromCurrent()
    {
        GameObject stageObject = new GameObject("tempStageController");
        StageController stageController = stageObject.AddComponent<StageController>();
        stageController._StageID = _CurrentStageController.StageID + 1;
        
        _CurrentStageController = stageController;

        stageController.UpdateStageFromTSV();
        return stageController;
    }
    public void SetStageID(int id)
    {
        _StageID = id;
    }

    public static StageController Current => _CurrentStageController;

    public StageMissions Missions
    {
        get { return s_MissionsController; }
    }

    public int Stars => _StarsController.GetStars(_StageID);

    public StageMission Overtake => _OvertakeMission;
    public StageMission OneWheel => _OneWheelMission;
    public StageMission WrongWay => _WrongWayMission;

    /// <summary>
    /// Gathers the missions whose IsAvailable is true, in the order overtake, one wheel, wrong way.
    /// Returns an empty array when none are available. UpdateStageFromTSV must have run first.
    /// </summary>
    public StageMission[] AvailableMissions
    {
        get
        {
            List<StageMission> availableMissions = new List<StageMission>();
            if (_OvertakeMission.IsAvailable)
            {
                availableMissions.Add(_OvertakeMission);
            }
            if (_OneWheelMission.IsAvailable)
            {
                availableMissions.Add(_OneWheelMission);
            }
            if (_WrongWayMission.IsAvailable)
            {
                availableMissions.Add(_WrongWayMission);
            }
            return availableMissions.ToArray();
        }
    }

    void SpawnGate( float distance, GameObject gatePrefab, bool finish)
    {
		// World x is the start position plus distance times 1.33: a start of 0 and a distance of
		// 1000 give x 1330.
		Vector3 pos = new Vector3(GameController.instance.StartPlayerCarPosition, 0, 0) + Vector3.right * distance * 1.33f;

        GameObject timeGates = null;
        // Reuses a pooled gate when one is free, otherwise instantiates one; either way it joins
        // the in-use queue that OnDistanceTravelled drains.
        if (GameController.instance.timeGatesPool.Count == 0)
        {
            timeGates = Instantiate(gatePrefab, pos, Quaternion.identity);
            GameController.instance.timeGatesPoolInUse.Enqueue(timeGates);
        }
        else
        {
            timeGates = GameController.instance.timeGatesPool.Dequeue();
            timeGates.transform.position = pos;
            GameController.instance.timeGatesPoolInUse.Enqueue(timeGates);
        }

        if (finish)
        {
            // The finish gate is turned 180 degrees about y and its "Plane" child is shown; time
            // gates are reset to zero rotation.
            timeGates.transform.eulerAngles = new Vector3(0, 180f, 0);
            timeGates.transform.Find("Plane").gameObject.SetActive(true);
        }
        else
        {
            timeGates.transform.eulerAngles = new Vector3(0, 0, 0);
        }

    }

}
