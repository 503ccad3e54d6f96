// The MainMenu scene as its scene file holds it: cameras with the touch managers, the leaderboard, and the
// MenuController with its panes (main menu, garage, stage map and side menu, mode/scene select, options, shop,
// daily bonus), popups and buttons wired to their targets. What starts hidden is created inactive; the arrays
// the code indexes are set; any other reference is left to the scene placeholders.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Layer shared by the interface camera and every touchable object built here.
    /// </summary>
    const int MenuLayer = 5;

    /// <summary>
    /// Builds the scene top-down: cameras and touch managers, the leaderboard, the MenuController
    /// and its panes, then the popups, garage, stages, modes, daily pane and remaining parts,
    /// options, shop and finally the effects.
    /// </summary>
    static void BuildMainMenu()
    {
        // The tag lets Camera.main find this camera.
        Add<Camera>("Main Camera").tag = "MainCamera";
        var ui = Add<Camera>("InterfaceCamera");
        ui.orthographic = true;
        // Orthographic size is half the view's height, so the interface camera shows 720 units
        // from top to bottom.
        ui.orthographicSize = 360f;
        ui.gameObject.layer = MenuLayer;
        ui.gameObject.AddComponent<TouchManager>();
        ui.gameObject.AddComponent<MultiTouchManager>();
        Add<LUTSystem.SceneLUT>("SceneLUT");
        Add<Multiplayer>("Multiplayer");
        var board = Add<LeaderboardUI>("LeaderboardUI");
        SetField(board, "_Container", Obj("Container", board.transform, false));
        // Transform.Find still finds the inactive Container. There is one field per
        // GPSManager.instance.fieldsCount, so that manager must exist before this runs, and each
        // field is a touch target calling its own ShowPlayer.
        SetField(board, "_Fields", Many<FieldUI>("Field", board.transform.Find("Container"), GPSManager.instance.fieldsCount,
            (field, i) =>
            {
                field.gameObject.layer = MenuLayer;
                field.gameObject.AddComponent<BoxCollider>();
                Wire(field.gameObject.AddComponent<GameButton>(), field, "ShowPlayer");
                SetField(field, "_PositionSprites", Sprites(5));
                SetField(field, "selection", Obj("selection", field.transform, false));
            }));
        // The Reconnect and Timeout panels start hidden, and each holds a button that calls back
        // into the leaderboard.
        SetField(board, "_Reconnect", Obj("Reconnect", board.transform, false));
        Touch("ReconnectToGPS", board.transform.Find("Reconnect"), board, "ReconnectToGPS");
        SetField(board, "_Timeout", Obj("Timeout", board.transform, false));
        Touch("Retry", board.transform.Find("Timeout"), board, "Retry");
        SetField(board, "_Blocker", Obj("Blocker", board.transform, false));
        // Three pages, tabs and tab names, matching the three tab texts made in
        // BuildMainMenuParts.
        SetField(board, "_Pages", Many<SpriteRenderer>("Page", board.transform, 3));
        SetField(board, "_Tabs", Objs("Tab", board.transform, 3));
        SetField(board, "_TabsNames", Many<TextMesh>("TabName", board.transform, 3));

        var mc = Add<MenuController>("MenuController");
        mc.gameObject.layer = MenuLayer;
        var m = mc.transform;
        mc.paneMainMenu = Obj("paneMainMenu", m);
        // Each button is named after the MenuController method it calls, which is how Find locates
        // OpenDailyQuest below.
        foreach (var open in new[] { "OpenGarage", "OpenOptions", "OpenShop", "OpenDailyQuest", "OpenExtraMoney", "ShowDailyLate" })
            Touch(open, mc.paneMainMenu.transform, mc, open);
        Label(mc.paneMainMenu.transform.Find("OpenDailyQuest"), "button_daily_quest_play");
        // Each name is both the child's name and a MenuController field. All of these start
        // hidden, and SetField throws for a name the controller lacks.
        foreach (var pane in new[] { "paneModeSelect", "paneFreeModeSelect", "paneStageSelect", "paneSceneSelect", "paneOptions",
                     "paneExtraMoney", "paneShop", "paneFreeRide", "buttonBack", "paneLoader", "blend", "paneDaily", "paneControllsSelect",
                     "popupLangTut", "optionsLanguage", "specialOffer", "_spawnedCar", "paneGarage" })
            SetField(mc, pane, Obj(pane, m, false));
        // buttonBack was set by the loop above; the Back button inside it gets a localized label.
        Label(Touch("Back", mc.buttonBack.transform, mc, "Back").transform, "button_back");
        // Assigns mc.buttonShop and uses it as the parent in one expression; MenuEffects later
        // adds its shake and float to it.
        Touch("OpenShop", (mc.buttonShop = Obj("buttonShop", m)).transform, mc, "OpenShop");
        mc.resetTime = Add<TextMesh>("resetTime", Obj("resetTimePanel", m).transform);
        // Separate TextMesh children for the two countdown fields.
        Own<TextMesh>(mc, "dailyQuestTime", "starterPackTime");

        // Order matters. BuildPopups sets menuTutorialController, avatarPopup and popupTwoButtons.
        // BuildStages needs the first of these and makes paneStageMenu, and BuildMainMenuParts
        // uses all of them.
        BuildPopups(mc);
        BuildGarage(mc);
        BuildStages(mc);
        BuildModeAndScene(mc);
        BuildDaily(mc);
        BuildMainMenuParts(mc, board);

        // The option toggles call OptionsController, not MenuController.
        var options = mc.paneOptions.AddComponent<OptionsController>();
        Touch("ToggleSteering", mc.paneOptions.transform, options, "ToggleSteering");
        Touch("ToggleAcceleration", mc.paneOptions.transform, options, "ToggleAcceleration");
        Touch("ToggleLanguage", mc.paneOptions.transform, options, "ToggleLanguage");
        Own<TextMesh>(options, "textSteering", "textAcceleration", "textLeaderBoards");
        var langName = Add<FontLabel>("lang", mc.paneOptions.transform);
        // The FontLabel's display and options.lang are the same TextMesh.
        SetField(langName, "display", options.lang = langName.gameObject.AddComponent<TextMesh>());
        // Music, sound and graphics sliders; each one's button holds a SliderButton pointing back
        // to its slider.
        foreach (Slider.SliderMode mode in new[] { Slider.SliderMode.music, Slider.SliderMode.sound, Slider.SliderMode.graphics })
        {
            var slider = AddSlider(mode, mc.paneOptions.transform);
            slider.sliderButton.AddComponent<SliderButton>().slider = slider;
        }

        mc.paneShop.AddComponent<ShopController>();
        // Every purchase type gets a shop button named after it. The comparison follows the enum's
        // numeric order, so NoAds and any later value get a destroyed text that reads as null.
        foreach (ShopManager.PurchaseType type in Enum.GetValues(typeof(ShopManager.PurchaseType)))
        {
            var b = Touchable<ShopButton>(type.ToString(), mc.paneShop.transform);
            b.purchaseType = type;
            if (type >= ShopManager.PurchaseType.NoAds) b.purchaseText = None<TextMesh>();
        }
        // Needs ShopManager.instance to exist when the scene is built.
        Touch("RestorePurchases", mc.paneShop.transform, ShopManager.instance, "RestorePurchases");
        // The extra money pane offers only the three soft currency packs.
        foreach (var type in new[] { ShopManager.PurchaseType.Soft1, ShopManager.PurchaseType.Soft2, ShopManager.PurchaseType.Soft3 })
            Touchable<GameShopButton>(type.ToString(), mc.paneExtraMoney.transform).purchaseType = type;
        // Runs last, since MenuEffects looks up InterfaceCamera by name and uses the spawned car,
        // panes and buttons set above.
        MenuEffects(mc);
    }

    // The main menu's own buttons (leaderboards, achievements, rate, twitter, avatar), the leaderboard's tabs and
    // loader, the language popups (first visit and options), and the menu parts the side panes hold.
    static void BuildMainMenuParts(MenuController mc, LeaderboardUI board)
    {
        // MainMenuController sits on the main pane; its buttons target it rather than the
        // MenuController.
        var main = mc.paneMainMenu.AddComponent<MainMenuController>();
        Touch("LeaderBoards", main.transform, main, "LeaderBoards");
        Touch("Rate", main.transform, main, "Rate");
        main.twitterButton = Touch("Twitter", main.transform, main, "Twitter").gameObject;
        // Parented to the MenuController itself, so hiding paneMainMenu does not hide it, yet its
        // touch calls the MainMenuController.
        mc.AchievementsBtn = Touch("Achievments", mc.transform, main, "Achievments").gameObject;
        // Needs mc.avatarPopup from BuildPopups.
        Touch("Avatar", main.transform, mc.avatarPopup, "Show");

        var tabs = Add<Tabs>("Tabs", board.transform);
        // Each tab is a button calling the MenuController method it is named after, with a
        // TextMesh added on its own object; _TabTexts keeps the one-way, two-way, time challenge
        // order.
        SetField(tabs, "_TabTexts", Array.ConvertAll(new[] { "OpenOneWayLeaderboard", "OpenTwoWayLeaderboard", "OpenTimeChallangeLeaderboard" },
            open => Touch(open, tabs.transform, mc, open).gameObject.AddComponent<TextMesh>()));
        Add<SwipeTabSwitch>("SwipeTabSwitch", board.transform);
        SetField(board, "_Loader", HiddenAdd<LoaderController>("Loader", board.transform).gameObject);
        SetField(board, "_PlayerProfile", HiddenAdd<PlayerProfile>("PlayerProfile", board.transform));

        // Languages must run first, because the ChooseLang button below targets the LanguagePopup
        // it adds.
        Languages(mc.popupLangTut, false);
        // The label is built inactive so Unity defers its Awake and OnEnable until display and
        // localizationId are set and it is activated.
        var ok = Obj("Label", Touch("ChooseLang", mc.popupLangTut.transform, mc.popupLangTut.GetComponent<LanguagePopup>(), "ChooseLang").transform, false)
            .AddComponent<LocalizedLabelCanvas>();
        SetField(ok, "display", ok.gameObject.AddComponent<UnityEngine.UI.Text>());
        ok.localizationId = "button_ok";
        ok.gameObject.SetActive(true);
        Languages(mc.optionsLanguage, true);

        // The GPS button group lives inside the two-button popup made in BuildPopups.
        var gps = mc.popupTwoButtons.gpsButton = Obj("gpsButton", mc.popupTwoButtons.transform);
        Touch("LogToLeaderBoards", gps.transform, mc, "LogToLeaderBoards");
        Touch("CloseTwoButtonPopupGPS", gps.transform, mc, "CloseTwoButtonPopupGPS");
        Touch("OpenGarageFromStageSelect", mc.paneStageSelect.transform, mc, "OpenGarageFromStageSelect");
        var map = mc.paneStageSelect.AddComponent<MapVewController>();
        SetField(map, "_verticalPosition", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        var pinsEnd = new GameObject("pinsEnd", typeof(RectTransform)).transform;
        // Passing false keeps the new transform's local values instead of its world pose; the
        // world x is then set directly.
        pinsEnd.SetParent(map.transform, false);
        pinsEnd.position = new Vector3(1000f, 0f, 0f); // the map's width
        SetField(map, "_pinsEndPos", pinsEnd);
        Touch("Play", mc.paneFreeRide.transform, mc, "ShowSteeringOrStartGame");
        // A traffic slider, driven by GameSliderButton instead of SliderButton.
        var traffic = AddSlider(Slider.SliderMode.traffic, mc.paneFreeRide.transform);
        traffic.sliderButton.AddComponent<GameSliderButton>().slider = traffic;
        // Needs paneStageMenu from BuildStages.
        Touchable<LeaderboardsCashModeUI>("LeaderboardsCashModeUI", mc.paneStageMenu.transform);
        Add<GetLocalizedString>("Loading", mc.paneLoader.transform).text = LocalizedString.loading;
    }

    // A popup listing the game's eighteen languages: on first visit a flag selects and OK chooses, in the options a flag chooses.
    static void Languages(GameObject pane, bool options)
    {
        var popup = pane.AddComponent<LanguagePopup>();
        popup.flags = Sprites(18);
        // Buttons are named Language0 to Language17; each points back to this popup and is told
        // which mode it serves.
        popup.buttons = Many<LanguageBtn>("Language", pane.transform, 18, (b, i) =>
        {
            b.langPopup = popup;
            b.options = options;
            var name = Add<FontLabelCanvas>("Name", b.transform);
            // The FontLabelCanvas's display and the button's langText are one Text.
            SetField(name, "display", b.langText = name.gameObject.AddComponent<UnityEngine.UI.Text>());
            // In the options a flag calls ChooseLanguage; on first visit it calls SelectLanguage,
            // leaving the choice to the OK button.
            Touch("Flag", b.transform, b, options ? "ChooseLanguage" : "SelectLanguage");
        });
    }

    // A text that shows its string id in the current language.
    static void Label(Transform parent, string id)
    {
        // Built inactive and activated last, so the label's Awake and OnEnable see display and
        // localizationId already set.
        var label = Obj("Label", parent, false).AddComponent<LocalizedLabel>();
        SetField(label, "display", label.gameObject.AddComponent<TextMesh>());
        label.localizationId = id;
        label.gameObject.SetActive(true);
    }

    static Slider AddSlider(Slider.SliderMode mode, Transform parent)
    {
        // The object is named from the mode; e.g. music gives musicSlider.
        var slider = Add<Slider>(mode + "Slider", parent);
        slider.sliderMode = mode;
        slider.sliderBar = Obj("sliderBar", slider.transform);
        slider.sliderBar.AddComponent<SpriteRenderer>();
        slider.sliderBar.transform.localScale = new Vector3(200f, 20f, 1f);
        // The button takes touches through its layer and box; callers add the component that moves
        // it.
        slider.sliderButton = Obj("sliderButton", slider.transform);
        slider.sliderButton.layer = MenuLayer;
        slider.sliderButton.AddComponent<BoxCollider>();
        return slider;
    }

    static void BuildPopups(MenuController mc)
    {
        var m = mc.transform;
        // The buy popup starts hidden; its confirm and back buttons call the MenuController.
        mc.popupBuy = HiddenAdd<BuyPopupController>("popupBuy", m);
        Touch("BuyPopupConfirm", mc.popupBuy.transform, mc, "BuyPopupConfirm");
        Touch("BuyPopupBack", mc.popupBuy.transform, mc, "BuyPopupBack");
        SetField(mc.popupBuy, "_Currencies", Objs("Currency", mc.popupBuy.transform, 2));
        mc.popupTwoButtons = HiddenAdd<TwoButtonsPopupController>("popupTwoButtons", m);
        Touch("TwoButtonPopupLeft", mc.popupTwoButtons.transform, mc, "TwoButtonPopupLeft");
        Touch("TwoButtonPopupRight", mc.popupTwoButtons.transform, mc, "TwoButtonPopupRight");
        mc.popupOneButton = HiddenAdd<OneButtonPopupController>("popupOneButton", m);
        Touch("OneButtonPopup", mc.popupOneButton.transform, mc, "OneButtonPopup");

        // Assigned to the MenuController and kept as money for the wiring below.
        var money = mc.buyMoneyPopupController = HiddenAdd<BuyMoneyPopupController>("buyMoneyPopup", m);
        // Five TextMesh children, one per field, so each field gets its own.
        Own<TextMesh>(money, "money", "price1", "price2", "reward1", "reward2");
        // The money text's renderer holds two fresh materials.
        money.money.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
        SetField(money, "_Currencies", Objs("Currency", money.transform, 2));
        SetField(money, "currencySpriteRenderers", Many<SpriteRenderer>("CurrencySprite", money.transform, 2));
        SetField(money, "spritesSoft", Sprites(2));
        SetField(money, "spritesHard", Sprites(2));
        // Each flag field gets its own FlagToggle with three flag objects, stored under the field
        // of the same name.
        foreach (var flag in new[] { "_Flag1", "_Flag2" })
        {
            var toggle = Add<FlagToggle>(flag, money.transform);
            SetField(toggle, "_Flags", Objs("Flag", toggle.transform, 3));
            SetField(money, flag, toggle);
        }
        Touch("Buy1st", money.transform, money, "Buy1st");
        Touch("Buy2nd", money.transform, money, "Buy2nd");
        // Close goes back through the MenuController, not the popup.
        Touch("Close", money.transform, mc, "BuyMoneyPopupBack");

        mc.starterGiftPopup = HiddenAdd<StarterGiftController>("starterGiftPopup", m);
        mc.videoClaimPopup = HiddenAdd<VideoClaimPopup>("videoClaimPopup", m);
        // The starter gift popup reaches the video claim popup through its GameObject.
        mc.starterGiftPopup.videoClaimPopup = mc.videoClaimPopup.gameObject;
        Touch("WatchAd", mc.starterGiftPopup.transform, mc.starterGiftPopup, "WatchAd");
        Touch("GetWithoutAd", mc.starterGiftPopup.transform, mc.starterGiftPopup, "GetWithoutAd");
        Touch("Claim", mc.videoClaimPopup.transform, mc.videoClaimPopup, "Claim");
        // The starter pack sits inside the specialOffer pane; touching it shows the pack popup,
        // which also holds the pack.
        var pack = Add<StarterPack>("StarterPack", mc.specialOffer.transform);
        var packPopup = HiddenAdd<PackPopupController>("PackPopup", m);
        SetField(packPopup, "_StarterPack", pack);
        Touch("ShowPack", pack.transform, packPopup, "Show");
        Touch("Buy", packPopup.transform, packPopup, "Buy");
        Touch("Close", packPopup.transform, packPopup, "Hide");
        mc.freeBikePopup = HiddenAdd<FreeBikePopup>("freeBikePopup", m);
        Touch("Claim", mc.freeBikePopup.transform, mc.freeBikePopup, "Claim");
        var avatars = mc.avatarPopup = HiddenAdd<AvatarPopup>("avatarPopup", m);
        // Three avatar buttons and three sprites; each button's Choose child calls that button,
        // and SaveChoosen calls the popup.
        avatars.avatarButtons = Many<AvatarButton>("AvatarButton", avatars.transform, 3);
        avatars.avatarSprites = Sprites(3);
        foreach (var b in avatars.avatarButtons) Touch("Choose", b.transform, b, "Choose");
        Touch("SaveChoosen", avatars.transform, avatars, "SaveChoosen");
        var level = mc.playerLevelWindow = Add<PlayerLevelWindow>("PlayerLevelWindow", m);
        // The inner window starts hidden; the video button calls WatchVideo on the level window.
        level.playerLevelWindow = Obj("playerLevelWindow", level.transform, false);
        level.watchVideoButton = Touch("watchVideoButton", level.transform, level, "WatchVideo").gameObject;
        // the level-up window's prefabs: a spin box, and the reward pictures named after the sheets' picture ids
        var spinBox = Resources.Load<GameObject>("Prefabs/PlayerLevel/spin_box_player_level_current");
        // The component is added only when the loaded prefab lacks it, so a second build does not
        // add another.
        if (spinBox.GetComponent<PlayerLevelSpinBox>() == null) spinBox.AddComponent<PlayerLevelSpinBox>();
        var grafs = Resources.Load<GameObject>("Prefabs/PlayerLevel/PlayerLevelRewardGrafMap");
        // The six reward pictures become children of the prefab and fill rewardGraf in this order.
        if (grafs.GetComponent<PlayerLevelRewardGrafMap>() == null)
            grafs.AddComponent<PlayerLevelRewardGrafMap>().rewardGraf = Array.ConvertAll(
                new[] { "cash_small", "cash_medium", "cash_big", "gold_small", "gold_medium", "bike" }, id => Obj(id, grafs.transform));
        mc.playerLevelUpBarItem = Add<PlayerLevelUpBarItem>("PlayerLevelUpBarItem", m);
        // The tutorial's buy popup is the popupBuy object; its hands, blend and privacy policy
        // start hidden.
        var tutorial = mc.menuTutorialController = Add<MenuTutorialControler>("MenuTutorialController", m);
        SetField(tutorial, "buyPopup", mc.popupBuy.gameObject);
        foreach (var hidden in new[] { "handPlayMenu", "handGarage", "handStageMode", "handPlay", "handGarageSpeed", "handGarageSpeedBuy", "blendSelectStageUI", "privacyPolicy" })
            SetField(tutorial, hidden, Obj(hidden, tutorial.transform, false));
    }

    static void BuildGarage(MenuController mc)
    {
        // Assigned to the MenuController and added to the garage pane in one step.
        var garage = mc.garageController = mc.paneGarage.AddComponent<GarageController>();
        var g = garage.transform;
        // The garage and the stage menu share the spawned car made as a hidden pane above.
        SetField(garage, "_spawnedCar", mc._spawnedCar);
        garage.carsObject = Obj("carsObject", mc._spawnedCar.transform);
        // the bike's extras: its lives, and a mark lit for each bonus it has
        var extras = Add<Extras>("Extras", g);
        SetField(garage, "_Extras", extras);
        Own<TextMesh>(extras, "_LifeAmount");
        // The lives mark is white when active and gray when not.
        var life = Add<SpriteRenderer>("_Life", extras.transform).gameObject.AddComponent<ToggleColor>();
        SetField(life, "_ActiveColor", Color.white);
        SetField(life, "_InactiveColor", Color.gray);
        SetField(extras, "_Life", life);
        // One on/off sprite mark per bonus, stored under the Extras field of the same name.
        foreach (var bonus in new[] { "_NearMiss", "_Speeding", "_WrongWay" })
        {
            var toggle = Add<SpriteRenderer>(bonus, extras.transform).gameObject.AddComponent<ToggleSprite>();
            SetField(toggle, "_ActiveSprite", new Sprite { name = "on" });
            SetField(toggle, "_InactiveSprite", new Sprite { name = "off" });
            SetField(extras, bonus, toggle);
        }
        // Six swatches; id i is the colour index ColorButton uses for the table price and the
        // car's saved colour flag.
        garage.colorButtons = Many<ColorButton>("ColorButton", g, 6, (b, i) =>
        {
            b.id = i;
            b.garage = garage;
            b.lockedObject = Objs("locked", b.transform, 1);
            b.gameObject.layer = MenuLayer;
            b.gameObject.AddComponent<BoxCollider>();
        });
        // One page sprite per car, so CarsData.instance must exist.
        SetField(garage, "_Pages", Many<SpriteRenderer>("Page", g, CarsData.instance.cars.Length));
        Own<SpriteRenderer>(garage, "SR_Decal", "SR_DecalColor");
        // Each entry is an object name and a garage method; e.g. the first makes
        // buttonSpeedUpgrade, which calls TryUpgradeSpeed and is stored in the garage field of
        // that name.
        foreach (var up in new[] { "buttonSpeedUpgrade:TryUpgradeSpeed", "buttonLifeUpgrade:TryUpgradeLives", "buttonBrakeUpgrade:TryUpgradeExtraTime" })
        {
            var b = Touchable<UpgradeButton>(up.Split(':')[0], g);
            b.control = garage;
            b.methodName = up.Split(':')[1];
            b.lockObjects = Objs("lock", b.transform, 1);
            b.unlockObjects = Objs("unlock", b.transform, 1);
            SetField(garage, b.name, b);
        }
        foreach (var bar in new[] { "barSpeed", "barSteering", "barBrake" })
            SetField(garage, bar, Add<StatisticBar>(bar, g));
        // Plain Buttons: each Invokes the garage method it is named after.
        foreach (var method in new[] { "NextCar", "PreviousCar", "TryBuyCar", "TryBuyCarPremium", "ShowColors", "ShowDecals", "ShowUpgrade",
                     "TryBuyingDecal", "TryBuyingDecalAndColor", "NextDecal", "PreviousDecal", "NextDecalColor", "PreviousDecalColor" })
        {
            var b = Touchable<Button>(method, g);
            b.control = garage;
            b.methodName = method;
        }
        garage.buttonPlay = Obj("buttonPlay", g);
        Touch("OpenStageSelect", garage.buttonPlay.transform, mc, "OpenStageSelect");
        Touch("OpenModeSelect", g, mc, "OpenModeSelect");
        garage.decalsPanel = Obj("decalsPanel", g);
        for (int i = 0; i < 3; i++) Touchable<DecalButton>("DecalButton" + i, garage.decalsPanel.transform);
        // Each car needs a Garage/ prefab named after it; a prefab without GarageCar gets one
        // whose renderer is a MeshRenderer added beside it.
        foreach (var car in CarsData.instance.cars)
        {
            var prefab = Resources.Load<GameObject>("Garage/" + car.name);
            if (prefab.GetComponent<GarageCar>() == null)
                prefab.AddComponent<GarageCar>().renderer = prefab.AddComponent<MeshRenderer>();
        }
    }

    static void BuildStages(MenuController mc)
    {
        var map = mc.panStageCamera = Add<PanStageCamera>("PanStageCamera", mc.paneStageSelect.transform);
        // Twelve map stages; each is told its index first and given a stars block with three stars
        // and a lock.
        map.mapStageControllers = Many<StageController>("Stage", map.transform, 12, (stage, i) =>
        {
            stage.SetStageID(i);
            var stars = Add<StarsController>("Stars", stage.transform);
            SetField(stars, "_Stars", Many<SpriteRenderer>("Star", stars.transform, 3));
            SetField(stars, "_Lock", Obj("Lock", stars.transform));
            SetField(stage, "_StarsController", stars);
            // Separate text meshes for the stage text and its shadow.
            Own<TextMesh>(stage, "_StageText", "_StageTextShadow");
            Own<SpriteRenderer>(stars, "_BG");
            stage.freeBike = Obj("freeBike", stage.transform, false);
            // Touching a stage's pin calls SelectStage on that stage.
            Touch("Pin", stage.transform, stage, "SelectStage");
        });

        // the tutorial waits for the map's content to show and plays its slide-in
        var content = Obj("stageMenuContent", mc.paneStageSelect.transform).AddComponent<Animation>();
        content.clip = new AnimationClip { name = "StageMenuIn" };
        // Needs menuTutorialController from BuildPopups.
        SetField(mc.menuTutorialController, "stageMenuContent", content.gameObject);

        // The side pane carries MultiplayerStage and StageMenu on one object.
        var side = mc.paneStageMenu = Obj("paneStageMenu", mc.transform);
        var multiplayer = side.AddComponent<MultiplayerStage>();
        var menu = side.AddComponent<StageMenu>();
        // NoLogin starts hidden and holds the login button, which calls StageMenu.
        multiplayer.NoLogin = Obj("NoLogin", side.transform, false);
        Touch("LoginButton", multiplayer.NoLogin.transform, menu, "LoginButton");
        // The icon and map image counts follow the PlayModeType and SceneType enums.
        SetField(menu, "_ModesIcons", Sprites(Enum.GetValues(typeof(Global.PlayModeType)).Length));
        SetField(menu, "_MapImages", Sprites(Enum.GetValues(typeof(Global.SceneType)).Length));
        SetField(menu, "_spawnedCar", mc._spawnedCar);
        SetField(menu, "_GarageCamera", Add<Camera>("GarageCamera", side.transform));
        var bottom = Add<StageMenuBottom>("StageMenuBottom", side.transform);
        // Created with a RectTransform and parented without keeping world values.
        var slide = new GameObject("SlidePanel", typeof(RectTransform));
        slide.transform.SetParent(bottom.transform, false);
        var sliding = slide.AddComponent<SlidingPanelByPivot>();
        // The shown pivot is bottom-centre and the hidden pivot is top-centre.
        SetField(sliding, "_pivotWhenShown", new Vector2(0.5f, 0f));
        SetField(sliding, "_pivotWhenHidden", new Vector2(0.5f, 1f));
        SetField(bottom, "_slidePanel", sliding);
        SetField(menu, "_stageBottom", bottom);
        var store = Touchable<MultiplayerStoreModeUI>("StoreModeUI", side.transform);
        SetField(store, "HideObjectMultiplayer", Objs("multiplayerOnly", store.transform, 1));
        SetField(menu, "StoreModeUI", store);
        menu.playButton = Obj("playButton", side.transform);
        Touch("PlayStage", menu.playButton.transform, menu, "PlayStage");
        Touch("SelectCashMode", side.transform, menu, "SelectCashMode");
        Touch("SelectStoryMode", side.transform, menu, "SelectStoryMode");
        Touch("BackToUpgrade", side.transform, menu, "BackToUpgrade");
        // Its touch picks the tier after the current stage and plays through StageController's
        // static stage menu.
        Touchable<ButtonMultiplayer>("ButtonMultiplayer", side.transform);
    }

    static void BuildModeAndScene(MenuController mc)
    {
        // the mode select leads to the free modes; each free mode opens the location select (free ride its own pane)
        var modes = mc.paneModeSelect.AddComponent<ModeController>();
        // The mode select has one button, under FreeModes, which opens the free mode select;
        // _Buttons holds the collider that Touchable added.
        SetField(modes, "_Buttons", new[] { Touch("OpenFreeModeSelect", Obj("FreeModes", modes.transform).transform, mc, "OpenFreeModeSelect").GetComponent<Collider>() });
        var free = mc.paneFreeModeSelect.AddComponent<FreeModeController>();
        var buttons = new Collider[4];
        // buttons[i] is the collider of the button for types[i], which is named after that mode.
        var types = new[] { Global.PlayModeType.one_line, Global.PlayModeType.two_line, Global.PlayModeType.time_challenge, Global.PlayModeType.free_mode };
        for (int i = 0; i < types.Length; i++)
        {
            var b = Touchable<ModeButton>(types[i].ToString(), Obj("Mode" + i, free.transform).transform);
            b.menuController = mc;
            b.playModeType = types[i];
            buttons[i] = b.GetComponent<Collider>();
        }
        SetField(free, "_Buttons", buttons);
        Touch("OpenSceneSelectAfterFreeRide", mc.paneFreeRide.transform, mc, "OpenSceneSelectAfterFreeRide");

        var scenes = mc.paneSceneSelect.AddComponent<SceneSelectController>();
        scenes.sceneButtons = Many<SceneButton>("SceneButton", scenes.transform, 4, (b, i) =>
        {
            // Button i gets the SceneType whose value is i, so the four buttons cover values 0 to
            // 3.
            b.sceneType = (Global.SceneType)i;
            b.sceneController = scenes;
            b.lockedObject = Objs("locked", b.transform, 1);
            b.gameObject.layer = MenuLayer;
            b.gameObject.AddComponent<BoxCollider>();
        });
    }

    static void BuildDaily(MenuController mc)
    {
        var daily = mc.paneDaily.AddComponent<DailyBonusController>();
        daily.menuController = mc;
        // Seven day buttons, each with a used object, an active object and a touch box.
        daily.buttons = Many<DailyBonusButton>("Day", daily.transform, 7, (b, i) =>
        {
            b.dailyBonusController = daily;
            b.usedObjects = Objs("used", b.transform, 1);
            b.activeObjects = Objs("active", b.transform, 1);
            b.gameObject.layer = MenuLayer;
            b.gameObject.AddComponent<BoxCollider>();
        });
        SetField(daily, "rewardSprites", Sprites(3));
        // The daily quest widget sits on the main menu pane with two countdown texts; its own
        // GameButton plays the quest.
        var quest = Touchable<DailyQuest>("DailyQuest", mc.paneMainMenu.transform);
        quest.DailyCountdowns = Many<TextMesh>("DailyCountdown", quest.transform, 2);
        Wire(quest.gameObject.AddComponent<GameButton>(), quest, "PlayDailyQuest");
        quest.watchVideoButton = Touch("watchVideoButton", quest.transform, quest, "WatchVideo").gameObject;
    }

    // Scene-building helpers: a plain object, an inactive component, a touchable on the UI layer with its box,
    // a GameButton naming its target's method, arrays of children, and a serialized field set by name (tests set theirs
    // with it too).
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local transform at its defaults under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Passing active false deactivates the object right after creation, before anything is
        // added to it.
        go.SetActive(active);
        return go;
    }

    static GameObject[] Objs(string name, Transform parent, int n)
    {
        var all = new GameObject[n];
        // Children are named with their index; e.g. locked0.
        for (int i = 0; i < n; i++) all[i] = Obj(name + i, parent);
        return all;
    }

    static T HiddenAdd<T>(string name, Transform parent) where T : Component
    {
        var c = Add<T>(name, parent);
        // Deactivated after Add returns, so the object starts hidden.
        c.gameObject.SetActive(false);
        return c;
    }

    static T Touchable<T>(string name, Transform parent) where T : Component
    {
        var c = Add<T>(name, parent);
        // The UI layer plus a box collider are what every touch target here gets.
        c.gameObject.layer = MenuLayer;
        c.gameObject.AddComponent<BoxCollider>();
        return c;
    }

    static GameButton Touch(string name, Transform parent, MonoBehaviour control, string method)
    {
        // A touchable GameButton wired to call method on control; it is returned so callers can
        // parent or label it.
        return Wire(Touchable<GameButton>(name, parent), control, method);
    }

    // Components of one type that a component holds in separate fields: placeholders would hand each field
    // the first such component already in its tree.
    static void Own<T>(Component target, params string[] fields) where T : Component
    {
        // Each field gets a child named after it that holds its own T.
        foreach (var field in fields) SetField(target, field, Add<T>(field, target.transform));
    }

    // A reference the scene leaves empty (None): placeholders fill only unset fields, so it holds an object
    // already destroyed, which the game's null checks see as null.
    static T None<T>() where T : Component
    {
        var c = new GameObject("None").AddComponent<T>();
        // The component still exists as a C# object, but Unity reports it as null from now on.
        UnityEngine.Object.DestroyImmediate(c.gameObject);
        return c;
    }

    static T[] Many<T>(string name, Transform parent, int n, Action<T, int> setup = null) where T : Component
    {
        var all = new T[n];
        for (int i = 0; i < n; i++)
        {
            all[i] = Add<T>(name + i, parent);
            // setup runs on each item right after it is added, in index order.
            setup?.Invoke(all[i], i);
        }
        return all;
    }

    static Sprite[] Sprites(int n)
    {
        var sprites = new Sprite[n];
        // Blank sprites fill the arrays the code indexes.
        for (int i = 0; i < n; i++) sprites[i] = new Sprite();
        return sprites;
    }

    const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void SetField(object target, string field, object value)
    {
        // Walks from the runtime type up through its base types, since GetField does not return
        // private fields declared in a base class; the most derived match wins.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, AnyField | BindingFlags.DeclaredOnly);
            // SetValue throws if value's type does not fit the field.
            if (f != null) { f.SetValue(target, value); return; }
        }
        // Reached only when no type in the chain declares the field.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
