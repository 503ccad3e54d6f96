/*
 * Loads many tab-separated configuration tables and answers game-tuning lookups from them. Each
 * table's Generate method either parses a bundled Resources asset at once (empty url) or starts a
 * coroutine that downloads the table through LoadURL, one request at a time, falling back to a
 * copy cached in persistentDataPath and then to Resources. Every path fills the shared Lines
 * buffer and calls LoadFile, which builds TSVData rows keyed by the integer in their first cell.
 * Accessors find rows by ID, play mode, stage or car and convert named cells, and some tables also
 * feed derived state: the difficulty curve, the traffic spawn list and the starter packs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using Extensions.Printables;
using System.Linq;

/// <summary>
/// Kept as a single instance by Awake and reached through the static instance field. Most lookups
/// assume their table is already loaded. They call First on the row list, which throws when no row
/// matches.
/// </summary>
public class InGameTSVManager : MonoBehaviour
{
	/// <summary>
	/// Each table pairs a file name with a GID string. The file name names the Resources asset
	/// (without its extension) and the cache file in persistentDataPath. The GID string replaces
	/// {0} in the download URL template.
	/// </summary>
	private readonly string _AdsFileName = "ads_management.tsv";

	private readonly string _AdsGID = "731670058";

	/// <summary>
	/// Rows of the ads table. The ads properties below read only its first row.
	/// </summary>
	[SerializeField]
	private List<TSVData> _AdsData;

	/// <summary>
	/// Set once an ads load has finished, either by the Resources callback or at the end of
	/// LoadAdsData.
	/// </summary>
	private bool _IsAdManagementReady;

	private readonly string _BuyOrderFileName = "buy_order.tsv";

	private readonly string _BuyOrderGID = "1640710258";

	[SerializeField]
	private List<TSVData> _BuyOrderData;

	private readonly string _CameraAnimationFileName = "camera_and_animations.tsv";

	private readonly string _CameraAnimationGID = "2078901911";

	[SerializeField]
	private List<TSVData> _CameraAnimationData;

	[SerializeField]
	private List<TSVData> _CarsData = new List<TSVData>();

	private readonly string _CarsFileName = "motorcycles.tsv";

	private readonly string _CarsGID = "906135606";

	private readonly string _CashFileName = "cash_mode.tsv";

	private readonly string _CashGID = "1371734646";

	[SerializeField]
	private List<TSVData> _CashData;

	private readonly string _CurvedWorldFileName = "curved_world.tsv";

	private readonly string _CurvedWorldGID = "472070595";

	[SerializeField]
	private List<TSVData> _CurvedWorldData;

	private readonly string _DailyRewardsFileName = "daily_rewards.tsv";

	private readonly string _DailyGID = "206131688";

	[SerializeField]
	private List<TSVData> _DailyRewards;

	private bool _IsDailyRewardReady;

	[SerializeField]
	private List<TSVData> _DifficultyData = new List<TSVData>();

	[SerializeField]
	private Difficulty DifficultyModder = new Difficulty();

	private readonly string _DifficultyFileName = "difficulty.tsv";

	private readonly string _DifficultyGID = "978802730";

	[SerializeField]
	private List<TSVData> _FirstMultiplayerData = new List<TSVData>();

	private readonly string _FirstMultiplayerFileName = "first_multiplayer.tsv";

	private readonly string _FirstMultiplayerGID = "1421614626";

	/// <summary>
	/// Column cap passed only when the first-multiplayer table is downloaded. LoadFile then keeps
	/// columns 1 through 7 and drops any later ones.
	/// </summary>
	private readonly int _LimitColumn = 8;

	private readonly string _LevelUpEventsCashFileName = "level_up_events_cash.tsv";

	private readonly string _LevelUpEventsCashGID = "1035677221";

	[SerializeField]
	private List<TSVData> _LevelUpEventsCashData;

	private readonly string _LevelUpEventsDailyFileName = "level_up_events_daily.tsv";

	private readonly string _LevelUpEventsDailyGID = "2141214879";

	[SerializeField]
	private List<TSVData> _LevelUpEventsDailyData;

	private readonly string _LevelUpEventsMotoFileName = "level_up_events_moto.tsv";

	private readonly string _LevelUpEventsMotoGID = "786541891";

	[SerializeField]
	private List<TSVData> _LevelUpEventsMotoData;

	private readonly string _LevelUpEventsStoryFileName = "level_up_events_story.tsv";

	private readonly string _LevelUpEventsStoryGID = "369713758";

	[SerializeField]
	private List<TSVData> _LevelUpEventsStoryData;

	private readonly string _LevelUpLvlsFileName = "level_up_lvls.tsv";

	private readonly string _LevelUpLvlsGID = "906055339";

	[SerializeField]
	private List<TSVData> _LevelUpLvlsData;

	private readonly string _LevelUpRewardNormalFileName = "level_up_reward_normal.tsv";

	private readonly string _LevelUpRewardNormalGID = "1720106275";

	[SerializeField]
	private List<TSVData> _LevelUpRewardNormalData;

	private readonly string _LevelUpRewardPremiumFileName = "level_up_reward_premium.tsv";

	private readonly string _LevelUpRewardPremiumGID = "956435782";

	[SerializeField]
	private List<TSVData> _LevelUpRewardPremiumData;

	private readonly string _LevelUpStagesFileName = "level_up_stages.tsv";

	private readonly string _LevelUpStagesGID = "832440979";

	[SerializeField]
	private List<TSVData> _LevelUpStagesData;

	private readonly string _MapsFileName = "maps.tsv";

	private readonly string _MapsGID = "1615664675";

	[SerializeField]
	private List<TSVData> _MapsData;

	[SerializeField]
	private List<TSVData> _MultiplayerData = new List<TSVData>();

	private readonly string _MultiplayerFileName = "multiplayer.tsv";

	private readonly string _MultiplayerGID = "1823888192";

	[SerializeField]
	private List<TSVData> _MultiplayerAvatarData = new List<TSVData>();

	private readonly string _MultiplayerAvatarFileName = "multiplayer_avatar.tsv";

	private readonly string _MultiplayerAvatarGID = "1343545466";

	[SerializeField]
	private List<TSVData> _MultiplayerBotData = new List<TSVData>();

	private readonly string _MultiplayerBotFileName = "multiplayer_bot.tsv";

	private readonly string _MultiplayerBotGID = "1229895795";

	[SerializeField]
	private List<TSVData> _MultiplayerNameData = new List<TSVData>();

	private readonly string _MultiplayerNameFileName = "multiplayer_name.tsv";

	private readonly string _MultiplayerNameGID = "555964080";

	[SerializeField]
	private List<TSVData> _MultiplayerPinMovementData = new List<TSVData>();

	private readonly string _MultiplayerPinMovementFileName = "multiplayer_pin_movement.tsv";

	private readonly string _MultiplayerPinMovementGID = "450080358";

	/// <summary>
	/// Cache built by LoadMultiplayerDataLeaderboard and reused by getLeaderboardStage. It stays
	/// null until first needed. It is rebuilt only when LoadMultiplayerDataLeaderboard runs again,
	/// not when the multiplayer table reloads.
	/// </summary>
	private List<MultiplayerDataLeaderboard> LeaderboardObject;

	private readonly string _OneWheelFileName = "one_wheel_mechanic.tsv";

	private readonly string _OneWheelGID = "1853697278";

	[SerializeField]
	private List<TSVData> _OneWheelData;

	private readonly string _PopupFileName = "starterGiftPopup.tsv";

	private readonly string _PopupGID = "1069194982";

	[SerializeField]
	private List<TSVData> _PopupData;

	private readonly string _RubberBandingFileName = "rubber_banding.tsv";

	private readonly string _RubberBandingGID = "880669143";

	[SerializeField]
	private List<TSVData> _RubberBandingData;

	private readonly string _SkuFileName = "sku.tsv";

	private readonly string _SKUGID = "1461315715";

	[SerializeField]
	public List<TSVData> _SKUData;

	private readonly string _ScoreFileName = "score.tsv";

	private readonly string _ScoreGID = "297106973";

	[SerializeField]
	private List<TSVData> _ScoreData;

	private readonly string _ShopFileName = "shop.tsv";

	private readonly string _ShopGID = "0";

	[SerializeField]
	private List<TSVData> _ShopData;

	private readonly string _StageDifficultyFileName = "stage_difficulty.tsv";

	private readonly string _StageDifficultyGID = "835176322";

	[SerializeField]
	private List<TSVData> _StageDifficultyData;

	private readonly string _StageMissionsFileName = "stage_missions.tsv";

	private readonly string _StageMissionsGID = "915847843";

	[SerializeField]
	private List<TSVData> _StageMissionsData;

	private readonly string _StageStarsFileName = "stage_stars.tsv";

	private readonly string _StageStarsGID = "863341420";

	[SerializeField]
	private List<TSVData> _StageStarsData;

	[SerializeField]
	private List<TSVData> _StarterPacksData = new List<TSVData>();

	/// <summary>
	/// False while a remote starter-pack load is pending. True once GeneratePacksList has rebuilt
	/// _StarterPacksList.
	/// </summary>
	private bool _StarterPacksReady;

	/// <summary>
	/// Packs built from _StarterPacksData in table order. GetAvailablePack treats positions in this
	/// list as pack IDs minus one.
	/// </summary>
	[SerializeField]
	private List<StarterPack> _StarterPacksList = new List<StarterPack>();

	private readonly string _StarterPackFileName = "starter_packs.tsv";

	private readonly string _StarterPackGID = "1465329759";

	private readonly string _SteeringFileName = "steering.tsv";

	private readonly string _SteeringGID = "1291081728";

	[SerializeField]
	private List<TSVData> _SteeringData;

	private bool _IsSteeringReady;

	[SerializeField]
	private List<TSVData> _TrafficData = new List<TSVData>();

	/// <summary>
	/// Traffic rows for the current play mode, built by CreateSpawnCarsTable. GetCarIDToSpawn
	/// returns positions in this list, and GetSpawnDistanceMod takes them, rather than row IDs.
	/// </summary>
	private List<SpawningCar> SpawnCarsList = new List<SpawningCar>();

	private readonly string _TrafficFileName = "traffic.tsv";

	private readonly string _TrafficGID = "1983145595";

	/// <summary>
	/// Request queue used by LoadURL. While it holds an entry, other LoadURL calls wait, so only
	/// one download is in flight.
	/// </summary>
	[SerializeField]
	private List<string> _URLs = new List<string>();

	/// <summary>
	/// Set to true after each remote rubber-banding load completes, whether it succeeded or fell
	/// back to a file.
	/// </summary>
	public bool _ReInitialized = true;

	/// <summary>
	/// Scratch buffer shared by every loader. Each loader fills it with the lines of one table and
	/// calls LoadFile at once, which reads it before any other load can overwrite it.
	/// </summary>
	public string[] Lines;

	public static InGameTSVManager instance;

	/// <summary>
	/// Column count LoadFile used for the last table it parsed: the header width, or the limit when
	/// one was given.
	/// </summary>
	[SerializeField]
	private int _ValuesCount;

	/// <summary>
	/// Result of the most recent LoadURL request. Each Load...Data coroutine reads its error and
	/// text right after its own LoadURL finishes.
	/// </summary>
	private WWW _WWW;

	[SerializeField]
	private TextAsset _TextAsset;

	public Action OnLoadFileFinished;

	/// <summary>
	/// Every Generate method follows this pattern. An empty url loads the bundled table
	/// synchronously; any other url starts the download coroutine by name. The ads variant also
	/// raises its ready flag on both paths.
	/// </summary>
	public void GenerateAdsData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_AdsFileName, out _AdsData, delegate
			{
				_IsAdManagementReady = true;
				return;
			});
		}
		else
		{
			StartCoroutine("LoadAdsData", url);
		}
	}

	private IEnumerator LoadAdsData(string url)
	{
		// string.Format puts this table's GID into the {0} slot of the URL template. The yield
		// waits until LoadURL has queued the request and seen it finish.
		yield return StartCoroutine(LoadURL(string.Format(url, _AdsGID)));
		// On any request error the cached copy is used. LoadFromFile itself falls back to
		// Resources when no cache exists.
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_AdsFileName, out _AdsData);
		}
		else
		{
			// LoadFromWWW also writes a successful response to the cache. An empty body still
			// falls back to the file.
			LoadFromWWW(_AdsFileName, out _AdsData);
		}
		// The flag is raised after either branch, so it marks that loading has finished, not that
		// a download succeeded.
		_IsAdManagementReady = true;
	}

	public int EntrySessionCounter
	{
		get
		{
			// All ads settings come from the first parsed row, whatever its ID. Reading them
			// before the table loads, or when it has no valid rows, throws.
			return _AdsData[0].GetInt("entry_session_counter");
		}
	}

	public int IngameSessionCounter
	{
		get
		{
			return _AdsData[0].GetInt("ingame_session_counter");
		}
	}

	public int IngameRotationStart
	{
		get
		{
			return _AdsData[0].GetInt("ingame_rotation_start");
		}
	}

	public int IngameRotationCounter
	{
		get
		{
			return _AdsData[0].GetInt("ingame_rotation_counter");
		}
	}

	public int IngameMoveForward
	{
		get
		{
			return _AdsData[0].GetInt("ingame_move_forward");
		}
	}

	public bool IsAdManagementReady
	{
		get
		{
			return _IsAdManagementReady;
		}
	}

	public void GenerateBuyOrderData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_BuyOrderFileName, out _BuyOrderData, delegate
			{
				_IsAdManagementReady = true;
				return;
			});
		}
		else
		{
			StartCoroutine("LoadBuyOrderData", url);
		}
	}

	/// <summary>
	/// True only when ordered_purchases is exactly 1. A missing column reads as "0" and yields
	/// false.
	/// </summary>
	public bool FollowsOrder
	{
		get
		{
			return _BuyOrderData[0].GetInt("ordered_purchases") == 1;
		}
	}

	private IEnumerator LoadBuyOrderData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _BuyOrderGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_BuyOrderFileName, out _BuyOrderData);
		}
		else
		{
			LoadFromWWW(_BuyOrderFileName, out _BuyOrderData);
		}
	}

	public void GenerateCameraAnimationData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_CameraAnimationFileName, out _CameraAnimationData);
		}
		else
		{
			StartCoroutine("LoadCameraAnimationData", url);
		}
	}

	public float ColliderHeight(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("colider_height");
	}

	public float ColliderWidth(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("colider_width");
	}

	public float RotationMod(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("x_body_rotation");
	}

	public float BodyMaxRotation(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("body_max_angle");
	}

	public float BodyRotationTime(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("xt_body_time_rotation");
	}

	public float CameraMaxAngle(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("cam_max_angle");
	}

	public float CameraTurnMove(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_turn_move");
	}

	public float CameraAccelerationMove(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_acceleration_move");
	}

	public float CameraBrakingMove(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_breaking_move");
	}

	public float CameraShakeMagnitude(int carID)
	{
		return CameraAnimationDataEntry(carID).GetFloat("camera_shake_magnitude");
	}

	/// <summary>
	/// Rows are matched by car ID. First throws when the car has no row, so every camera and
	/// collider accessor above needs a row for each car it is asked about.
	/// </summary>
	private TSVData CameraAnimationDataEntry(int carID)
	{
		return _CameraAnimationData.First((TSVData cad) => cad.ID == carID);
	}

	private IEnumerator LoadCameraAnimationData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _CameraAnimationGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_CameraAnimationFileName, out _CameraAnimationData);
		}
		else
		{
			LoadFromWWW(_CameraAnimationFileName, out _CameraAnimationData);
		}
	}

	public void GenerateCarsData(string url)
	{
		if (url == string.Empty)
		{
			// After parsing, CarsData.instance.GenerateCarArray runs so the car array is rebuilt
			// from the fresh rows. The download paths pass the same callback.
			LoadFromResources(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
		}
		else
		{
			StartCoroutine("LoadCarsData", url);
		}
	}

	public int GetCarOrder(int ID)
	{
		return CarsDataEntry(ID).GetInt("car_order");
	}

	public int GetCarModel(int ID)
	{
		return CarsDataEntry(ID).GetInt("car_model");
	}

	public int GetCarPrice(int ID)
	{
		return CarsDataEntry(ID).GetInt("car_price");
	}

	public int GetCarPremiumPrice(int ID)
	{
		return CarsDataEntry(ID).GetInt("premium_car_price");
	}

	public int GetCarLifes(int ID)
	{
		return CarsDataEntry(ID).GetInt("life_amount");
	}

	public float GetCarNearMissCash(int ID)
	{
		return CarsDataEntry(ID).GetFloat("near_miss_cash");
	}

	public float GetCarNearMissScore(int ID)
	{
		return CarsDataEntry(ID).GetFloat("near_miss_score");
	}

	public float GetCarWrongWayCash(int ID)
	{
		return CarsDataEntry(ID).GetFloat("wrong_way_cash");
	}

	public float GetCarWrongWayScore(int ID)
	{
		return CarsDataEntry(ID).GetFloat("wrong_way_score");
	}

	public float GetCarCrashTime(int ID)
	{
		return CarsDataEntry(ID).GetFloat("crash_time");
	}

	public float GetCarSpeedingCash(int ID)
	{
		return CarsDataEntry(ID).GetFloat("speeding_cash");
	}

	public float GetCarSpeedingScore(int ID)
	{
		return CarsDataEntry(ID).GetFloat("speeding_score");
	}

	public float GetCarSpeedMod(int ID, int level)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("speed_mod", level);
	}

	/// <summary>
	/// GetFloatFromSplit clamps index 100 to the last value, so this returns the final speed_mod
	/// entry: "1;1.2;1.5" gives 1.5. GetCarMaxPower, GetVelocityCarsMax and GetBrakeVelocityMax use
	/// the same trick.
	/// </summary>
	public float GetCarSpeedModMax(int ID)
	{
		return CarsDataEntry(ID).GetFloatFromSplit("speed_mod", 100);
	}

	/// <summary>
	/// The first value is skipped, so level 0 reads the second price. With speed_price "0;100;250",
	/// level 0 costs 100, level 1 costs 250, and higher levels clamp to 250.
	/// </summary>
	public int GetSpeedUpgradePrice(int ID, int level)
	{
		return CarsDataEntry(ID).GetIntFromSplit("speed_price", level + 1);
	}

	/// <summary>
	/// The first speed_price value is not an upgrade, so "0;100;250" gives 2 upgrades. A missing
	/// column reads as "0" and gives 0.
	/// </summary>
	public int GetSpeedUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("speed_price") - 1;
	}

	public int GetCarPower(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("power", level);
	}

	public int GetCarMaxPower(int carID)
	{
		return CarsDataEntry(carID).GetIntFromSplit("power", 100);
	}

	public int GetCarSteering(int ID)
	{
		return CarsDataEntry(ID).GetInt("steering");
	}

	public int GetColorPrice(int carID, int colorID)
	{
		return CarsDataEntry(carID).GetIntFromSplit("colours_price", colorID);
	}

	/// <summary>
	/// Counts every value in premium_life, with nothing subtracted. A missing column still counts
	/// as one value.
	/// </summary>
	public int GetLivesUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("premium_life");
	}

	public int GetLifePrice(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("premium_life", level);
	}

	public int GetLifeAmount(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("premium_life_amount", level);
	}

	public int GetExtraTimeUpgradesCount(int carID)
	{
		return CarsDataEntry(carID).GetValuesCount("premium_time") - 1;
	}

	public int GetExtraTimePrice(int carID, int level)
	{
		return CarsDataEntry(carID).GetIntFromSplit("premium_time", level);
	}

	public float GetExtraTimeMod(int carID, int level)
	{
		return CarsDataEntry(carID).GetFloatFromSplit("premium_time_amount", level);
	}

	private IEnumerator LoadCarsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _CarsGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
		}
		else
		{
			LoadFromWWW(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
		}
	}

	private TSVData CarsDataEntry(int carID)
	{
		return _CarsData.First((TSVData c) => c.ID == carID);
	}

	/// <summary>
	/// Copies the row references into a new array on each call, so later additions to _CarsData do
	/// not appear in an array already returned.
	/// </summary>
	public TSVData[] CarsDataTable
	{
		get
		{
			return _CarsData.ToArray();
		}
	}

	public void GenerateCashData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_CashFileName, out _CashData);
		}
		else
		{
			StartCoroutine("LoadCashData", url);
		}
	}

	private IEnumerator LoadCashData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _CashGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_CashFileName, out _CashData);
		}
		else
		{
			LoadFromWWW(_CashFileName, out _CashData);
		}
	}

	/// <summary>
	/// Cash rows are keyed by stage ID, which every Cash... accessor passes straight through.
	/// </summary>
	private TSVData CashDataEntry(int id)
	{
		return _CashData.First((TSVData md) => md.ID == id);
	}

	public int CashDistance(int stageID)
	{
		return CashDataEntry(stageID).GetInt("cash_distance");
	}

	public int CashNearMiss(int stageID)
	{
		return CashDataEntry(stageID).GetInt("cash_near_miss");
	}

	public int CashFast(int stageID)
	{
		return CashDataEntry(stageID).GetInt("cash_fast");
	}

	public int CashWrongWay(int stageID)
	{
		return CashDataEntry(stageID).GetInt("cash_wrong_way");
	}

	public void GenerateCurvedWorldData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_CurvedWorldFileName, out _CurvedWorldData);
		}
		else
		{
			StartCoroutine("LoadCurvedWorldData", url);
		}
	}

	public float WorldLeftChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("left_chance");
	}

	public float WorldRightChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("right_chance");
	}

	public float WorldStraightChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("straight_chance");
	}

	public float WorldUpChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("up_chance");
	}

	public float WorldDownChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("down_chance");
	}

	public float WorldFlatChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("flat_chance");
	}

	public float WorldHigherFlatChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("higher_flat_chance");
	}

	public float WorldModuleChangeChance(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("module_change_chance");
	}

	/// <summary>
	/// The range columns hold semicolon lists, and index picks one element. The index is clamped,
	/// so for "2;5" both index 1 and index 9 give 5.
	/// </summary>
	public float WorldNextTimeRange(int id, int index)
	{
		return CurvedWorldDataEntry(id).GetFloatFromSplit("range_time_next", index);
	}

	public float WorldUpAngleRange(int id, int index)
	{
		return CurvedWorldDataEntry(id).GetFloatFromSplit("range_m_k", index);
	}

	public float WorldDownAngleRange(int id, int index)
	{
		return CurvedWorldDataEntry(id).GetFloatFromSplit("range_z_n", index);
	}

	public float WorldRightAngleRange(int id, int index)
	{
		return CurvedWorldDataEntry(id).GetFloatFromSplit("range_p_j", index);
	}

	public float WorldLeftAngleRange(int id, int index)
	{
		return CurvedWorldDataEntry(id).GetFloatFromSplit("range_l_t", index);
	}

	public float WorldInitTimeRange(int id, int index)
	{
		return CurvedWorldDataEntry(id).GetFloatFromSplit("range_init_time", index);
	}

	public float BendMod(int id)
	{
		return CurvedWorldDataEntry(id).GetFloat("bend_mod");
	}

	private TSVData CurvedWorldDataEntry(int ID)
	{
		return _CurvedWorldData.First((TSVData cad) => cad.ID == ID);
	}

	private IEnumerator LoadCurvedWorldData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _CurvedWorldGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_CurvedWorldFileName, out _CurvedWorldData);
		}
		else
		{
			LoadFromWWW(_CurvedWorldFileName, out _CurvedWorldData);
		}
	}

	public void GenerateDailyRewards(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_DailyRewardsFileName, out _DailyRewards, delegate
			{
				_IsDailyRewardReady = true;
				return;
			});
		}
		else
		{
			StartCoroutine("LoadDailyRewardsData", url);
		}
	}

	public int DailyRewardSoft(int day)
	{
		return DailyRewardEntry(day).GetInt("daily_soft");
	}

	public int DailyRewardHard(int day)
	{
		return DailyRewardEntry(day).GetInt("daily_hard");
	}

	public int DailyRewardCarID(int day)
	{
		return DailyRewardEntry(day).GetInt("daily_motor_id");
	}

	/// <summary>
	/// Reads the row whose ID is combo + 1, so the default combo of 0 uses row 1.
	/// </summary>
	public float WeekMultiplier(int combo = 0)
	{
		return DailyRewardEntry(combo + 1).GetFloat("week_multiplier");
	}

	private IEnumerator LoadDailyRewardsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _DailyGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_DailyRewardsFileName, out _DailyRewards);
		}
		else
		{
			LoadFromWWW(_DailyRewardsFileName, out _DailyRewards);
		}
	}

	private TSVData DailyRewardEntry(int day)
	{
		return _DailyRewards.First((TSVData dr) => dr.ID == day);
	}

	public bool IsDailyRewardDataReady
	{
		get
		{
			return _IsDailyRewardReady;
		}
	}

	public void GenerateDifficultyData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_DifficultyFileName, out _DifficultyData);
		}
		else
		{
			StartCoroutine(LoadDifficultyData(url));
		}
	}

	/// <summary>
	/// Rebuilds DifficultyModder for the current play mode. Free mode, and daily races while
	/// KIllSwitch.dailyUpdate is false, return early and keep the previous curve; GetDifficulty
	/// ignores the curve in those modes anyway. Daily races with the flag set take their numbers
	/// from the daily quest race info. Every other mode reads a table row.
	/// </summary>
	public void CreateDifficultyData()
	{
		if ((Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate) || Global.playModeType == Global.PlayModeType.free_mode)
		{
			return;
		}
		if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
		{
			DifficultyModder = new Difficulty();
			DifficultyModder.InitDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x1;
			// RandomDistance is y times a random factor in [-1, 1], rounded. With y = 100, the
			// flat stretch before the peak grows or shrinks by up to 100.
			DifficultyModder.RandomDistance = Mathf.RoundToInt(UnityEngine.Random.Range(-1f, 1f) * DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.y);
			DifficultyModder.PeakDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x2;
			DifficultyModder.RelapseDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x3;
			// TotalDistance is the length of one difficulty cycle. GetDifficulty divides distance
			// by it, so it must be nonzero.
			DifficultyModder.TotalDistance = DifficultyModder.InitDistance + DifficultyModder.RandomDistance + DifficultyModder.PeakDistance + DifficultyModder.RelapseDistance;
			DifficultyModder.InitDifficulty = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z1;
			DifficultyModder.PeakDifficulty = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z2;
			DifficultyModder.EndDifficulty = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z3;
			DifficultyModder.DifficultyBase = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.zMax;
			DifficultyModder.CarsToSpawn = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.carSpawnModif;
			// These three derived values drive DiffMod. With z1 = 0.3, z2 = 0.5 and z3 = 0.4, they
			// come out as Amplitude 0.2, DifficultyStep 0.1 and RelapseStep 0.1, the same as the
			// Difficulty defaults.
			DifficultyModder.Amplitude = DifficultyModder.PeakDifficulty - DifficultyModder.InitDifficulty;
			DifficultyModder.DifficultyStep = DifficultyModder.EndDifficulty - DifficultyModder.InitDifficulty;
			DifficultyModder.RelapseStep = DifficultyModder.PeakDifficulty - DifficultyModder.EndDifficulty;
			return;
		}
		DifficultyModder = new Difficulty();
		// Story mode uses the current stage's row from the stage difficulty table, so that table
		// must carry the same x1, y, x2, x3, z1, z2, z3, z_max and car_spawn_modif columns. Other
		// modes use the difficulty row whose ID is the play mode's integer value.
		TSVData t = (!Global.isStoryMode) ? DifficultyEntry : StageDifficultyEntry(StageController.s_currentStageID);
		DifficultyModder.InitDistance = t.GetInt("x1");
		DifficultyModder.RandomDistance = Mathf.RoundToInt(UnityEngine.Random.Range(-1f, 1f) * t.GetInt("y"));
		DifficultyModder.PeakDistance = t.GetInt("x2");
		DifficultyModder.RelapseDistance = t.GetInt("x3");
		DifficultyModder.TotalDistance = DifficultyModder.InitDistance + DifficultyModder.RandomDistance + DifficultyModder.PeakDistance + DifficultyModder.RelapseDistance;
		DifficultyModder.InitDifficulty = t.GetFloat("z1");
		DifficultyModder.PeakDifficulty = t.GetFloat("z2");
		DifficultyModder.EndDifficulty = t.GetFloat("z3");
		DifficultyModder.DifficultyBase = t.GetFloat("z_max");
		DifficultyModder.CarsToSpawn = t.GetInts("car_spawn_modif");
		DifficultyModder.Amplitude = DifficultyModder.PeakDifficulty - DifficultyModder.InitDifficulty;
		DifficultyModder.DifficultyStep = DifficultyModder.EndDifficulty - DifficultyModder.InitDifficulty;
		DifficultyModder.RelapseStep = DifficultyModder.PeakDifficulty - DifficultyModder.EndDifficulty;
	}

	public float GetDifficulty(int distance)
	{
		return DifficultyModder.GetDifficulty(distance);
	}

	/// <summary>
	/// Indexes CarsToSpawn directly with no clamping, so idx must be below the length of the
	/// car_spawn_modif list. The defaults hold seven entries.
	/// </summary>
	public int GetCarToSpawnCount(int idx)
	{
		return DifficultyModder.CarsToSpawn[idx];
	}

	private IEnumerator LoadDifficultyData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _DifficultyGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_DifficultyFileName, out _DifficultyData);
		}
		else
		{
			LoadFromWWW(_DifficultyFileName, out _DifficultyData);
		}
	}

	/// <summary>
	/// Difficulty rows are keyed by the integer value of Global.playModeType rather than by stage.
	/// </summary>
	private TSVData DifficultyEntry
	{
		get
		{
			return _DifficultyData.First((TSVData dd) => (int)Global.playModeType == dd.ID);
		}
	}

	public void GenerateFirstMultiplayerData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_FirstMultiplayerFileName, out _FirstMultiplayerData);
		}
		else
		{
			StartCoroutine("LoadFirstMultiplayerData", url);
		}
	}

	private IEnumerator LoadFirstMultiplayerData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _FirstMultiplayerGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_FirstMultiplayerFileName, out _FirstMultiplayerData);
		}
		else
		{
			// Only a downloaded copy is cut to _LimitColumn columns. The cache-file and Resources
			// paths keep every column.
			LoadFromWWW(_FirstMultiplayerFileName, out _FirstMultiplayerData, null, _LimitColumn);
		}
	}

	/// <summary>
	/// Returns a random row among those with the requested ID. When none match, it takes the ID of
	/// the last row in list order whose ID is lower and picks among that ID's rows. With IDs 1, 1,
	/// 5, 5, 9 and id 7, it chooses one of the two rows with ID 5. If no lower ID exists, Last
	/// throws.
	/// </summary>
	private TSVData FirstMultiplayerData(int id)
	{
		List<TSVData> list = (from md in _FirstMultiplayerData
		where md.ID == id
		select md).ToList();
		if (list.Count() == 0)
		{
			int newID = (from md in (from md in _FirstMultiplayerData
			where md.ID < id
			select md).ToList()
			select md).Last().ID;
			list = (from md in _FirstMultiplayerData
			where md.ID == newID
			select md).ToList();
		}
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count - 1
		// can be picked.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// A failure in the lookup or in any column conversion lands in the catch, which sets every out
	/// value to null. Callers therefore get either a full row or nothing.
	/// </summary>
	public void GetFirstMultiplayer(int stageID, out int? carID, out int? motoPower, out float? raceTime, out int? endTime, out string crashTime, out string botId, out string pos)
	{
		try
		{
			TSVData row = FirstMultiplayerData(stageID);
			carID = row.GetInt("car_id");
			motoPower = row.GetInt("moto_power");
			raceTime = row.GetFloat("stage_race_time");
			endTime = row.GetInt("death_time");
			crashTime = row.GetString("crash_time");
			botId = row.GetString("bot_id");
			pos = row.GetString("leaderboar_pos");
		}
		catch
		{
			carID = null;
			motoPower = (endTime = null);
			raceTime = null;
			pos = (botId = (crashTime = null));
		}
	}

	public void GenerateLevelUpEventsCashData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpEventsCashFileName, out _LevelUpEventsCashData);
		}
		else
		{
			StartCoroutine("LoadLevelUpEventsCashData", url);
		}
	}

	private IEnumerator LoadLevelUpEventsCashData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpEventsCashGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpEventsCashFileName, out _LevelUpEventsCashData);
		}
		else
		{
			LoadFromWWW(_LevelUpEventsCashFileName, out _LevelUpEventsCashData);
		}
	}

	private TSVData LevelUpEventsCashDataEntry(int id)
	{
		return _LevelUpEventsCashData.First((TSVData ld) => ld.ID == id);
	}

	public float ExpModifierForCashMode(int id)
	{
		return LevelUpEventsCashDataEntry(id).GetFloat("exp_cash_mode");
	}

	public void GenerateLevelUpEventsDailyData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpEventsDailyFileName, out _LevelUpEventsDailyData);
		}
		else
		{
			StartCoroutine("LoadLevelUpEventsDailyData", url);
		}
	}

	private IEnumerator LoadLevelUpEventsDailyData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpEventsDailyGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpEventsDailyFileName, out _LevelUpEventsDailyData);
		}
		else
		{
			LoadFromWWW(_LevelUpEventsDailyFileName, out _LevelUpEventsDailyData);
		}
	}

	private TSVData LevelUpEventsDailyDataEntry(int id)
	{
		return _LevelUpEventsDailyData.First((TSVData ld) => ld.ID == id);
	}

	public int ExpForWinDaily(int id)
	{
		return LevelUpEventsDailyDataEntry(id).GetInt("exp_win_daily");
	}

	public int ExpForLoseDaily(int id)
	{
		return LevelUpEventsDailyDataEntry(id).GetInt("exp_lose_daily");
	}

	public void GenerateLevelUpEventsMotoData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpEventsMotoFileName, out _LevelUpEventsMotoData);
		}
		else
		{
			StartCoroutine("LoadLevelUpEventsMotoData", url);
		}
	}

	private IEnumerator LoadLevelUpEventsMotoData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpEventsMotoGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpEventsMotoFileName, out _LevelUpEventsMotoData);
		}
		else
		{
			LoadFromWWW(_LevelUpEventsMotoFileName, out _LevelUpEventsMotoData);
		}
	}

	private TSVData LevelUpEventsMotoDataEntry(int id)
	{
		return _LevelUpEventsMotoData.First((TSVData ld) => ld.ID == id);
	}

	public int CarIdEventsMoto(int id)
	{
		return LevelUpEventsMotoDataEntry(id).GetInt("car_id");
	}

	public int ExpForBuyEventsMoto(int id)
	{
		return LevelUpEventsMotoDataEntry(id).GetInt("exp_buy");
	}

	/// <summary>
	/// Parses a semicolon list and drops empty parts, so "5;10;" yields {5, 10}. A missing column
	/// reads as "0" and yields {0}. A part that is not an integer makes int.Parse throw.
	/// </summary>
	public int[] ExpForSpeedUpgrade(int id)
	{
		string text = LevelUpEventsMotoDataEntry(id).GetString("exp_up_speed");
		string[] parts = text.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	/// <summary>
	/// Same parsing as ExpForSpeedUpgrade, applied to the exp_up_time column.
	/// </summary>
	public int[] ExpForExtraTimeUpgrade(int id)
	{
		string text = LevelUpEventsMotoDataEntry(id).GetString("exp_up_time");
		string[] parts = text.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public int[] ExpForExtraLifeUpgrade(int id)
	{
		string text = LevelUpEventsMotoDataEntry(id).GetString("exp_up_life");
		string[] parts = text.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public int ExpForColorEventsMoto(int id)
	{
		return LevelUpEventsMotoDataEntry(id).GetInt("exp_color");
	}

	public int ExpForDecalEventsMoto(int id)
	{
		return LevelUpEventsMotoDataEntry(id).GetInt("exp_decal");
	}

	public void GenerateLevelUpEventsStoryData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpEventsStoryFileName, out _LevelUpEventsStoryData);
		}
		else
		{
			StartCoroutine("LoadLevelUpEventsStoryData", url);
		}
	}

	private IEnumerator LoadLevelUpEventsStoryData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpEventsStoryGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpEventsStoryFileName, out _LevelUpEventsStoryData);
		}
		else
		{
			LoadFromWWW(_LevelUpEventsStoryFileName, out _LevelUpEventsStoryData);
		}
	}

	private TSVData LevelUpEventsStoryDataEntry(int id)
	{
		return _LevelUpEventsStoryData.First((TSVData ld) => ld.ID == id);
	}

	/// <summary>
	/// Same parsing as the moto experience lists, one value per star entry in exp_story_stars.
	/// </summary>
	public int[] ExpForStoryStars(int id)
	{
		string text = LevelUpEventsStoryDataEntry(id).GetString("exp_story_stars");
		string[] parts = text.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public int ExpForStoryMission(int id)
	{
		return LevelUpEventsStoryDataEntry(id).GetInt("exp_story_quest");
	}

	public int ExpForLosing(int id)
	{
		return LevelUpEventsStoryDataEntry(id).GetInt("exp_story_lose");
	}

	public void GenerateLevelUpLvlsData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpLvlsFileName, out _LevelUpLvlsData);
		}
		else
		{
			StartCoroutine("LoadLevelUpLvlsData", url);
		}
	}

	private IEnumerator LoadLevelUpLvlsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpLvlsGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpLvlsFileName, out _LevelUpLvlsData);
		}
		else
		{
			LoadFromWWW(_LevelUpLvlsFileName, out _LevelUpLvlsData);
		}
	}

	private TSVData LevelUpLvlsDataEntry(int levelId)
	{
		return _LevelUpLvlsData.First((TSVData ld) => ld.ID == levelId);
	}

	/// <summary>
	/// Looks up the row for the previous level, so levelId 5 reads row 4. When that row is missing,
	/// First throws and the last row in the list is used instead. Levels beyond the table therefore
	/// reuse its final entry.
	/// </summary>
	public int LevelUpExpNeeded(int levelId)
	{
		int result;
		try
		{
			result = LevelUpLvlsDataEntry(levelId - 1).GetInt("exp_needed");
		}
		catch
		{
			result = _LevelUpLvlsData[_LevelUpLvlsData.Count - 1].GetInt("exp_needed");
		}
		return result;
	}

	public int LevelUpNormalRewardId(int levelId)
	{
		int result;
		try
		{
			result = LevelUpLvlsDataEntry(levelId - 1).GetInt("id_reward");
		}
		catch
		{
			result = _LevelUpLvlsData[_LevelUpLvlsData.Count - 1].GetInt("id_reward");
		}
		return result;
	}

	/// <summary>
	/// Uses the same previous-level lookup and last-row fallback as LevelUpExpNeeded, then parses
	/// id_reward_premium as a semicolon list of integers, dropping empty parts.
	/// </summary>
	public int[] LevelUpPremiumRewardId(int levelId)
	{
		string text = string.Empty;
		try
		{
			text = LevelUpLvlsDataEntry(levelId - 1).GetString("id_reward_premium");
		}
		catch
		{
			text = _LevelUpLvlsData[_LevelUpLvlsData.Count - 1].GetString("id_reward_premium");
		}
		string[] parts = text.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public void GenerateLevelUpRewardNormalData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpRewardNormalFileName, out _LevelUpRewardNormalData);
		}
		else
		{
			StartCoroutine("LoadLevelUpRewardNormalData", url);
		}
	}

	private IEnumerator LoadLevelUpRewardNormalData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpRewardNormalGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpRewardNormalFileName, out _LevelUpRewardNormalData);
		}
		else
		{
			LoadFromWWW(_LevelUpRewardNormalFileName, out _LevelUpRewardNormalData);
		}
	}

	/// <summary>
	/// Unlike most lookups, this returns null for a missing ID, which HasRewardNormalEntryForId
	/// relies on. The amount accessors still need the row to exist.
	/// </summary>
	private TSVData LevelUpRewardNormalDataEntry(int id)
	{
		return _LevelUpRewardNormalData.FirstOrDefault((TSVData ld) => ld.ID == id);
	}

	public int SoftAmountNormal(int rewardId)
	{
		return LevelUpRewardNormalDataEntry(rewardId).GetInt("soft_amount");
	}

	public int HardAmountNormal(int rewardId)
	{
		return LevelUpRewardNormalDataEntry(rewardId).GetInt("hard_amount");
	}

	public int CarIdNormal(int rewardId)
	{
		return LevelUpRewardNormalDataEntry(rewardId).GetInt("car_id");
	}

	public string GrafIdNormal(int rewardId)
	{
		return LevelUpRewardNormalDataEntry(rewardId).GetString("id_graf");
	}

	public bool HasRewardNormalEntryForId(int id)
	{
		return LevelUpRewardNormalDataEntry(id) != null;
	}

	public void GenerateLevelUpRewardPremiumData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpRewardPremiumFileName, out _LevelUpRewardPremiumData);
		}
		else
		{
			StartCoroutine("LoadLevelUpRewardPremiumData", url);
		}
	}

	private IEnumerator LoadLevelUpRewardPremiumData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpRewardPremiumGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpRewardPremiumFileName, out _LevelUpRewardPremiumData);
		}
		else
		{
			LoadFromWWW(_LevelUpRewardPremiumFileName, out _LevelUpRewardPremiumData);
		}
	}

	/// <summary>
	/// Returns null for a missing ID, as the normal reward lookup does. HasRewardPremiumEntryForId
	/// tests that null.
	/// </summary>
	private TSVData LevelUpRewardPremiumDataEntry(int id)
	{
		return _LevelUpRewardPremiumData.FirstOrDefault((TSVData ld) => ld.ID == id);
	}

	public float ChanceReward(int rewardId)
	{
		return LevelUpRewardPremiumDataEntry(rewardId).GetFloat("chance_reward");
	}

	public int SoftAmountPremium(int rewardId)
	{
		return LevelUpRewardPremiumDataEntry(rewardId).GetInt("soft_amount");
	}

	public int HardAmountPremium(int rewardId)
	{
		return LevelUpRewardPremiumDataEntry(rewardId).GetInt("hard_amount");
	}

	public int CarIdPremium(int rewardId)
	{
		return LevelUpRewardPremiumDataEntry(rewardId).GetInt("car_id");
	}

	public string GrafIdPremium(int rewardId)
	{
		return LevelUpRewardPremiumDataEntry(rewardId).GetString("id_graf");
	}

	public bool HasRewardPremiumEntryForId(int id)
	{
		return LevelUpRewardPremiumDataEntry(id) != null;
	}

	public void GenerateLevelUpStagesData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_LevelUpStagesFileName, out _LevelUpStagesData);
		}
		else
		{
			StartCoroutine("LoadLevelUpStagesData", url);
		}
	}

	private IEnumerator LoadLevelUpStagesData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _LevelUpStagesGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_LevelUpStagesFileName, out _LevelUpStagesData);
		}
		else
		{
			LoadFromWWW(_LevelUpStagesFileName, out _LevelUpStagesData);
		}
	}

	private TSVData LevelUpStagesDataEntry(int levelId)
	{
		return _LevelUpStagesData.First((TSVData ld) => ld.ID == levelId);
	}

	/// <summary>
	/// Parses stage_range as a semicolon list of integers, dropping empty parts, in the same way as
	/// the experience lists.
	/// </summary>
	public int[] LevelUpStagesStageRanges(int id)
	{
		string text = LevelUpStagesDataEntry(id).GetString("stage_range");
		string[] parts = text.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public int LevelUpStagesNewLevel(int id)
	{
		return LevelUpStagesDataEntry(id).GetInt("new_lvl");
	}

	public void GenerateMapsData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_MapsFileName, out _MapsData);
		}
		else
		{
			StartCoroutine("LoadMapsData", url);
		}
	}

	public int MapPrice(int id)
	{
		return MapsEntry(id).GetInt("map_price");
	}

	public float LineWidth(int mapID)
	{
		return MapsEntry(mapID).GetFloat("line_width");
	}

	public float Curb(int mapID)
	{
		return MapsEntry(mapID).GetFloat("curb");
	}

	private IEnumerator LoadMapsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _MapsGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_MapsFileName, out _MapsData);
		}
		else
		{
			LoadFromWWW(_MapsFileName, out _MapsData);
		}
	}

	private TSVData MapsEntry(int id)
	{
		return _MapsData.First((TSVData md) => md.ID == id);
	}

	public void GenerateMultiplayerData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_MultiplayerFileName, out _MultiplayerData);
		}
		else
		{
			StartCoroutine("LoadMultiplayerData", url);
		}
	}

	private IEnumerator LoadMultiplayerData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_MultiplayerFileName, out _MultiplayerData);
		}
		else
		{
			LoadFromWWW(_MultiplayerFileName, out _MultiplayerData);
		}
	}

	/// <summary>
	/// Rebuilds the leaderboard cache from the current multiplayer rows. Each row's id_stage and
	/// opponent_pos text becomes a min and max pair.
	/// </summary>
	public List<MultiplayerDataLeaderboard> LoadMultiplayerDataLeaderboard()
	{
		LeaderboardObject = new List<MultiplayerDataLeaderboard>();
		foreach (TSVData datum in _MultiplayerData)
		{
			LeaderboardObject.Add(new MultiplayerDataLeaderboard(datum.ID, datum.GetString("id_stage"), datum.GetString("opponent_pos")));
		}
		return LeaderboardObject;
	}

	/// <summary>
	/// Builds the cache on first use. Later calls reuse it even if the multiplayer table has
	/// reloaded since.
	/// </summary>
	public int getLeaderboardStage(int id)
	{
		if (LeaderboardObject == null)
		{
			LeaderboardObject = LoadMultiplayerDataLeaderboard();
		}
		// Exactly one cached row's stage range must contain id. SingleOrDefault throws when two
		// ranges overlap, and yields null when none matches.
		return LeaderboardObject.Where((MultiplayerDataLeaderboard x) => x.id_stage_min <= id & x.id_stage_max >= id).SingleOrDefault().id_leaderboard;
	}

	public void GenerateMultiplayerAvatarData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
		}
		else
		{
			StartCoroutine("LoadMultiplayerAvatarData", url);
		}
	}

	private IEnumerator LoadMultiplayerAvatarData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerAvatarGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
		}
		else
		{
			LoadFromWWW(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
		}
	}

	private TSVData MultiplayerAvatarData(int id)
	{
		return _MultiplayerAvatarData.First((TSVData md) => md.ID == id);
	}

	public string GetAvatarName(int id)
	{
		return MultiplayerAvatarData(id).GetString("avatar_name");
	}

	/// <summary>
	/// A null id makes id.Value throw, and a missing row makes First throw. Both are caught and
	/// turned into a null result.
	/// </summary>
	public string GetAvatarFileName(int? id)
	{
		string result;
		try
		{
			result = MultiplayerAvatarData(id.Value).GetString("avatar_file");
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public void GenerateMultiplayerBotData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_MultiplayerBotFileName, out _MultiplayerBotData);
		}
		else
		{
			StartCoroutine("LoadMultiplayerBotData", url);
		}
	}

	private IEnumerator LoadMultiplayerBotData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerBotGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_MultiplayerBotFileName, out _MultiplayerBotData);
		}
		else
		{
			LoadFromWWW(_MultiplayerBotFileName, out _MultiplayerBotData);
		}
	}

	private TSVData MultiplayerBotData(int id)
	{
		return _MultiplayerBotData.First((TSVData md) => md.ID == id);
	}

	/// <summary>
	/// Any failure, including a null botId or a missing row, sets both out values to null instead
	/// of throwing.
	/// </summary>
	public void GetMultiplayerBot(int? botId, out string botNameID, out string botAvatarID)
	{
		try
		{
			TSVData row = MultiplayerBotData(botId.Value);
			botNameID = row.GetString("bot_name");
			botAvatarID = row.GetString("id_bot_avatar");
		}
		catch
		{
			botNameID = (botAvatarID = null);
		}
	}

	public void GenerateMultiplayerNameData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_MultiplayerNameFileName, out _MultiplayerNameData);
		}
		else
		{
			StartCoroutine("LoadMultiplayerNameData", url);
		}
	}

	private IEnumerator LoadMultiplayerNameData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerNameGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_MultiplayerNameFileName, out _MultiplayerNameData);
		}
		else
		{
			LoadFromWWW(_MultiplayerNameFileName, out _MultiplayerNameData);
		}
	}

	private TSVData MultiplayerNameData(int id)
	{
		return _MultiplayerNameData.First((TSVData md) => md.ID == id);
	}

	public string GetMultiplayerName(int? id)
	{
		string result;
		try
		{
			result = MultiplayerNameData(id.Value).GetString("name_bot");
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public void GenerateMultiplayerPinMovementData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
		}
		else
		{
			StartCoroutine("LoadMultiplayerPinMovementData", url);
		}
	}

	private IEnumerator LoadMultiplayerPinMovementData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerPinMovementGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
		}
		else
		{
			LoadFromWWW(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
		}
	}

	private TSVData MultiplayerPinMovementData(int id)
	{
		return _MultiplayerPinMovementData.First((TSVData md) => md.ID == id);
	}

	/// <summary>
	/// Unlike the avatar and bot lookups, this has no catch, so a missing ID throws to the caller.
	/// Both values are returned as raw text.
	/// </summary>
	public void GetPinMovement(int id, out string timeToMove, out string turnSpeed)
	{
		TSVData row = MultiplayerPinMovementData(id);
		timeToMove = row.GetString("time_to_move");
		turnSpeed = row.GetString("turn_speed");
		row = null;
	}

	public void GenerateOneWheelData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_OneWheelFileName, out _OneWheelData);
		}
		else
		{
			StartCoroutine("LoadOneWheelData", url);
		}
	}

	private IEnumerator LoadOneWheelData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _OneWheelGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_OneWheelFileName, out _OneWheelData);
		}
		else
		{
			LoadFromWWW(_OneWheelFileName, out _OneWheelData);
		}
	}

	/// <summary>
	/// One-wheel rows are keyed by the play mode's integer value. Every property below reads the
	/// row for the mode current at the time of the call.
	/// </summary>
	private TSVData OneWheelDataEntry
	{
		get
		{
			return _OneWheelData.First((TSVData sd) => (int)Global.playModeType == sd.ID);
		}
	}

	public int OneWheelCashDistance
	{
		get
		{
			return OneWheelDataEntry.GetInt("one_wheel_cash_distance");
		}
	}

	public int OneWheelCashNearMiss
	{
		get
		{
			return OneWheelDataEntry.GetInt("one_wheel_cash_near_miss");
		}
	}

	public int OneWheelCashFast
	{
		get
		{
			return OneWheelDataEntry.GetInt("one_wheel_cash_fast");
		}
	}

	public int OneWheelCashWrongWay
	{
		get
		{
			return OneWheelDataEntry.GetInt("cash_wrong_way");
		}
	}

	public float OneWheelSpeedingScoreMod
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_speeding_score");
		}
	}

	public float OneWheelWrongWayScoreMod
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_wrong_way_score");
		}
	}

	public float OneWheelNearMissScoreMod
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_near_miss_score");
		}
	}

	public float OneWheelCooldown
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_cooldown");
		}
	}

	public float OneWheelMinimalSpeed
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_minimal_speed");
		}
	}

	public float OneWheelDuration
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_duration");
		}
	}

	public float OneWheelBrakingMod
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_braking_modif");
		}
	}

	public float OneWheelTurnMod
	{
		get
		{
			return OneWheelDataEntry.GetFloat("one_wheel_turn_angle");
		}
	}

	public void GeneratePopupData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_PopupFileName, out _PopupData);
		}
		else
		{
			StartCoroutine("LoadPopupData", url);
		}
	}

	public int PopupLabelID(int popupOrder, int currencyType)
	{
		return PopupEntry(popupOrder, currencyType).GetInt("label");
	}

	public string PopupIapID(int popupOrder, int currencyType)
	{
		return PopupEntry(popupOrder, currencyType).GetString("iap_id");
	}

	/// <summary>
	/// Chains two tables. The popup row gives an iap_id, and InapOrder returns the ID of the first
	/// shop row that holds that text in any column.
	/// </summary>
	public int PopupPurchaseType(int popupOrder, int currencyType)
	{
		return InapOrder(PopupIapID(popupOrder, currencyType));
	}

	private IEnumerator LoadPopupData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _PopupGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_PopupFileName, out _PopupData);
		}
		else
		{
			LoadFromWWW(_PopupFileName, out _PopupData);
		}
	}

	/// <summary>
	/// Popup rows share IDs across currencies, so a row is matched on both its ID and its
	/// currency_type column.
	/// </summary>
	private TSVData PopupEntry(int popupOrder, int currencyType)
	{
		return _PopupData.First((TSVData pd) => pd.ID == popupOrder && pd.GetInt("currency_type") == currencyType);
	}

	public void GenerateRubberBandingData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_RubberBandingFileName, out _RubberBandingData);
		}
		else
		{
			StartCoroutine(LoadRubberBandingData(url));
		}
	}

	/// <summary>
	/// Finds carID's position in the stage's bike_id list and returns the finish_move value at that
	/// same position. A car that is not listed gets 0. With bike_id "3;7" and finish_move "50;80",
	/// car 7 gets 80. If finish_move is shorter, the clamp in GetIntFromSplit reuses its last
	/// value.
	/// </summary>
	public int GetFinishOffset(int carID, int stageID)
	{
		int result = 0;
		int[] carsChangingFinishOffset = GetCarsChangingFinishOffset(stageID);
		int carIndex = -1;
		for (int i = 0; i < carsChangingFinishOffset.Length; i++)
		{
			if (carsChangingFinishOffset[i] == carID)
			{
				carIndex = i;
				break;
			}
		}
		if (carIndex != -1)
		{
			result = RubberBandingEntry(stageID).GetIntFromSplit("finish_move", carIndex);
		}
		return result;
	}

	public int[] GetCarsChangingFinishOffset(int stageID)
	{
		return RubberBandingEntry(stageID).GetInts("bike_id");
	}

	private IEnumerator LoadRubberBandingData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _RubberBandingGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_RubberBandingFileName, out _RubberBandingData);
		}
		else
		{
			LoadFromWWW(_RubberBandingFileName, out _RubberBandingData);
		}
		_ReInitialized = true;
	}

	private TSVData RubberBandingEntry(int id)
	{
		return _RubberBandingData.First((TSVData md) => md.ID == id);
	}

	public void GenerateSKUData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_SkuFileName, out _SKUData);
		}
		else
		{
			StartCoroutine("LoadSKUData", url);
		}
	}

	public float IAPPrice(string iapID)
	{
		return SKUEntry(iapID).GetFloat("iap_price");
	}

	private IEnumerator LoadSKUData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _SKUGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_SkuFileName, out _SKUData);
		}
		else
		{
			LoadFromWWW(_SkuFileName, out _SKUData);
		}
	}

	private TSVData SKUEntry(int id)
	{
		return _SKUData.First((TSVData md) => md.ID == id);
	}

	/// <summary>
	/// Only the argument is lowercased, so iap_id values in the table must already be lowercase to
	/// match. First throws when none does.
	/// </summary>
	private TSVData SKUEntry(string iapID)
	{
		return _SKUData.First((TSVData skud) => skud.GetString("iap_id").Equals(iapID.ToLower()));
	}

	public void GenerateScoreData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_ScoreFileName, out _ScoreData);
		}
		else
		{
			StartCoroutine("LoadScoreData", url);
		}
	}

	private IEnumerator LoadScoreData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _ScoreGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_ScoreFileName, out _ScoreData);
		}
		else
		{
			LoadFromWWW(_ScoreFileName, out _ScoreData);
		}
	}

	private TSVData ScoreDataEntry
	{
		get
		{
			return _ScoreData.First((TSVData sd) => (int)Global.playModeType == sd.ID);
		}
	}

	public int SpeedScoreFactor
	{
		get
		{
			return ScoreDataEntry.GetInt("speed_score_x");
		}
	}

	public int SpeedScoreDivisor
	{
		get
		{
			return ScoreDataEntry.GetInt("speed_score_y");
		}
	}

	public int SpeedScorePower
	{
		get
		{
			return ScoreDataEntry.GetInt("speed_score_z");
		}
	}

	public int SpeedingDivisor
	{
		get
		{
			return ScoreDataEntry.GetInt("speeding_x");
		}
	}

	public int SpeedingPower
	{
		get
		{
			return ScoreDataEntry.GetInt("speeding_e");
		}
	}

	public int WrongWayPower
	{
		get
		{
			return ScoreDataEntry.GetInt("wrong_way_r");
		}
	}

	public int WrongWayDivisor
	{
		get
		{
			return ScoreDataEntry.GetInt("wrong_way_t");
		}
	}

	public int NearMissBase
	{
		get
		{
			return ScoreDataEntry.GetInt("near_miss_y");
		}
	}

	public int NearMissComboStep
	{
		get
		{
			return ScoreDataEntry.GetInt("near_miss_u");
		}
	}

	public int NearMissComboOffset
	{
		get
		{
			return ScoreDataEntry.GetInt("near_miss_j");
		}
	}

	public int OverTakeBase
	{
		get
		{
			return ScoreDataEntry.GetInt("over_take_o");
		}
	}

	public int OverTakeComboStep
	{
		get
		{
			return ScoreDataEntry.GetInt("over_take_p");
		}
	}

	public int OverTakeComboOffset
	{
		get
		{
			return ScoreDataEntry.GetInt("over_take_a");
		}
	}

	public float ComboResetSeconds
	{
		get
		{
			return ScoreDataEntry.GetFloat("reset_t");
		}
	}

	public void GenerateShopData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_ShopFileName, out _ShopData);
		}
		else
		{
			StartCoroutine("LoadShopData", url);
		}
	}

	/// <summary>
	/// Searches every column of every shop row for an exact, case-sensitive match of inap_id and
	/// returns that row's ID. First throws when nothing matches.
	/// </summary>
	public int InapOrder(string inap_id)
	{
		return _ShopData.First((TSVData sd) => sd.entries.FirstOrDefault((Entry e) => e.value == inap_id) != null).ID;
	}

	private TSVData ShopDataEntry(int inapID)
	{
		return _ShopData.First((TSVData sd) => sd.ID == inapID);
	}

	public int HardAmount(int inapID)
	{
		return ShopDataEntry(inapID).GetInt("hard_amount");
	}

	public int SoftAmount(int inapID)
	{
		return ShopDataEntry(inapID).GetInt("soft_amount");
	}

	public string MoneyCostString(int inapID)
	{
		return ShopDataEntry(inapID).GetString("cost_money");
	}

	/// <summary>
	/// The three flag checks split the two columns into exclusive cases: double cash only, no ads
	/// only, and both. A row with neither flag makes all three false.
	/// </summary>
	public bool IsDoubleCash(int inapID)
	{
		return ShopDataEntry(inapID).GetInt("double_cash") == 1 && ShopDataEntry(inapID).GetInt("no_ads") == 0;
	}

	public bool IsNoAds(int inapID)
	{
		return ShopDataEntry(inapID).GetInt("no_ads") == 1 && ShopDataEntry(inapID).GetInt("double_cash") == 0;
	}

	public bool IsDoubleCashAndNoAds(int inapID)
	{
		return ShopDataEntry(inapID).GetInt("no_ads") == 1 && ShopDataEntry(inapID).GetInt("double_cash") == 1;
	}

	public int SKUProduktID(int inapID)
	{
		return ShopDataEntry(inapID).GetInt("sku_product_id");
	}

	public int LabelID(int id)
	{
		return ShopDataEntry(id).GetInt("label");
	}

	private IEnumerator LoadShopData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _ShopGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_ShopFileName, out _ShopData);
		}
		else
		{
			LoadFromWWW(_ShopFileName, out _ShopData);
		}
	}

	private void UpdateCashAmounts()
	{
	}

	public void GenerateStageDifficultyData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_StageDifficultyFileName, out _StageDifficultyData);
		}
		else
		{
			StartCoroutine(LoadStageDifficultyData(url));
		}
	}

	/// <summary>
	/// Casts the stored integers straight to the enums, so the table's numbers must follow the enum
	/// values.
	/// </summary>
	public Global.PlayModeType StagePlayMode(int stageID)
	{
		return (Global.PlayModeType)StageDifficultyEntry(stageID).GetInt("stage_mode");
	}

	public Global.SceneType StageSceneType(int stageID)
	{
		return (Global.SceneType)StageDifficultyEntry(stageID).GetInt("stage_map_id");
	}

	public float StageInitTime(int stageID)
	{
		return StageDifficultyEntry(stageID).GetFloat("stage_starting_time");
	}

	public float StageFinishDistance(int stageID)
	{
		return StageDifficultyEntry(stageID).GetFloat("finish_distance");
	}

	/// <summary>
	/// Every semicolon part is converted, empty ones included, so a trailing semicolon makes
	/// Convert.ToSingle throw.
	/// </summary>
	public float[] TimeGatesDistances(int stageID)
	{
		return StageDifficultyEntry(stageID).GetFloats("timepoint_distance");
	}

	public float[] TimeGateBonus(int stageID)
	{
		return StageDifficultyEntry(stageID).GetFloats("timepoint_time");
	}

	public bool CanVideoRevive(int stageID)
	{
		return StageDifficultyEntry(stageID).GetInt("video_continue_condition") == 1;
	}

	public int ReviveHardCost(int stageID)
	{
		return StageDifficultyEntry(stageID).GetInt("premium_continuation_cost");
	}

	public int StageReviveTime(int stageID)
	{
		return StageDifficultyEntry(stageID).GetInt("stage_additional_time");
	}

	public int StageGearRecommended(int stageID)
	{
		return StageDifficultyEntry(stageID).GetInt("stage_power");
	}

	public int GetTimeOfDay(int stageID)
	{
		return StageDifficultyEntry(stageID).GetInt("time_of_day");
	}

	public int GetWeatherID(int stageID)
	{
		return StageDifficultyEntry(stageID).GetInt("weather_stage");
	}

	private IEnumerator LoadStageDifficultyData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _StageDifficultyGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_StageDifficultyFileName, out _StageDifficultyData);
		}
		else
		{
			LoadFromWWW(_StageDifficultyFileName, out _StageDifficultyData);
		}
	}

	private TSVData StageDifficultyEntry(int id)
	{
		return _StageDifficultyData.First((TSVData md) => md.ID == id);
	}

	/// <summary>
	/// Counts parsed rows. This includes any duplicate IDs and leaves out lines whose first cell is
	/// not an integer.
	/// </summary>
	public int StagesCount
	{
		get
		{
			return _StageDifficultyData.Count;
		}
	}

	public void GenerateStageMissionsData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_StageMissionsFileName, out _StageMissionsData);
		}
		else
		{
			StartCoroutine("LoadStageMissionsData", url);
		}
	}

	public StageMission MissionOvertake(int stageID)
	{
		return new StageMission(MissionType.OVERTAKE, StageMissionsEntry(stageID).GetInt("overtake_mission"), StageMissionsEntry(stageID).GetInt("overtake_mission_reward"));
	}

	public StageMission MissionOneWheel(int stageID)
	{
		return new StageMission(MissionType.ONE_WHEEL, StageMissionsEntry(stageID).GetInt("one_wheel_mission"), StageMissionsEntry(stageID).GetInt("one_wheel_mission_reward"));
	}

	public StageMission MissionWrongWay(int stageID)
	{
		return new StageMission(MissionType.WRONG_WAY, StageMissionsEntry(stageID).GetFloat("wrong_way_mission"), StageMissionsEntry(stageID).GetInt("wrong_way_mission_reward"));
	}

	private IEnumerator LoadStageMissionsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _StageMissionsGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_StageMissionsFileName, out _StageMissionsData);
		}
		else
		{
			LoadFromWWW(_StageMissionsFileName, out _StageMissionsData);
		}
	}

	private TSVData StageMissionsEntry(int id)
	{
		return _StageMissionsData.First((TSVData md) => md.ID == id);
	}

	public void GenerateStageStarsData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_StageStarsFileName, out _StageStarsData);
		}
		else
		{
			StartCoroutine("LoadStageStarsData", url);
		}
	}

	/// <summary>
	/// Thresholds are compared with a strict greater-than, highest first. With 30, 20 and 10
	/// seconds, a timeLeft of exactly 20 fails the two-star test and earns one star.
	/// </summary>
	public int GetStars(int stageID, float timeLeft)
	{
		if (timeLeft > StageStarsEntry(stageID).GetFloat("three_time_star"))
		{
			return 3;
		}
		if (timeLeft > StageStarsEntry(stageID).GetFloat("two_star_time"))
		{
			return 2;
		}
		if (timeLeft > StageStarsEntry(stageID).GetFloat("one_star_time"))
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Any star count other than 1, 2 or 3 pays nothing. GetRewardForRepeating applies the same
	/// rule to the repeat columns.
	/// </summary>
	public int GetReward(int stageID, int starsCount)
	{
		if (starsCount == 3)
		{
			return StageStarsEntry(stageID).GetInt("three_star_reward");
		}
		if (starsCount == 2)
		{
			return StageStarsEntry(stageID).GetInt("two_star_reward");
		}
		if (starsCount == 1)
		{
			return StageStarsEntry(stageID).GetInt("one_star_reward");
		}
		return 0;
	}

	public int GetRewardForRepeating(int stageID, int starsCount)
	{
		if (starsCount == 3)
		{
			return StageStarsEntry(stageID).GetInt("repeat_three_star_reward");
		}
		if (starsCount == 2)
		{
			return StageStarsEntry(stageID).GetInt("repeat_two_star_reward");
		}
		if (starsCount == 1)
		{
			return StageStarsEntry(stageID).GetInt("repeat_one_star_reward");
		}
		return 0;
	}

	private IEnumerator LoadStageStarsData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _StageStarsGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_StageStarsFileName, out _StageStarsData);
		}
		else
		{
			LoadFromWWW(_StageStarsFileName, out _StageStarsData);
		}
	}

	private TSVData StageStarsEntry(int id)
	{
		return _StageStarsData.First((TSVData md) => md.ID == id);
	}

	public void GenerateStarterPacksData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
		}
		else
		{
			StartCoroutine("LoadStarterPacksData", url);
		}
	}

	/// <summary>
	/// Chooses the starter pack to offer. First it finds the highest-ID eligible pack: car not
	/// owned, session, race and stage minimums met, and ID above lastPackId. Then it looks at the
	/// pack last shown, stored as shownPackId and used as a list index after subtracting one. If
	/// that pack's car is now owned, it scans forward for a pack with an unowned car. The eligible
	/// pack wins when its ID is higher.
	/// </summary>
	public StarterPack GetAvailablePack()
	{
		if (_StarterPacksList.Count == 0)
		{
			return null;
		}
		// A missing shownPackId reads as 0 and becomes -1, meaning no pack has been shown yet.
		// This subtraction takes pack IDs to equal list position plus one.
		int shownPackIndex = PlayerPrefs.GetInt("shownPackId") - 1;
		StarterPack result = null;
		// storyProgress is decremented here and incremented again in the filter. The stage
		// condition therefore compares MinimalStageUnlocked with the stored value itself.
		int storyProgress = PlayerPrefs.GetInt("storyProgress") - 1;
		// Packs with IDs at or below lastPackId are never eligible in the filtered list.
		int lastpackId = PlayerPrefs.GetInt("lastPackId");
		List<StarterPack> list = new List<StarterPack>(from spl in _StarterPacksList.FindAll((StarterPack spl) => !CarInfo.IsAvailable(CarsData.instance.cars[spl.CarOrder]) && spl.MinimalSessions <= Global.SessionsCount && spl.MinimalRaces <= Global.RacesPlayed && spl.MinimalStageUnlocked <= storyProgress + 1 && spl.ID > lastpackId)
			orderby spl.ID descending
			select spl);
		StarterPack starterPack = list.FirstOrDefault();
		if (shownPackIndex < _StarterPacksList.Count)
		{
			// With nothing shown yet, the eligible pack is used. Otherwise the previously shown
			// pack is kept even if it no longer passes the eligibility filter.
			result = ((shownPackIndex != -1) ? _StarterPacksList[shownPackIndex] : starterPack);
			if (result != null && CarInfo.IsAvailable(CarsData.instance.cars[result.CarOrder]))
			{
				bool foundUnowned = false;
				// The forward scan checks only car ownership, not the other eligibility rules, and
				// starts at the shown pack itself. The start index cannot be -1 here: in that case
				// result came from the filtered list, so its car is unowned.
				for (int i = shownPackIndex; i < _StarterPacksList.Count; i++)
				{
					result = _StarterPacksList[i];
					if (!CarInfo.IsAvailable(CarsData.instance.cars[result.CarOrder]))
					{
						foundUnowned = true;
						break;
					}
				}
				if (!foundUnowned)
				{
					result = null;
				}
			}
		}
		// A newer eligible pack replaces the shown one. If the shown pack has ID 2 and an eligible
		// pack has ID 4, pack 4 is returned.
		if (starterPack != null && (result == null || starterPack.ID > result.ID))
		{
			result = starterPack;
		}
		if (result != null)
		{
			// Offering a pack has side effects. SetHideDate may record it as shown and schedule a
			// notification, so this method is not a pure query.
			result.SetHideDate();
		}
		return result;
	}

	/// <summary>
	/// Here id is a list position, not a pack ID. Positions past the end give null.
	/// </summary>
	public StarterPack GetAvailablePack(int id)
	{
		if (_StarterPacksList.Count <= id)
		{
			return null;
		}
		return _StarterPacksList[id];
	}

	private IEnumerator LoadStarterPacksData(string url)
	{
		// Cleared before the download, so IsPackListReady reports false until GeneratePacksList
		// has run on the new data.
		_StarterPacksReady = false;
		yield return StartCoroutine(LoadURL(string.Format(url, _StarterPackGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
		}
		else
		{
			LoadFromWWW(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
		}
	}

	/// <summary>
	/// Rebuilds the pack list from the parsed rows in table order, the order GetAvailablePack's
	/// index and forward scan rely on. Prices come from IAPPrice, so the SKU table must already
	/// hold a lowercase iap_id for every pack, or the rebuild throws part way through.
	/// </summary>
	private void GeneratePacksList()
	{
		_StarterPacksList.Clear();
		foreach (TSVData starterPacksDatum in _StarterPacksData)
		{
			StarterPack starterPack = new StarterPack();
			starterPack.ID = starterPacksDatum.ID;
			starterPack.MinimalSessions = starterPacksDatum.GetInt("min_session");
			starterPack.MinimalRaces = starterPacksDatum.GetInt("min_games");
			starterPack.MinimalStageUnlocked = starterPacksDatum.GetInt("starter_pack_stage_id");
			starterPack.Balance = starterPacksDatum.GetFloat("min_game_balance");
			// pack_duration is read as whole hours, so a value of 48 gives a two-day display
			// window.
			starterPack.DisplayDuration = new TimeSpan(starterPacksDatum.GetInt("pack_duration"), 0, 0);
			starterPack.CarOrder = starterPacksDatum.GetInt("car_model_id");
			starterPack.ExtraLife = starterPacksDatum.GetInt("extra_life_amount");
			starterPack.DoubleCash = starterPacksDatum.GetInt("double_cash");
			starterPack.NoAds = starterPacksDatum.GetInt("no_ads");
			starterPack.NearMissBonus = starterPacksDatum.GetFloat("near_miss_bonus_amount");
			starterPack.SpeedingBonus = starterPacksDatum.GetFloat("speeding_bonus_amount");
			starterPack.WrongWayBonus = starterPacksDatum.GetFloat("wrong_way_amount");
			starterPack.CashAmount = starterPacksDatum.GetInt("cash_amount");
			starterPack.SKU = starterPacksDatum.GetString("pack_sku");
			starterPack.IAPID = starterPacksDatum.GetString("iap_id");
			starterPack.Price = IAPPrice(starterPack.IAPID);
			starterPack.HardAmount = starterPacksDatum.GetInt("premium_amount");
			_StarterPacksList.Add(starterPack);
		}
		_StarterPacksReady = true;
	}

	private TSVData StarterPacksEntry(int ID)
	{
		return _StarterPacksData.First((TSVData spd) => spd.ID == ID);
	}

	public bool IsPackListReady
	{
		get
		{
			return _StarterPacksReady;
		}
	}

	public void GenerateSteeringData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_SteeringFileName, out _SteeringData, delegate
			{
				_IsSteeringReady = true;
				return;
			});
		}
		else
		{
			StartCoroutine("LoadSteeringData", url);
		}
	}

	/// <summary>
	/// The velocity list holds gear boundaries, so "0;60;100;140" describes 3 gears. Gear 1 then
	/// runs from 60 (GetVelocityMin) to 100 (GetVelocityMax).
	/// </summary>
	public int GetGearsCount(int carID)
	{
		return SteeringDataEntry(carID).GetValuesCount("velocity") - 1;
	}

	public float GetTurnSpeed(int carID)
	{
		return SteeringDataEntry(carID).GetFloat("turn_speed");
	}

	public float GetTurnSpeed(int carID, int level)
	{
		return SteeringDataEntry(carID).GetFloatFromSplit("turn_speed", level);
	}

	public int GetVelocityMin(int carID, int gearID)
	{
		// gearID is clamped to the gear count before reading. GetVelocityMax relies on the split
		// clamp instead, so a gearID + 1 past the end reads the last boundary.
		gearID = Mathf.Clamp(gearID, 0, GetGearsCount(carID));
		return SteeringDataEntry(carID).GetIntFromSplit("velocity", gearID);
	}

	public int GetVelocityMax(int carID, int gearID)
	{
		return SteeringDataEntry(carID).GetIntFromSplit("velocity", gearID + 1);
	}

	public int GetVelocityCarsMax(int carID)
	{
		return SteeringDataEntry(carID).GetIntFromSplit("velocity", 100);
	}

	public float GetTimeToMax(int carID, int gearID)
	{
		return SteeringDataEntry(carID).GetFloatFromSplit("time_to_max", gearID);
	}

	public int GetBrakeVelocityMin(int carID)
	{
		return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", 0);
	}

	public int GetBrakeVelocityMax(int carID)
	{
		return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", 100);
	}

	public float GetBrakeTime(int carID)
	{
		return SteeringDataEntry(carID).GetFloat("time_to_brake");
	}

	private TSVData SteeringDataEntry(int carID)
	{
		// Each car has one row per steering type. The row chosen is the one matching the steering
		// PlayerPrefs value (0 when unset). That value is read again on every call, so changing
		// the setting switches rows at once.
		return _SteeringData.First((TSVData sd) => sd.ID == carID && sd.GetInt("steering_type") == PlayerPrefs.GetInt("steering"));
	}

	private IEnumerator LoadSteeringData(string url)
	{
		// Lowered before the download, so IsSteeringDataReady stays false until one of the
		// callbacks below runs.
		_IsSteeringReady = false;
		yield return StartCoroutine(LoadURL(string.Format(url, _SteeringGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_SteeringFileName, out _SteeringData, delegate
			{
				_IsSteeringReady = true;
				return;
			});
		}
		else
		{
			LoadFromWWW(_SteeringFileName, out _SteeringData, delegate
			{
				_IsSteeringReady = true;
				return;
			});
		}
	}

	public bool IsSteeringDataReady
	{
		get
		{
			return _IsSteeringReady;
		}
	}

	public void GenerateTrafficData(string url)
	{
		if (url == string.Empty)
		{
			LoadFromResources(_TrafficFileName, out _TrafficData);
		}
		else
		{
			StartCoroutine("LoadTrafficData", url);
		}
	}

	public int GetSpawnModNum(int ID = 0)
	{
		return GetTrafficEntry(ID).GetInt("car_spawn_mod_num");
	}

	public float GetSpawnChanceMod(int ID = 0)
	{
		return GetTrafficEntry(ID).GetFloat("car_spawn_chance_mod");
	}

	/// <summary>
	/// carID is a position in SpawnCarsList. At or below that entry's distanceDiffSpeed the first
	/// distance applies, and above it the second. With a threshold of 100 and distances 0.6 and
	/// 0.75, speed 100 gives 0.6 and speed 101 gives 0.75.
	/// </summary>
	public float GetSpawnDistanceMod(int carID, int currentSpeed)
	{
		if (currentSpeed <= SpawnCarsList[carID].distanceDiffSpeed)
		{
			return SpawnCarsList[carID].spawnDistanceMod1;
		}
		return SpawnCarsList[carID].spawnDistanceMod2;
	}

	/// <summary>
	/// Uses only the first spawn entry's thresholds and periods. With thresholds 100 and 130 and
	/// periods 0.5, 0.3 and 0.25, speed 90 gives 0.5, speed 120 gives 0.3 and speed 150 gives 0.25.
	/// A speed exactly on a threshold falls into the lower band.
	/// </summary>
	public float GetSpawnPeriod(int currentSpeed)
	{
		if (currentSpeed <= SpawnCarsList[0].periodDiffSpeed)
		{
			return SpawnCarsList[0].spawnTime1;
		}
		if (currentSpeed <= SpawnCarsList[0].periodDiffSpeed2)
		{
			return SpawnCarsList[0].spawnTime2;
		}
		return SpawnCarsList[0].spawnTime3;
	}

	/// <summary>
	/// GetTrafficEntry returns null when no row has this ID for the current race mode, so the
	/// result is 0 instead of an exception.
	/// </summary>
	public float GetSpawnChance(int ID = 0)
	{
		if (GetTrafficEntry(ID) == null)
		{
			return 0f;
		}
		return GetTrafficEntry(ID).GetFloat("spawn_chance");
	}

	/// <summary>
	/// Rebuilds the spawn list, in table order, from the traffic rows whose race_mode equals the
	/// current play mode. It must run after the traffic table loads and again whenever the mode
	/// changes, or lookups use stale or empty entries.
	/// </summary>
	public void CreateSpawnCarsTable()
	{
		SpawnCarsList.Clear();
		// Outside free mode both scales are 1. In free mode they shrink as the traffic setting
		// rises: the default 0.5 gives 1.0, a setting of 1 gives 0.5 (spawns twice as often and
		// closer), and 0 gives 1.5.
		float spawnPeriodScale = (Global.playModeType != Global.PlayModeType.free_mode) ? 1f : (1.5f - PlayerPrefs.GetFloat("traffic", 0.5f));
		float spawnDistanceScale = (Global.playModeType != Global.PlayModeType.free_mode) ? 1f : (1.5f - PlayerPrefs.GetFloat("traffic", 0.5f));
		foreach (TSVData trafficDatum in _TrafficData)
		{
			if (trafficDatum.GetInt("race_mode") == (int)Global.playModeType)
			{
				SpawningCar spawningCar = new SpawningCar();
				spawningCar.defaultSpawnChance = trafficDatum.GetFloat("spawn_chance");
				spawningCar.spawnModNum = trafficDatum.GetInt("car_spawn_mod_num");
				spawningCar.spawnChanceMod = trafficDatum.GetFloat("car_spawn_chance_mod");
				spawningCar.counter = 0;
				spawningCar.distanceDiffSpeed = trafficDatum.GetInt("car_spawn_mod_speed");
				spawningCar.spawnDistanceMod1 = spawnDistanceScale * trafficDatum.GetFloat("car_spawn_distance");
				spawningCar.spawnDistanceMod2 = spawnDistanceScale * trafficDatum.GetFloat("car_spawn_distance2");
				spawningCar.periodDiffSpeed = trafficDatum.GetInt("spawn_period_mod_speed");
				spawningCar.periodDiffSpeed2 = trafficDatum.GetInt("spawn_period_mod_speed2");
				spawningCar.spawnTime1 = spawnPeriodScale * trafficDatum.GetFloat("spawn_period");
				spawningCar.spawnTime2 = spawnPeriodScale * trafficDatum.GetFloat("spawn_period2");
				spawningCar.spawnTime3 = spawnPeriodScale * trafficDatum.GetFloat("spawn_period3");
				spawningCar.isTruck = trafficDatum.GetInt("truck") == 1;
				spawningCar.truckSpawnBlock = trafficDatum.GetInt("truck_not_spawn");
				SpawnCarsList.Add(spawningCar);
			}
		}
	}

	/// <summary>
	/// Weighted random choice over SpawnCarsList. Each entry's current chance is spawnChanceMod
	/// while its counter is above zero and defaultSpawnChance otherwise. The first entry with a
	/// positive chance whose running sum reaches randomNumber wins. With chances 0.5, 0.3 and 0.2
	/// and randomNumber 0.6, the sums are 0.5 and then 0.8, so index 1 is returned.
	/// </summary>
	public int GetCarIDToSpawn(float randomNumber)
	{
		// A value above the total cannot land on any entry and returns 0. Since 0 is also returned
		// when nothing is chosen, 0 means either the first entry or no choice.
		if (randomNumber > SpawnListTotalChance)
		{
			return 0;
		}
		float chanceSum = 0f;
		int index = 0;
		int chosenIndex = -1;
		foreach (SpawningCar spawningCar in SpawnCarsList)
		{
			// Every call counts each entry's counter down by one, floored at 0, whether or not it
			// is chosen. A chosen entry with spawnModNum 3 therefore uses spawnChanceMod for the
			// next two calls.
			spawningCar.counter = Mathf.Max(0, spawningCar.counter - 1);
			float chance = (spawningCar.counter != 0) ? spawningCar.spawnChanceMod : spawningCar.defaultSpawnChance;
			chanceSum += chance;
			if (chance > 0f && chanceSum >= randomNumber && chosenIndex == -1)
			{
				spawningCar.counter = spawningCar.spawnModNum;
				chosenIndex = index;
			}
			else
			{
				index++;
			}
		}
		if (chosenIndex == -1)
		{
			return 0;
		}
		// A chosen truck sets every truck's counter, its own included, to its truckSpawnBlock.
		// This overrides the spawnModNum just assigned, so all trucks use their reduced chance for
		// that many calls.
		if (SpawnCarsList[chosenIndex].isTruck)
		{
			foreach (SpawningCar truck in SpawnCarsList)
			{
				if (truck.isTruck)
				{
					truck.counter = SpawnCarsList[chosenIndex].truckSpawnBlock;
				}
			}
		}
		return chosenIndex;
	}

	private IEnumerator LoadTrafficData(string url)
	{
		yield return StartCoroutine(LoadURL(string.Format(url, _TrafficGID)));
		if (!string.IsNullOrEmpty(_WWW.error))
		{
			LoadFromFile(_TrafficFileName, out _TrafficData);
		}
		else
		{
			LoadFromWWW(_TrafficFileName, out _TrafficData);
		}
	}

	private TSVData GetTrafficEntry(int ID = 0)
	{
		// Matches both ID and race_mode, so the same ID can appear once per play mode. Returns
		// null when no row matches.
		return _TrafficData.FirstOrDefault((TSVData e) => e.ID == ID && e.GetInt("race_mode") == (int)Global.playModeType);
	}

	/// <summary>
	/// This and the next two properties read the first traffic row, whatever its race mode.
	/// </summary>
	public float SpawnDistanceMod
	{
		get
		{
			return _TrafficData[0].GetFloat("car_spawn_distance");
		}
	}

	public float PlayerSpeedSpawn
	{
		get
		{
			return _TrafficData[0].GetFloat("player_speed_spawn");
		}
	}

	public float SpawnPeriod
	{
		get
		{
			return _TrafficData[0].GetFloat("spawn_period");
		}
	}

	public int SpawnListSize
	{
		get
		{
			return SpawnCarsList.Count;
		}
	}

	public float SpawnListTotalChance
	{
		get
		{
			// Sums each entry's current chance using the same counter rule as GetCarIDToSpawn.
			return SpawnCarsList.Sum((SpawningCar c) => (c.counter != 0) ? c.spawnChanceMod : c.defaultSpawnChance);
		}
	}

	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys any later copy, so instance
	/// points at the surviving one.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Counts a new session and loads every table from Resources synchronously, because
	/// GenerateData's url defaults to empty.
	/// </summary>
	private void Start()
	{
		Global.IncreaseSessionCount();
		GenerateData();
	}

	/// <summary>
	/// Reloads every table from the remote template. Each loader fills the {0} slot with its own
	/// GID string.
	/// </summary>
	public void DownloadData()
	{
		GenerateData("https://docs.google.com/spreadsheets/d/e/PUBLISHED_SHEET_ID/pub?gid={0}&single=true&output=tsv");
	}

	/// <summary>
	/// With an empty url each call finishes before the next starts, so SKU rows exist before the
	/// starter packs look up their prices. With a url the calls only start coroutines, and LoadURL
	/// then serves their downloads one at a time.
	/// </summary>
	private void GenerateData(string url = "")
	{
		GenerateAdsData(url);
		GenerateCarsData(url);
		GenerateDailyRewards(url);
		GenerateSKUData(url);
		GenerateShopData(url);
		GeneratePopupData(url);
		GenerateMapsData(url);
		GenerateCashData(url);
		GenerateSteeringData(url);
		GenerateBuyOrderData(url);
		GenerateTrafficData(url);
		GenerateDifficultyData(url);
		GenerateScoreData(url);
		GenerateCameraAnimationData(url);
		GenerateOneWheelData(url);
		GenerateCurvedWorldData(url);
		GenerateStageDifficultyData(url);
		GenerateStageMissionsData(url);
		GenerateStageStarsData(url);
		GenerateStarterPacksData(url);
		GenerateRubberBandingData(url);
		GenerateMultiplayerData(url);
		GenerateFirstMultiplayerData(url);
		GenerateMultiplayerBotData(url);
		GenerateMultiplayerAvatarData(url);
		GenerateMultiplayerNameData(url);
		GenerateMultiplayerPinMovementData(url);
		GenerateLevelUpLvlsData(url);
		GenerateLevelUpRewardPremiumData(url);
		GenerateLevelUpRewardNormalData(url);
		GenerateLevelUpEventsMotoData(url);
		GenerateLevelUpEventsStoryData(url);
		GenerateLevelUpEventsCashData(url);
		GenerateLevelUpEventsDailyData(url);
		GenerateLevelUpStagesData(url);
	}

	/// <summary>
	/// Waits one frame at a time until no other request is pending, then records this one and
	/// starts it. There is no yield between the check and the Add, so only one request is active.
	/// The entry is removed after completion, which releases the next waiting coroutine.
	/// </summary>
	private IEnumerator LoadURL(string url)
	{
		while (_URLs.Count > 0)
		{
			yield return null;
		}
		_URLs.Add(url);
		_WWW = new WWW(_URLs.First());
		yield return _WWW;
		_URLs.RemoveAt(0);
	}

	/// <summary>
	/// Parses the latest download and overwrites the cached copy in persistentDataPath with it, so
	/// a later failed download reuses it. An empty body is treated like a failure and falls back to
	/// the cache.
	/// </summary>
	private void LoadFromWWW(string fileName, out List<TSVData> data, Action OnFinished = null, int limit = 0)
	{
		if (string.IsNullOrEmpty(_WWW.text))
		{
			LoadFromFile(fileName, out data, OnFinished);
			return;
		}
		// Splitting on all three line-break forms with RemoveEmptyEntries drops blank lines. The
		// header position used by LoadFile therefore counts non-blank lines only.
		Lines = _WWW.text.Split(new string[3]
		{
			"\r\n",
			"\r",
			"\n"
		}, StringSplitOptions.RemoveEmptyEntries);
		File.WriteAllText(Application.persistentDataPath + "/" + fileName, _WWW.text);
		LoadFile(out data, OnFinished, limit);
	}

	/// <summary>
	/// Prefers the cached copy from an earlier load and falls back to the bundled Resources asset
	/// when none exists.
	/// </summary>
	private void LoadFromFile(string fileName, out List<TSVData> data, Action OnFinished = null)
	{
		string path = Application.persistentDataPath + "/" + fileName;
		if (File.Exists(path))
		{
			Lines = File.ReadAllText(path).Split(new string[3]
			{
				"\r\n",
				"\r",
				"\n"
			}, StringSplitOptions.RemoveEmptyEntries);
			LoadFile(out data, OnFinished);
		}
		else
		{
			LoadFromResources(fileName, out data, OnFinished);
		}
	}

	/// <summary>
	/// Loads the TextAsset named after the file without its extension, so "maps.tsv" loads "maps".
	/// It also writes that text to the cache, replacing any earlier downloaded copy; each startup
	/// load through Start does this for every table.
	/// </summary>
	private void LoadFromResources(string fileName, out List<TSVData> data, Action OnFinished = null)
	{
		_TextAsset = (Resources.Load(Path.GetFileNameWithoutExtension(fileName)) as TextAsset);
		Lines = _TextAsset.text.Split(new string[3]
		{
			"\r\n",
			"\r",
			"\n"
		}, StringSplitOptions.RemoveEmptyEntries);
		File.WriteAllText(Application.persistentDataPath + "/" + fileName, _TextAsset.text);
		LoadFile(out data, OnFinished);
	}

	private void LoadFile(out List<TSVData> data, Action OnFinished = null, int limit = 0)
	{
		// The out parameter is the table field itself, so the field is replaced by a fresh list
		// before any row is added. Duplicate IDs are kept, and lookups that use First return the
		// earliest of them.
		data = new List<TSVData>();
		string[] columnNames = Lines[2].Split("\t".ToCharArray());
		// A nonzero limit overrides the header width. columnNames is indexed up to _ValuesCount -
		// 1, so the header needs at least that many columns.
		_ValuesCount = ((limit != 0) ? limit : columnNames.Length);
		for (int i = 3; i < Lines.Length; i++)
		{
			string[] cells = Lines[i].Split("\t".ToCharArray());
			TSVData row = new TSVData();
			// TryParse also rejects blank or text first cells, so note or footer lines without a
			// numeric ID are skipped.
			if (!int.TryParse(cells[0], out row.ID))
			{
				continue;
			}
			row.entries = new List<Entry>();
			for (int j = 1; j < _ValuesCount; j++)
			{
				Entry entry = new Entry();
				// An empty header cell gets a placeholder name, so every entry has a name for
				// GetString to compare.
				entry.name = ((!string.IsNullOrEmpty(columnNames[j])) ? columnNames[j] : string.Format("Name {0}", j));
				// Cells that are missing from a short line, or empty, become "0", which GetInt and
				// GetFloat read as zero.
				entry.value = ((j < cells.Length && !string.IsNullOrEmpty(cells[j])) ? cells[j] : "0");
				row.entries.Add(entry);
			}
			data.Add(row);
		}
		// OnFinished runs once the list is complete. This is where ready flags are raised and
		// dependent structures, such as the car array and the starter packs, are rebuilt.
		if (OnFinished != null)
		{
			OnFinished();
		}
	}

	/// <summary>
	/// Difficulty curve that repeats every TotalDistance of travelled distance and rises by
	/// DifficultyStep with each full cycle. The field defaults apply until CreateDifficultyData
	/// replaces the object.
	/// </summary>
	[Serializable]
	public class Difficulty
	{
		public int InitDistance = 1000;
		public int RandomDistance = 100;
		public int PeakDistance = 200;
		public int RelapseDistance = 200;
		public int TotalDistance = 1400;
		public float InitDifficulty = 0.3f;
		public float PeakDifficulty = 0.5f;
		public float DifficultyBase = 1.5f;
		public float Amplitude = 0.2f;
		public float EndDifficulty = 0.4f;
		public float DifficultyStep = 0.1f;
		public float RelapseStep = 0.1f;
		public int[] CarsToSpawn = new int[]
		{
			14,
			13,
			12,
			11,
			8,
			4,
			2
		};

		/// <summary>
		/// Static, so it holds the value from the last GetDifficulty call on any Difficulty
		/// instance.
		/// </summary>
		private static float _CurrentDifficulty;

		public static float CurrentDifficulty
		{
			get
			{
				return _CurrentDifficulty;
			}
			private set
			{
				_CurrentDifficulty = value;
			}
		}

		/// <summary>
		/// Returns DifficultyBase minus the current difficulty, so a harder point gives a smaller
		/// result. The current difficulty is the cycle count times DifficultyStep, plus
		/// InitDifficulty, plus DiffMod, clamped to 0..1. With the defaults and distance 3000, the
		/// cycle count is 2 and the remainder 200, which gives 0.5 and a result of 1.0.
		/// </summary>
		public float GetDifficulty(int distance)
		{
			// These modes return a flat 1 and leave CurrentDifficulty unchanged.
			if (Global.playModeType == Global.PlayModeType.free_mode || (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate))
			{
				return 1f;
			}
			int num = distance / TotalDistance;
			int stepDistance = distance % TotalDistance;
			_CurrentDifficulty = Mathf.Clamp01((float)num * DifficultyStep + InitDifficulty + DiffMod(stepDistance));
			return DifficultyBase - _CurrentDifficulty;
		}

		/// <summary>
		/// Shapes one cycle. The result is zero until InitDistance + RandomDistance, then rises
		/// linearly from 0 to Amplitude over PeakDistance, then blends from Amplitude toward
		/// RelapseStep as the cycle end nears. With the defaults, remainder 1200 gives 0.1 and
		/// remainder 1350 gives 0.125.
		/// </summary>
		private float DiffMod(int stepDistance)
		{
			float mod = 0f;
			if (stepDistance < InitDistance + RandomDistance)
			{
				mod = 0f;
			}
			else if (stepDistance < InitDistance + RandomDistance + PeakDistance)
			{
				mod = Mathf.Lerp(0f, Amplitude, (float)(stepDistance - InitDistance - RandomDistance) / (float)PeakDistance);
			}
			else
			{
				// Mathf.Lerp clamps its last argument to 0..1. As stepDistance approaches
				// TotalDistance the argument nears 0, so the result nears RelapseStep.
				mod = Mathf.Lerp(RelapseStep, Amplitude, (float)(TotalDistance - stepDistance) / (float)RelapseDistance);
			}
			return mod;
		}
	}

	/// <summary>
	/// One leaderboard row, with its stage range and opponent-position range parsed from semicolon
	/// text.
	/// </summary>
	public class MultiplayerDataLeaderboard {

		public int id_leaderboard;
		public int id_stage_min;
		public int id_stage_max;
		public int opponent_pos_min;
		public int opponent_pos_max;

		public MultiplayerDataLeaderboard (int id_leaderboard, string id_stage, string opponent_pos) 
		{
			this.id_leaderboard = id_leaderboard;
			range(id_stage, 		out id_stage_min, 	out id_stage_max);
			range(opponent_pos, 	out opponent_pos_min, 	out opponent_pos_max);
		}
		/// <summary>
		/// "3;7" gives 3 and 7, and a single "5" gives 5 for both. A part that is not an integer
		/// becomes 0 through TryParse. With three or more parts, only the first is used, for both
		/// values.
		/// </summary>
		public void range(string str, out int val1, out int val2)
		{
			string[] ranges = str.Split (new string[]{";"}, StringSplitOptions.None);
			if (ranges.Length == 2) {
				int.TryParse (ranges [0], out val1);
				int.TryParse (ranges [1], out val2);
			} else {
				int.TryParse (ranges [0], out val1);
				val2 = val1;
			}
		}
	}

	[Serializable]
	public class StarterPack
	{
		public int ID;
		public int MinimalSessions;
		public int MinimalRaces;
		public float Balance;
		public TimeSpan DisplayDuration;
		public int CarOrder;
		public int ExtraLife;
		public float NearMissBonus;
		public float WrongWayBonus;
		public float SpeedingBonus;
		public int DoubleCash;
		public int NoAds;
		public int CashAmount;
		public int HardAmount;
		public string SKU;
		public string IAPID;
		public float Price;

		public int MinimalStageUnlocked;


		private static DateTime _HideDate;
		/// <summary>
		/// Read lazily from PlayerPrefs while the cached value is still DateTime.MinValue. When
		/// nothing is stored, the default string parses back to MinValue, so the read repeats on
		/// each access. ToString and Parse both use the current culture's format.
		/// </summary>
		public static DateTime HideDate
		{
			get
			{
				if (_HideDate == DateTime.MinValue)
				{
					_HideDate = DateTime.Parse(PlayerPrefs.GetString("packHideDate", DateTime.MinValue.ToString()));
				}
				return _HideDate;
			}
		}

		/// <summary>
		/// Runs when a pack is offered. A pending shouldIncreaseHideDate flag first pushes the hide
		/// time to one hour from now. A pack already recorded as shown stops there. A new pack is
		/// recorded in shownPackId, given a hide time of now plus its DisplayDuration, and a
		/// reminder one hour before that time is handled below.
		/// </summary>
		public void SetHideDate()
		{
			_HideDate = HideDate;
			if (PlayerPrefs.GetString("shouldIncreaseHideDate").Equals("1"))
			{
				_HideDate = DateTime.Now.AddHours(1);
				PlayerPrefs.SetString("packHideDate", _HideDate.ToString());
				PlayerPrefs.DeleteKey("shouldIncreaseHideDate");
				PlayerPrefs.Save();
			}
			if (PlayerPrefs.GetInt("shownPackId", 0) == ID)
			{
				return;
			}
			PlayerPrefs.SetInt("shownPackId", ID);
			_HideDate = DateTime.Now.Add(DisplayDuration);
			PlayerPrefs.SetString("packHideDate", _HideDate.ToString());
			PlayerPrefs.Save();
			DateTime dateTime = _HideDate.Subtract(TimeSpan.FromHours(1));
			// Notifications are scheduled only for hours 9 through 20. Shown at 10:00 with a
			// 24-hour duration, the notice falls at 09:00 the next day and is scheduled. Shown at
			// 07:30, it would fall at 06:30, so the flag is set instead, and the next SetHideDate
			// moves the hide time to one hour after that call.
			if (dateTime.Hour < 9 || dateTime.Hour >= 21)
			{
				PlayerPrefs.SetString("shouldIncreaseHideDate", "1");
				PlayerPrefs.Save();
			}
			else
			{
				Notifications.instance.CreateNotification(dateTime, Translations.Get("notification_pack"), 1);
			}
		}
	}

	/// <summary>
	/// Mutable spawn state for one traffic entry. GetCarIDToSpawn changes counter on every call.
	/// </summary>
	[Serializable]
	public class SpawningCar
	{
		public int spawnModNum;
		public float spawnChanceMod;
		public int counter;
		public float defaultSpawnChance;
		public bool isTruck;
		public int truckSpawnBlock;

		public int distanceDiffSpeed = 100;
		public float spawnDistanceMod1 = 0.6f;
		public float spawnDistanceMod2 = 0.75f;


		public int periodDiffSpeed = 100;
		public int periodDiffSpeed2 = 130;
		public float spawnTime1 = 0.5f;
		public float spawnTime2 = 0.3f;
		public float spawnTime3 = 0.25f;

		public SpawningCar()
		{

		}
	}

	[Serializable]
	public class Entry
	{
		public string name;

		public string value;
	}

	/// <summary>
	/// One parsed row: an integer ID and its named text cells. Every typed getter reads through
	/// GetString.
	/// </summary>
	[Serializable]
	public class TSVData
	{
		public int ID;

		public List<Entry> entries;

		/// <summary>
		/// Matches names case-insensitively and returns the first match. A missing column yields
		/// "0" rather than null, so the numeric getters read missing columns as zero.
		/// </summary>
		public string GetString(string entryName)
		{
			Entry val = entries.FirstOrDefault(delegate(Entry e)
			{
				string lowerName = e.name.ToLower();
				string lowerEntryName = entryName.ToLower();
				return lowerName.Equals(lowerEntryName);
			});
			if (val == null)
			{
				return "0";
			}
			return val.value;
		}

		public float GetFloat(string entryName)
		{
			// Uses the invariant culture, so decimals must use a dot whatever the device locale.
			return Convert.ToSingle(GetString(entryName), CultureInfo.InvariantCulture);
		}

		public float GetFloatFromSplit(string entryName, int index, char splitChar = ';')
		{
			// The index is clamped into the list, so -1 reads the first value and any index past
			// the end reads the last. Several callers pass 100 to get the final value.
			index = UnityEngine.Mathf.Clamp(index, 0, GetValuesCount(entryName) - 1);
			return Convert.ToSingle(GetString(entryName).Split(new char[1]
			{
				splitChar
			})[index], CultureInfo.InvariantCulture);
		}

		public float[] GetFloats(string entryName, char splitChar = ';')
		{
			List<float> values = new List<float>();
			string[] parts = GetString(entryName).Split(new char[1]
			{
				splitChar
			});
			foreach (string value in parts)
			{
				values.Add(Convert.ToSingle(value, CultureInfo.InvariantCulture));
			}
			return values.ToArray();
		}

		public int GetInt(string entryName)
		{
			// No culture is passed here, unlike GetFloat. A decimal value such as "1.5" makes
			// Convert.ToInt32 throw.
			return Convert.ToInt32(GetString(entryName));
		}

		public int GetIntFromSplit(string entryName, int index, char splitChar = ';')
		{
			index = UnityEngine.Mathf.Clamp(index, 0, GetValuesCount(entryName) - 1);
			return Convert.ToInt32(GetString(entryName).Split(new char[1]
			{
				splitChar
			})[index]);
		}

		public int[] GetInts(string entryName, char splitChar = ';')
		{
			List<int> values = new List<int>();
			string[] parts = GetString(entryName).Split(new char[1]
			{
				splitChar
			});
			foreach (string value in parts)
			{
				values.Add(Convert.ToInt32(value));
			}
			return values.ToArray();
		}

		/// <summary>
		/// Empty parts are counted, so "1;2;" reports 3. A missing column reads as "0" and reports
		/// 1.
		/// </summary>
		public int GetValuesCount(string entryName, char splitChar = ';')
		{
			return GetString(entryName).Split(new char[1]
			{
				splitChar
			}).Length;
		}

		public string GetStringFromSplit(string entryName, int index, char splitChar = ';')
		{
			index = UnityEngine.Mathf.Clamp(index, 0, GetValuesCount(entryName, splitChar) - 1);
			return GetString(entryName).Split(new char[1]
			{
				splitChar
			})[index];
		}

		public int GetContentVersion(int ID = 0)
		{
			return GetInt("content_ver");
		}

		public override string ToString()
		{
			return string.Format("Id: {0}, Entries: {1}", ID, entries.ToPrintableString(delegate(Entry e)
			{
				return e.name + " => " + e.value;
			}, PrintDir.Vertical));
		}
	}
}
