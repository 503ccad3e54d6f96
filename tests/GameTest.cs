using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MIVEFEN.GoogleDriveAccess.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a fresh install would: its own save folder, no objects, the game's statics as a new
// process has them, the Host's scene builders registered. The kill switch and the sheets are served from a folder
// with nothing in it (this machine, no server), so the game takes its shipped copies at once.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder per test instance, so no test reads another's saves; Dispose deletes it.
    /// </summary>
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Only exceptions, with the active scene's name in front, from the whole test, boot included.
    /// </summary>
    protected readonly List<string> Exceptions = new List<string>();
    // The exceptions and errors the game logs since the race started (WaitForRace).
    protected readonly List<string> Errors = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(SaveDir);
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Application.persistentDataPath = SaveDir;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // NewProcess puts the game's statics back to their first values, so the server URLs must
        // be set after it, not before.
        NewProcess();
        // A file URI to a folder that is never filled, so each request fails at once and the game
        // falls back to its shipped copies.
        KIllSwitch.configUrl = new Uri(Path.Combine(SaveDir, "server", "killswitch.json")).AbsoluteUri;
        // The trailing slash lets the game append file names to this folder.
        AuthorizedRequest.driveUrl = new Uri(Path.Combine(SaveDir, "server")).AbsoluteUri + "/";
        SocialStandIn.SignOut();
        SocialStandIn.Scores.Clear();
        SocialStandIn.Achievements.Clear();
        SocialStandIn.Ascending.Clear();
        AndroidJavaObject.calls.Clear();
        AndroidJavaObject.answers.Clear();
        SocialStandIn.Account = null;
        // Taken off again in Dispose; otherwise the handlers of earlier tests would go on
        // collecting into their old lists.
        Application.logMessageReceived += Collect;
        Scenes.Register();
    }

    // The game's statics as the first test found them, after their initializers ran: restored before each run.
    static List<(FieldInfo field, object value, object[] items)> s_Fresh;

    static void NewProcess()
    {
        PlayerLoop.Reset();
        // The first call only records each static's value and contents; every later call restores
        // them.
        if (s_Fresh == null)
        {
            s_Fresh = new List<(FieldInfo, object, object[])>();
            foreach (var type in typeof(MenuController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                {
                    object value = f.GetValue(null);
                    // Dictionaries keep their entries and other collections, arrays aside, keep
                    // their elements, so adds and removes on the same instance can be undone.
                    s_Fresh.Add((f, value, value is IDictionary d ? Entries(d) : value is ICollection c && !(value is Array) ? c.Cast<object>().ToArray() : null));
                }
            return;
        }
        foreach (var (field, value, items) in s_Fresh)
        {
            // A readonly field keeps the instance it has; only its contents are put back below.
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (value is IDictionary d)
            {
                d.Clear();
                foreach (DictionaryEntry e in items) d[e.Key] = e.Value;
            }
            else if (items != null)
            {
                value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
                // Add is looked up by the first generic argument: List<string> gives Add(string),
                // and a non-generic collection gives Add(object).
                var add = value.GetType().GetMethod("Add", new[] { value.GetType().GetGenericArguments().FirstOrDefault() ?? typeof(object) });
                foreach (var item in items) add?.Invoke(value, new[] { item });
            }
        }
    }

    /// <summary>
    /// Copies the entries out, so they survive the Clear that comes before the refill.
    /// </summary>
    static object[] Entries(IDictionary d)
    {
        var entries = new List<object>();
        for (var e = d.GetEnumerator(); e.MoveNext();) entries.Add(e.Entry);
        return entries.ToArray();
    }

    void Collect(string message, string stackTrace, LogType type)
    {
        // An exception counts in both lists and an error only in Errors, which WaitForRace
        // empties.
        if (type == LogType.Exception) Exceptions.Add(SceneManager.GetActiveScene().name + ": " + message + "\n" + stackTrace);
        if (type == LogType.Exception || type == LogType.Error) Errors.Add(message + "\n" + stackTrace);
    }

    protected static void Step(int frames = 1) => PlayerLoop.Step(frames);

    // Frames until done; web requests answer on their own clock, so it waits in real time too (up to 10 s).
    protected static void StepUntil(Func<bool> done, int maxFrames = 900)
    {
        var clock = Stopwatch.StartNew();
        // It stops only when both limits have run out: 900 frames stepped in 2 s go on stepping
        // until 10 s have passed.
        for (int i = 0; !done() && (i < maxFrames || clock.ElapsedMilliseconds < 10000); i++)
        {
            PlayerLoop.Step();
            // Every tenth frame gives up the thread for 1 ms, so request threads get time to
            // answer.
            if (i % 10 == 9) Thread.Sleep(1);
        }
        Assert.True(done(), "condition not reached within " + maxFrames + " frames");
    }

    // From the first scene to an open main menu, as the Host starts the game.
    protected static void Boot()
    {
        SceneManager.LoadScene(Scenes.First);
        // The menu's instance appears before its own Start has run; the 5 extra frames let the
        // first popups and panes settle.
        StepUntil(() => MenuController.instance != null);
        Step(5);
    }

    // The player closes the game: objects and statics go, saved progress and files stay; Boot starts it again.
    protected static void CloseGame()
    {
        // NewProcess would put the URLs back to the game's own defaults; they are carried across,
        // so the relaunched game still reads this test's empty folder.
        var urls = (KIllSwitch.configUrl, AuthorizedRequest.driveUrl);
        NewProcess();
        (KIllSwitch.configUrl, AuthorizedRequest.driveUrl) = urls;
        Scenes.Register();
    }

    // A player who has chosen a language, taken today's bonus and done the menu tutorial, on the main menu.
    protected static MenuController OpenMenu(int soft = 0, int hard = 0)
    {
        // Today's date counts as the bonus already taken, so no daily-bonus popup covers the menu.
        PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
        PlayerPrefs.SetInt("MenuTutorialProgress", 2);
        PlayerPrefs.SetInt("Money", soft);
        PlayerPrefs.SetInt("Premium", hard);
        // Read before Boot: with no language saved, the language popup opens and the back key
        // closes it.
        bool firstVisit = PlayerPrefs.GetString("lang", "") == "";
        Boot();
        var mc = MenuController.instance;
        if (firstVisit)
        {
            StepUntil(() => mc.popupLangTut.activeSelf);
            PressBack();
        }
        Assert.True(mc.paneMainMenu.activeSelf);
        return mc;
    }

    // The main menu's garage button touched, until the garage shows.
    protected static GarageController OpenGarage(MenuController mc)
    {
        Tap(mc.paneMainMenu, "OpenGarage");
        StepUntil(() => mc.paneGarage.activeSelf);
        Step(3);
        return mc.garageController;
    }

    protected static long Soft => (long)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
    protected static long Hard => (long)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);

    // A bike's state as saved.
    protected static CarInfo Saved(int car) { return CarInfo.Load(CarsData.instance.cars[car]); }

    protected static CurrencyPanel Currency()
    {
        return UnityEngine.Object.FindObjectsOfType<CurrencyPanel>().Single();
    }

    // The device's back key, as MenuController reads it.
    protected static void PressBack()
    {
        // Held for one frame, then released for a frame, so one press is never read as two.
        Input.keysDown.Add(KeyCode.Escape);
        Step();
        Input.keysDown.Remove(KeyCode.Escape);
        Step();
    }

    // A finger down and up on a touch control (a Touchable, or a Multitouchable such as a GameButton), then the
    // frame its Invoke runs in.
    protected static void Touch(Component control)
    {
        // A Multitouchable takes precedence when the object has both kinds of control.
        var multi = control.GetComponent<Multitouchable>();
        if (multi != null) { multi.OnTouchDown(Vector3.zero); multi.OnTouchUp(); }
        else { var touch = control.GetComponent<Touchable>(); touch.OnTouchDown(Vector2.zero); touch.OnTouchUp(); }
        Step();
    }

    // A touch on the control named name under root.
    protected static void Tap(GameObject root, string name)
    {
        // Inactive children are searched too; First throws when no control has that name.
        Touch(root.GetComponentsInChildren<Transform>(true).First(t => t.name == name));
    }

    // A message the engine sends the behaviours on an object (a mouse press on its box, the app's pause), then a frame.
    protected static void EngineMessage(Component target, string message, params object[] args)
    {
        foreach (var b in target.gameObject.GetComponents<MonoBehaviour>())
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
        Step();
    }

    protected static bool Called(string method, params object[] args)
    {
        // Every given argument must appear among the call's arguments, in any order; with none
        // given, any call of that method counts.
        return AndroidJavaObject.calls.Any(c => c.methodName == method && args.All(a => c.args.Contains(a)));
    }

    protected static GameController Game { get { return GameController.instance; } }
    protected static PlayerCarControl Bike { get { return GameController.instance.playerObj; } }
    protected static GameInterface UI { get { return GameInterface.instance; } }

    // Boot, then the menu's StartGame (tutorials done): loader_scene, then the race scene, until the race has started.
    protected void StartRace(Global.PlayModeType mode, int acceleration = 0, int steering = 0, int lives = 1, float nearMissBonus = 1f,
        Global.SceneType scene = Global.SceneType.suburbs)
    {
        Boot();
        PlayerPrefs.SetInt("acceleration", acceleration);
        PlayerPrefs.SetInt("steering", steering);
        foreach (var key in new[] { "tutorialAutoTilt", "tutorialAutoButtons", "tutorialAutoSwipe", "tutorialNormalTilt", "tutorialNormalButtons", "tutorialNormalSwipe" })
            PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetInt("racesPlayed", 5);
        // Lives and the near-miss bonus are saved on the current bike before StartGame reads it.
        var bike = GarageController.CurrentCarInfo;
        bike.totalLives = lives;
        bike.nearMissBonus = nearMissBonus;
        bike.Save();
        Global.playModeType = mode;
        Global.sceneType = scene;
        Global.isStoryMode = false;
        MenuController.instance.StartGame();
        WaitForRace();
    }

    protected void WaitForRace(bool started = true)
    {
        StepUntil(() => GameController.instance != null);
        // Errors from boot and the loader are dropped, so only the race's own count.
        Errors.Clear();
        // With started false it returns as soon as the GameController exists, before the countdown
        // ends.
        if (started) StepUntil(() => Game.GameStarted);
    }

    // A story stage's pin touched on the menu's map: the stage menu opens and its opponent search starts.
    protected static void PickStage(int stage)
    {
        var mc = OpenMenu();
        PlayerPrefs.SetInt("tutorialAutoTilt", 1);
        PlayerPrefs.SetInt("racesPlayed", 5);
        mc.OpenStageSelect();
        Step(20);
        Tap(mc.panStageCamera.mapStageControllers[stage].gameObject, "Pin");
    }

    // A story stage picked on the menu's map and played.
    protected void StartStory(int stage)
    {
        PickStage(stage);
        Tap(StageController.s_StageMenu.playButton, "PlayStage");
        WaitForRace();
    }

    // The daily race as the menu's DailyQuest starts it (a touch on it): a quest drawn, the race loaded through the loader.
    protected DailyQuestMissionInfo StartDailyRace()
    {
        Touch(UnityEngine.Object.FindObjectOfType<DailyQuest>());
        WaitForRace();
        return DailyQuestsManager.GetDailyQuestMissionInfo();
    }

    // The bike speeds up on a road kept clear of traffic, so no random crash comes first.
    protected static void StepUntilSpeed(float speed)
    {
        StepUntil(() =>
        {
            ClearTraffic();
            return Bike.currentSpeed >= speed;
        }, 600);
    }

    // The bike covers the metres to the given race distance within one frame (on a road cleared of traffic).
    protected static void RideTo(float distance)
    {
        ClearTraffic();
        // The remaining metres are scaled by 1.33 to move the bike: 50 m left moves it 66.5 along
        // x.
        Bike.transform.position += Vector3.right * (distance - Game.distanceTravelled) * 1.33f;
        Step(1);
    }

    // A race with one life: a crash at speed ends it and the revive window opens.
    protected static void CrashOnLastLife()
    {
        StepUntilSpeed(85f);
        ClearTraffic();
        // 2 ahead in the bike's own lane, so it is hit on the next frames.
        PlaceCar(2f, Bike.transform.position.z);
        StepUntil(() => Game.gameOver, 30);
        StepUntil(() => UI.reviveWindow.gameObject.activeSelf, 60);
    }

    protected static void ClearTraffic()
    {
        foreach (var car in GameObject.FindGameObjectsWithTag("TrafficCar")) UnityEngine.Object.DestroyImmediate(car);
    }

    // A traffic car of the scene's prefab at x ahead of the bike (negative: behind) and at z beside it.
    protected static TrafficCar PlaceCar(float x, float z)
    {
        var car = UnityEngine.Object.Instantiate(Game.trafficCars[0]).GetComponent<TrafficCar>();
        car.transform.position = new Vector3(Bike.transform.position.x + x, 0f, z);
        car.trackIndex = 1;
        return car;
    }

    protected static string[] FloatingTexts()
    {
        return UnityEngine.Object.FindObjectsOfType<FloatingText>().Where(t => t.gameObject.activeSelf).Select(t => t.textMesh.text).ToArray();
    }

    protected void AssertNoErrors()
    {
        // Only the first five distinct messages go into the failure text.
        Assert.True(Errors.Count == 0, string.Join("\n", Errors.Distinct().Take(5)));
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        PlayerLoop.Reset();
        // A folder still held open is left in the temp directory rather than failing the test.
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
