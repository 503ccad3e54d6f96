// The loader scene and the four race scenes (one builder; the location comes from Global.sceneType): the road's
// lanes, the GameController with its traffic prefabs, the bike prefabs it loads from Resources, the race camera,
// and the HUD (GameInterface) with its controls and the windows that start hidden.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Both PlayerPrefabs and TrafficPrefab put their objects on this layer, so the player's bikes
    /// and the traffic cars share one layer index.
    /// </summary>
    const int CarLayer = 8;

    static void BuildLoaderScene()
    {
        Add<LoaderScene>("LoaderScene");
    }

    /// <summary>
    /// Builds the bike prefabs first, because their returned control becomes game.playerObj. The
    /// lines come before the GameController, because its tracks refer to them. RaceEffects runs
    /// last and gets the finished controller.
    /// </summary>
    static void BuildRace()
    {
        var bikePrefab = PlayerPrefabs();
        var road = new GameObject("Road").transform;
        var lines = new Transform[5];
        // Five line markers under one Road object. Each neighbouring pair bounds one of the four
        // tracks below.
        for (int i = 0; i < lines.Length; i++) lines[i] = Obj("Line" + i, road).transform;
        SetField(Add<LinesController>("LinesController"), "_Lines", lines);

        var game = Add<GameController>("GameController");
        game.tracks = new GameController.Track[4];
        for (int i = 0; i < game.tracks.Length; i++)
            game.tracks[i] = new GameController.Track { leftLine = lines[4 - i], rightLine = lines[3 - i] };
        game.trafficCarLimit = 10;
        game.trafficCars = new GameObject[6];
        // Prefab indices 0 to 5 match the six entries of TrafficSpeeds, which TrafficPrefab
        // indexes by the same number.
        for (int i = 0; i < game.trafficCars.Length; i++) game.trafficCars[i] = TrafficPrefab(i);
        game.startCar = new GameObject("StartCar");
        game.startCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        // the scene references a bike prefab; GameController.Start swaps in the instance of the chosen bike
        game.playerObj = bikePrefab;
        game.TimeGate = Prefab("Race/TimeGate");
        // The time gate is a shared prefab asset, so the Plane child is added only when absent. A
        // second build of the race then finds it and adds no other.
        if (game.TimeGate.transform.Find("Plane") == null) Obj("Plane", game.TimeGate.transform, false);
        // Both controllers sit on the GameController's own object rather than on objects of their
        // own.
        game.missionController = game.gameObject.AddComponent<MissionController>();
        game.timeGateController = game.gameObject.AddComponent<TimeGateController>();

        var cam = Add<Camera>("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks up.
        cam.tag = "MainCamera";
        Obj("PoliceLightFlares", cam.transform);
        var carCamera = cam.gameObject.AddComponent<CarCamera>();
        carCamera.curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        SetField(carCamera, "_TurnRotation", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        game.carCamera = carCamera;
        // The engine sound controller and its AudioSource are two separate scene objects, linked
        // only through engineSource.
        Add<EngineSoundController>("EngineSound").engineSource = Add<AudioSource>("EngineSource");
        Add<Multiplayer>("Multiplayer");
        var weather = Add<WeatherController>("Weather");
        weather.effects = Objs("Effect", weather.transform, 1);

        // The HUD is built after the race objects, and RaceEffects follows it.
        BuildInterface();
        RaceEffects(game);
    }

    static void BuildInterface()
    {
        var ui = Add<GameInterface>("GameInterface");
        var root = ui.transform;
        // Lifts the HUD 1000 units above the world origin. The interface camera is its child and
        // moves with it.
        root.position = new Vector3(0f, 1000f, 0f);
        var uiCamera = Add<Camera>("InterfaceCamera", root);
        uiCamera.orthographic = true;
        // An orthographic size of 360 is half the view height, so the camera shows 720 units from
        // top to bottom.
        uiCamera.orthographicSize = 360f;
        uiCamera.gameObject.layer = MenuLayer;
        uiCamera.gameObject.AddComponent<MultiTouchManager>();
        ui.interfaceCamera = uiCamera;

        ui.throttleButton = Control<GameBoolButton>("ThrottleButton", root);
        ui.brakeButton = Control<GameBoolButton>("BrakeButton", root);
        ui.bigBrakeButton = Control<GameBoolButton>("BigBrakeButton", root);
        // The field named hornButton holds the one-wheel driving control.
        ui.hornButton = Control<OneWheelDrivingButton>("OneWheelButton", root);
        ui.leftArrow = Control<TurnButton>("LeftArrow", root).gameObject;
        var right = Control<TurnButton>("RightArrow", root);
        // Only the right arrow sets its side; the left arrow keeps the TurnButton default.
        right.turnSide = TurnButton.TurnSide.right;
        ui.rightArrow = right.gameObject;
        ui.swipe = Control<SwipeController>("Swipe", root).gameObject;
        Touch("PauseButton", root, ui, "Pause");

        ui.timeText = Add<TextMesh>("TimeText", root);
        ui.comboText = Add<TextMesh>("ComboText", root);
        ui.counterText = HiddenAdd<TextMesh>("CounterText", root);
        ui.heartBits = Obj("HeartBits", Obj("Lives", root).transform);
        // Six hearts under HeartBits, itself under a Lives object.
        for (int i = 0; i < 6; i++) Obj("Heart" + i, ui.heartBits.transform);
        var floating = HiddenAdd<FloatingText>("FloatingText", root);
        floating.textMesh = floating.gameObject.AddComponent<TextMesh>();
        floating.gameObject.AddComponent<MeshRenderer>();
        // The floating text lives for 1 second and moves at 20 units per second of its own
        // measure.
        floating.timeLife = 1f;
        floating.speed = 20f;
        ui.floatingText = floating;
        ui.whiteScreen = Add<MeshRenderer>("WhiteScreen", root).gameObject.AddComponent<WhiteScreen>();
        ui.brokenGlass = Obj("BrokenGlass", root, false);
        ui.blend = Obj("Blend", root, false);
        Add<DisplayIndicators>("DisplayIndicators", root);

        var stats = Add<StageDistanceMultiplayer>("StatisticsMultiplayer", root);
        stats.local = Add<StageDistance>("StageDistance", stats.transform);
        // the player's bar and the ghost's scale from 0 to 1 along 452.6 units; moto1 rides the end of the player's
        // bar, moto2's parent follows the end of the ghost's (unscaled), and the gap is the distance between them
        var barEnd = new Vector3(452.6f, 0f, 0f);
        stats.local._Progress = Obj("Progress", stats.local.transform).transform;
        var moto1 = Obj("Moto1", stats.local._Progress).transform;
        // moto1 is a child of the player's Progress transform, so its position scales with the
        // bar. At an x scale of 0.5 it sits 226.3 units along.
        moto1.localPosition = barEnd;
        SetField(stats, "moto1", moto1);
        stats._Progress = Obj("Progress", stats.transform).transform;
        // The ghost's bar starts at zero width, which puts GhostEnd at the bar's origin until the
        // scale grows. At a scale of 0.25 it sits 113.15 units along.
        stats._Progress.localScale = new Vector3(0f, 1f, 1f);
        var ghostEnd = Add<SetXPosMotion>("GhostEnd", stats._Progress);
        ghostEnd.transform.localPosition = barEnd;
        var ghost = Obj("Ghost", stats.transform).transform;
        // GhostEnd drives the unscaled Ghost object from the scaled bar, so moto2 under Ghost
        // keeps its own size.
        SetField(ghostEnd, "posToChange", ghost);
        SetField(ghostEnd, "procentObject", stats._Progress.gameObject);
        SetField(stats, "moto2", Add<SpriteRenderer>("Moto2", ghost).transform);
        Own<SpriteRenderer>(stats, "avatar", "ProgressColor");
        ui.statisticsMultiplayer = stats;
        var missions = Add<StageMissions>("StageMissions", root);
        // The sprite array is sized by the number of MissionType values. MissionControllerGUI gets
        // a separate array of the same length.
        SetField(missions, "missionSprites", Sprites(Enum.GetValues(typeof(MissionType)).Length));
        var missionRow = Add<MissionUI>("_MissionUI", missions.transform); // the HUD's row, apart from the result windows' own
        SetField(missions, "_MissionUI", missionRow);
        ui.missionControllerGUI = Add<MissionControllerGUI>("MissionControllerGUI", root);
        // One MissionUI object serves as StageMissions' row and as the GUI's prefabMissionUI.
        ui.missionControllerGUI.prefabMissionUI = missionRow;
        ui.missionControllerGUI.missionSprites = Sprites(Enum.GetValues(typeof(MissionType)).Length);

        ui.pauseWindow = Obj("PauseWindow", root, false);
        Touch("ResumeButton", ui.pauseWindow.transform, ui, "Resume");
        Touch("RestartButton", ui.pauseWindow.transform, ui, "Restart");
        Touch("GarageButton", ui.pauseWindow.transform, ui, "OpenGarage");
        var options = ui.pauseWindow.AddComponent<GameOptionController>();
        // Texts has to run before the next lines write textLight and textHorn, since it creates
        // the text meshes they rely on.
        Texts(options);
        options.colorOn = Color.white;
        options.colorOff = Color.gray;
        options.textLight.text = options.textHorn.text = "ON";
        foreach (var toggle in new[] { "ToggleSteering", "ToggleAcceleration", "ToggleLights", "ToggleHorn", "ToggleLanguage" })
            Touch(toggle, ui.pauseWindow.transform, options, toggle);
        ui.languagePopup = Obj("LanguagePopup", root, false);
        Languages(ui.languagePopup, true);
        ui.loadingWindow = Obj("LoadingWindow", root, false);
        var steering = HiddenAdd<SteeringSelect>("PaneControllsSelect", root);
        // Three steering choices (tilt, buttons and swipe), each wired to the SteeringSelect under
        // the hidden pane.
        foreach (var select in new[] { "SelectTilt", "SelectButtons", "SelectSwipe" }) Touch(select, steering.transform, steering, select);
        ui.paneControllsSelect = steering.gameObject;

        var revive = HiddenAdd<ReviveWindow>("ReviveWindow", root);
        // The video and hard-currency revive buttons are kept in fields. The skip button is only
        // wired, not stored.
        SetField(revive, "_VideoRevive", Touch("VideoRevive", revive.transform, revive, "VideoRevive"));
        SetField(revive, "_HardRevive", Touch("HardRevive", revive.transform, revive, "HardRevive"));
        Touch("SkipRevive", revive.transform, revive, "SkipRevive");
        SetField(revive, "_Popup", HiddenAdd<Popup>("Popup", revive.transform));
        ui.reviveWindow = revive;

        // Cash modes show a ResultWindow; story stages show the StageSummary, whose own ResultWindow holds its buttons.
        var results = HiddenAdd<ShowResultsOrVideo>("ResultWindowRoot", root);
        SetField(results, "_ResultWindow", Results("ResultWindow", results.transform));
        var summary = Add<StageSummary>("StageSummary", results.transform);
        Texts(summary);
        // The story-stage result window lives under the summary, apart from the cash-mode
        // ResultWindow above.
        var stageResult = Results("StageResultWindow", summary.transform);
        Touch("ShowMissions", stageResult.transform, stageResult, "ShowMissions");
        // The true flag also collects GameButtons on inactive children. Select keeps their
        // GameObjects, and the loop below then hides each of them.
        summary.buttons = stageResult.GetComponentsInChildren<GameButton>(true).Select(b => b.gameObject).ToArray();
        foreach (var button in summary.buttons) button.SetActive(false);
        SetField(results, "_StageSummary", summary);
        // The singleplayer and multiplayer panels are alternatives under the summary. The
        // summary's fields hold both, and each starts hidden.
        var single = Obj("singleplayer", summary.transform, false).AddComponent<SingleStageSummary>();
        Texts(single);
        SetField(summary, "singleplayer", single.gameObject);
        var versus = HiddenAdd<MultiplayerStageSummary>("multiplayer", summary.transform);
        Texts(versus);
        // The field names equal the object names here, so SetField finds each logo and blend field
        // by the string it also uses for the child.
        foreach (var logo in new[] { "Logo1", "Logo2" }) SetField(versus, logo, Add<SpriteRenderer>(logo, versus.transform).gameObject);
        foreach (var blend in new[] { "Blenda1", "Blenda2" }) SetField(versus, blend, Add<MeshRenderer>(blend, versus.transform).gameObject);
        SetField(summary, "multiplayer", versus.gameObject);
        SetField(results, "_ResultBonusWindow", Add<ResultBonusWindow>("ResultBonusWindow", results.transform));
        // Hides only the direct children of the result root: ResultWindow, StageSummary and
        // ResultBonusWindow. StageSummary was added active, so this hides it too. Deeper children
        // keep their own state.
        foreach (Transform window in results.transform) window.gameObject.SetActive(false);
        ui.resultWindow = results;

        var tutorial = HiddenAdd<TutorialController>("TutorialController", root);
        // The tutorial points at the controls built above, so this block must follow them.
        tutorial.throttleButton = ui.throttleButton.gameObject;
        tutorial.brakeButton = ui.brakeButton.gameObject;
        tutorial.leftArrowButton = ui.leftArrow;
        tutorial.rightArrowButton = ui.rightArrow;
        tutorial.bigButtonBrakeLeft = Obj("BigButtonBrakeLeft", tutorial.transform, false);
        tutorial.bigButtonBrakeRight = Obj("BigButtonBrakeRight", tutorial.transform, false);
        foreach (var brake in new[] { tutorial.bigButtonBrakeLeft, tutorial.bigButtonBrakeRight }) brake.AddComponent<SpriteRenderer>();
        Add<MeshRenderer>("TutorialText", tutorial.transform).gameObject.AddComponent<TutorialText>();
        ui.tutorialController = tutorial;

        var daily = HiddenAdd<DailyQuestSummaryController>("DailyQuestSummary", root);
        daily.dailyRewardsController = Add<DailyRewardsController>("DailyRewards", daily.transform);
        daily.dailyRewardsController.gameObject.AddComponent<BoxCollider>();
        daily.dailyRewardsController.dailyRewardPrefab = Prefab("Race/DailyReward");
        // The daily reward prefab is a shared asset, so its DailyRewardController and BoxCollider
        // are added together, and only when the controller is missing.
        if (daily.dailyRewardsController.dailyRewardPrefab.GetComponent<DailyRewardController>() == null)
        {
            daily.dailyRewardsController.dailyRewardPrefab.AddComponent<DailyRewardController>();
            daily.dailyRewardsController.dailyRewardPrefab.AddComponent<BoxCollider>();
        }
        daily.dailyMaxRewardsController = Add<DailyMaxRewardsController>("DailyMaxRewards", daily.transform);
        daily.dailyMaxRewardsController.maxRewarsdPrefab = Prefab("Race/DailyMaxReward");
        if (daily.dailyMaxRewardsController.maxRewarsdPrefab.GetComponent<DailyMaxRewardController>() == null)
            daily.dailyMaxRewardsController.maxRewarsdPrefab.AddComponent<DailyMaxRewardController>();
        daily.superSaleBike = Add<SuperSaleBike>("SuperSaleBike", daily.transform);
        // The super sale holds a back-reference to the summary that owns it.
        daily.superSaleBike.dailyQuestSummaryController = daily;
        Touch("BackToMenu", daily.transform, daily, "BackToMenu");
        ui.dailyQuestSummaryController = daily;

        // the super sale's popups: buy confirmation, and the gold offers when the gold is short
        var popups = Add<PopupsController>("Popups", root);
        var buy = HiddenAdd<BuyPopup>("BuyPopup", popups.transform);
        Touch("Buy", buy.transform, buy, "Buy");
        Touch("Cancel", buy.transform, buy, "Cancel");
        var gold = HiddenAdd<BuyCurrencyPopup>("BuyCurrencyPopup", popups.transform);
        var amount = Add<MeshRenderer>("currencyAmountTextMesh", gold.transform);
        // The amount's renderer gets two fresh materials before its TextMesh is added.
        amount.sharedMaterials = new[] { new Material(), new Material() };
        SetField(gold, "currencyAmountTextMesh", amount.gameObject.AddComponent<TextMesh>());
        var offers = Obj("hardOffers", gold.transform);
        SetField(gold, "hardOffers", offers);
        foreach (var pack in new[] { ShopManager.PurchaseType.Hard1, ShopManager.PurchaseType.Hard2, ShopManager.PurchaseType.Hard3 })
            Touchable<GameShopButton>(pack.ToString(), offers.transform).purchaseType = pack;
        Touch("Close", gold.transform, gold, "Close");
    }

    // A result window: each statistic on its own row (story stages hide rows and line missions up under them) and
    // the buttons wired to its actions.
    static ResultWindow Results(string name, Transform parent)
    {
        var result = Add<ResultWindow>(name, parent);
        // Each statistic gets a TextMesh inside its own Row object. The ResultWindow field with
        // the statistic's name is set to that TextMesh.
        foreach (var stat in new[] { "overallDistance", "overtakes", "over100", "wrongWay", "oneWheel" })
            SetField(result, stat, Add<TextMesh>(stat, Obj(stat + "Row", result.transform).transform));
        // Runs after the statistics, so it only fills TextMesh fields that are still null and
        // leaves the five rows in place.
        Texts(result);
        foreach (var action in new[] { "Restart", "OpenNextStage", "Garage", "GoToGarage", "ShareScore", "StageSelect", "OpenShop", "WatchDoubleMoney", "BuyDoubleMoney" })
            Touch(action, result.transform, result, action);
        // Transform.Find with a plain name searches direct children only, so these lookups depend
        // on Touch creating each button directly under the window under the action's name.
        SetField(result, "restartButton", result.transform.Find("Restart").gameObject);
        SetField(result, "nextStageButton", result.transform.Find("OpenNextStage").gameObject);
        SetField(result, "shopButton", result.transform.Find("OpenShop").gameObject);
        result.videoButton = result.transform.Find("WatchDoubleMoney").gameObject;
        result.purchaseButton = result.transform.Find("BuyDoubleMoney").gameObject;
        // The window's own mission row starts hidden, separate from the HUD's row.
        SetField(result, "_Mission", HiddenAdd<MissionUI>("Mission", result.transform));
        return result;
    }

    // The bikes the race loads from Resources ("Player/" + car name, and "Player/Police", the daily race's bike while
    // the kill switch has its update off), the bike's front light and the ghost line.
    static PlayerCarControl PlayerPrefabs()
    {
        var cars = Cars();
        // One name per car, plus Police at the end.
        var names = cars.Select(c => c.name).Concat(new[] { "Police" }).ToArray();
        for (int i = 0; i < names.Length; i++)
        {
            var bike = Prefab("Player/" + names[i]);
            // An already set-up bike is skipped, since the prefab asset is shared across builds.
            if (bike.GetComponent<PlayerCarControl>() != null) continue;
            // Police has index cars.Length, which Math.Min clamps to the last car. With three
            // cars, Police copies the gears and brake controller of cars[2].
            var car = cars[Math.Min(i, cars.Length - 1)];
            bike.layer = CarLayer;
            // The Player tag is also how BayController finds the bike, as the comment on the same
            // line notes.
            bike.tag = "Player"; // as BayController finds the bike
            var control = bike.AddComponent<PlayerCarControl>();
            control.gears = car.gears;
            control.brakeController = car.brakeController;
            control.changeGearTime = 0.3f;
            var box = bike.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.5f, 0f);
            // The box is centred 0.5 up and 1 tall, so it spans heights 0 to 1. It is 0.5 wide and
            // 2 long.
            box.size = new Vector3(0.5f, 1f, 2f);
            control.carCollider = box;
            bike.AddComponent<Rigidbody>();
            control.carBody = Obj("Body", bike.transform);
            control.bodyRenderers = new Renderer[] { Obj("Mesh", control.carBody.transform).AddComponent<MeshRenderer>() };
            control.cameraHolder = Obj("CameraHolder", bike.transform).transform;
            control.cameraHolder.gameObject.AddComponent<ShakeCam>();
        }
        var flare = Prefab("flareNew");
        if (flare.GetComponent<XPosChanger>() == null) flare.AddComponent<XPosChanger>();
        var line = Prefab("MultiplayerLine");
        if (line.GetComponent<StageDistanceMultiplayerLine>() == null) line.AddComponent<StageDistanceMultiplayerLine>();
        // Returns the first car's control, which becomes the scene's default playerObj.
        return Prefab("Player/" + cars[0].name).GetComponent<PlayerCarControl>();
    }

    /// <summary>
    /// Indexed by traffic prefab number: Car0 drives at 70 and Car5 at 50.
    /// </summary>
    static readonly float[] TrafficSpeeds = { 70f, 75f, 65f, 60f, 55f, 50f };

    static GameObject TrafficPrefab(int index)
    {
        var car = Prefab("Traffic/Car" + index);
        // A prefab that already has a TrafficCar is returned untouched, so setup happens once per
        // shared asset.
        if (car.GetComponent<TrafficCar>() != null) return car;
        car.tag = "TrafficCar";
        car.layer = CarLayer;
        // Turns the prefab asset a quarter turn about the vertical axis.
        car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        var traffic = car.AddComponent<TrafficCar>();
        var box = car.AddComponent<BoxCollider>();
        bool truck = index >= 4;
        box.center = new Vector3(0f, 0.75f, 0f);
        // Car4 and Car5 count as trucks and get an 8-unit-long box. The others get 4.5. Each box
        // spans heights 0 to 1.5.
        box.size = new Vector3(2f, 1.5f, truck ? 8f : 4.5f);
        traffic.carCollider = box;
        traffic.maxSpeed = TrafficSpeeds[index];
        traffic.turnSpeed = 20f;
        return car;
    }

    // A prefab asset: a template outside the scene, loaded once and shared by every load of the race.
    static GameObject Prefab(string path) { return Resources.Load<GameObject>(path); }

    // A touch control of the HUD (on the interface camera's layer, with its box) with a sprite the tutorial fades.
    static T Control<T>(string name, Transform parent) where T : Component
    {
        var control = Touchable<T>(name, parent);
        // The SpriteRenderer sits on the control's own object.
        control.gameObject.AddComponent<SpriteRenderer>();
        return control;
    }

    // A text of its own for each TextMesh field still unset (a placeholder would share one text already in the tree).
    static void Texts(MonoBehaviour owner)
    {
        // Picks every TextMesh-typed field whose value is still null and gives each a child
        // TextMesh named after the field. Fields already holding a text are left as they are.
        foreach (var field in owner.GetType().GetFields(AnyField).Where(f => f.FieldType == typeof(TextMesh) && f.GetValue(owner) == null))
            field.SetValue(owner, Add<TextMesh>(field.Name, owner.transform));
    }
}
