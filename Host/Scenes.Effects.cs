// The scenes' effects and small widgets: the menu's sky, backdrop, blinking and wobbling buttons and the garage bike's
// wheel; the race HUD's beating lives, EKG line and fade-in; the race camera's police flares; each location's horizon,
// bay and moving things (the oil well in Desert); the daily summary's reward blend and cut-off borders.
// Left out: CameraController, which cycles the scene's cameras on and off: the race camera is CarCamera's and the
// interface cameras take the touches.
using UnityEngine;

public static partial class Scenes
{
    static void FirstEffects()
    {
        Object.FindObjectOfType<SoundManager>().gameObject.AddComponent<PlayerMusic>();
    }

    static void MenuEffects(MenuController mc)
    {
        var updater = Add<CloudsUpdater>("Clouds");
        updater.clouds = Many<CloudMovement>("Cloud", updater.transform, 3, (cloud, i) =>
        {
            cloud.speed = 30f;
            cloud.range = 90f;
            cloud.transform.localPosition = new Vector3(-40f * i, 20f * i, 0f);
            cloud.gameObject.AddComponent<SpriteRenderer>();
        });
        // the first cloud hides while it drifts far from the bike
        var disabler = updater.clouds[0].gameObject.AddComponent<CloudDisabler>();
        SetField(disabler, "player", mc._spawnedCar.transform);
        SetField(disabler, "distanceComparer", 60f);

        var background = Add<HorizontalUIScaler>("Background");
        background.gameObject.AddComponent<GameObjectFadeController>().GameObjectWithTime = new[]
        {
            new GameObjectWithTime { gameObject = Add<MeshRenderer>("Day", background.transform).gameObject, time = 2f },
            new GameObjectWithTime { gameObject = Add<MeshRenderer>("Sunset", background.transform).gameObject, time = 4f }
        };
        var banners = Add<GameObjectController>("Banners", mc.paneMainMenu.transform);
        banners.GameObjectWithTime = new[]
        {
            new GameObjectWithTime { gameObject = Obj("NewBikes", banners.transform), time = 2f },
            new GameObjectWithTime { gameObject = Obj("DailyRace", banners.transform), time = 4f }
        };
        var blink = Add<BlinkController>("PlayGlow", mc.paneMainMenu.transform);
        blink.totalTime = 0.5f;
        blink.gameObjects = Objs("Glow", blink.transform, 1);
        mc.buttonShop.AddComponent<ShakeUIObject>();
        var floating = mc.buttonShop.AddComponent<UIFloatingElement>();
        floating.cam = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
        floating.side = UIFloatingElement.UIFloatSide.Right;
        mc.resetTime.gameObject.AddComponent<MeshRenderer>();
        var sorting = mc.resetTime.gameObject.AddComponent<SortingLayerExposer>();
        sorting.SortingLayerName = "UI";
        sorting.SortingOrder = 10;

        mc._spawnedCar.AddComponent<MenuCar>();
        mc._spawnedCar.AddComponent<MoveThatWheel>().wheelObject = Obj("Wheel", mc._spawnedCar.transform);
        mc.gameObject.AddComponent<QuickSelect>().sel = new[] { mc.paneMainMenu, mc.paneGarage, mc.paneStageSelect, mc.paneShop };
        Touchable<ButtonUrl>("Facebook", mc.paneOptions.transform).url = "https://www.facebook.com/examplestudio";
        HiddenAdd<GetRewardFacebookPopupController>("popupFacebookReward", mc.transform);
    }

    static void RaceEffects(GameController game)
    {
        var ui = Object.FindObjectOfType<GameInterface>();
        var cam = game.carCamera.GetComponent<Camera>();
        cam.gameObject.AddComponent<TrafficCamera>();
        var flares = cam.transform.Find("PoliceLightFlares").gameObject.AddComponent<PoliceLightsFlaresAnim>();
        flares.policeRed = Add<MeshRenderer>("Red", flares.transform);
        flares.policeBlue = Add<MeshRenderer>("Blue", flares.transform);

        // the HUD: the lives beat while shown, an EKG line runs beside them, the screen fades in at the start
        var lives = ui.heartBits.transform.parent;
        lives.gameObject.AddComponent<HeartBit>();
        Add<SpriteRenderer>("Ekg", lives).gameObject.AddComponent<EkgSpike>();
        var timer = Add<SpriteRenderer>("TimerSprite", ui.timeText.transform).gameObject.AddComponent<SpritesTimer>();
        SetField(timer, "red", new Sprite());
        SetField(timer, "green", new Sprite());
        var fade = Add<MeshRenderer>("FadeIn", ui.transform);
        fade.gameObject.AddComponent<UIScalerX>();
        fade.gameObject.AddComponent<AlphaDown>();

        // the daily summary: a blend stretched between the reward strip's ends, whose borders cut the rewards off
        var rewards = ui.dailyQuestSummaryController.dailyRewardsController.transform;
        var blend = Add<DailySummaryRewardBlendScaler>("RewardsBlend", rewards);
        blend.left = Obj("Left", rewards);
        blend.right = Obj("Right", rewards);
        blend.left.transform.localPosition = new Vector3(-4f, 0f, 0f);
        blend.right.transform.localPosition = new Vector3(4f, 0f, 0f);
        var materials = new[] { new Material() };
        foreach (var border in new[] { blend.left, blend.right })
        {
            var cutOff = border.AddComponent<SetDailyRewardCutOffBorders>();
            cutOff.materials = materials;
            cutOff.cutOffBorder = border == blend.left ? CutOffBorder.Min : CutOffBorder.Max;
        }

        // the location: a horizon that keeps ahead of the camera with a landmark that stays put, the sun over the
        // camera, a bay beside the road where the curb doesn't stop the bike
        var location = new GameObject(Global.sceneType.ToString()).transform;
        var horizon = Add<PlaneMover>("Horizon", location);
        SetField(horizon, "_Camera", cam);
        var landmark = Obj("Landmark", horizon.transform);
        SetField(horizon.gameObject.AddComponent<InverseChildPosition>(), "targetChild", landmark.transform);
        SetField(cam.gameObject.AddComponent<SetXPos>(), "posToChange", Obj("Sun", location).transform);
        var bay = Add<BoxCollider>("Bay", location);
        bay.gameObject.AddComponent<BayController>();
        bay.isTrigger = true;
        // past the right lane's edge (LinesController lays the lanes out at the start)
        bay.center = new Vector3(300f, 0.5f, -8f);
        bay.size = new Vector3(100f, 1f, 4f);
        if (Global.sceneType != Global.SceneType.desert) return;
        Add<Animator>("OilWell", location).gameObject.AddComponent<OilWellAnimatorController>();
        var balloon = Add<MoveObject>("Balloon", location);
        balloon.transform.position = new Vector3(200f, 40f, 60f);
        balloon.xDelta = 20f;
        balloon.timeToMax = 4f;
    }
}
