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
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a fresh install would: its own save folder, no objects, the game's statics as a new
// process has them, the Host's scene builders registered. The kill switch and the sheets are served from a folder
// with nothing in it (this machine, no server), so the game takes its shipped copies at once.
public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Exceptions = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(SaveDir);
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Application.persistentDataPath = SaveDir;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        NewProcess();
        KIllSwitch.configUrl = new Uri(Path.Combine(SaveDir, "server", "killswitch.json")).AbsoluteUri;
        AuthorizedRequest.driveUrl = new Uri(Path.Combine(SaveDir, "server")).AbsoluteUri + "/";
        SocialStandIn.SignOut();
        SocialStandIn.Scores.Clear();
        SocialStandIn.Achievements.Clear();
        SocialStandIn.Ascending.Clear();
        StoreStandIn.Owned.Clear();
        StoreStandIn.Requests.Clear();
        StoreStandIn.payNext = false;
        AndroidJavaObject.calls.Clear();
        Application.logMessageReceived += Collect;
        Scenes.Register();
    }

    // The game's statics as the first test found them, after their initializers ran: restored before each run.
    static List<(FieldInfo field, object value, object[] items)> s_Fresh;

    static void NewProcess()
    {
        PlayerLoop.Reset();
        if (s_Fresh == null)
        {
            s_Fresh = new List<(FieldInfo, object, object[])>();
            foreach (var type in typeof(MenuController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                {
                    object value = f.GetValue(null);
                    s_Fresh.Add((f, value, value is IDictionary d ? Entries(d) : value is ICollection c && !(value is Array) ? c.Cast<object>().ToArray() : null));
                }
            return;
        }
        foreach (var (field, value, items) in s_Fresh)
        {
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (value is IDictionary d)
            {
                d.Clear();
                foreach (DictionaryEntry e in items) d[e.Key] = e.Value;
            }
            else if (items != null)
            {
                value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
                var add = value.GetType().GetMethod("Add", new[] { value.GetType().GetGenericArguments().FirstOrDefault() ?? typeof(object) });
                foreach (var item in items) add?.Invoke(value, new[] { item });
            }
        }
    }

    static object[] Entries(IDictionary d)
    {
        var entries = new List<object>();
        for (var e = d.GetEnumerator(); e.MoveNext();) entries.Add(e.Entry);
        return entries.ToArray();
    }

    void Collect(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) Exceptions.Add(SceneManager.GetActiveScene().name + ": " + message + "\n" + stackTrace);
    }

    protected static void Step(int frames = 1) => PlayerLoop.Step(frames);

    // Frames until done; web requests answer on their own clock, so it waits in real time too (up to 10 s).
    protected static void StepUntil(Func<bool> done, int maxFrames = 900)
    {
        var clock = Stopwatch.StartNew();
        for (int i = 0; !done() && (i < maxFrames || clock.ElapsedMilliseconds < 10000); i++)
        {
            PlayerLoop.Step();
            if (i % 10 == 9) Thread.Sleep(1);
        }
        Assert.True(done(), "condition not reached within " + maxFrames + " frames");
    }

    // From the first scene to an open main menu, as the Host starts the game.
    protected static void Boot()
    {
        SceneManager.LoadScene(Scenes.First);
        StepUntil(() => MenuController.instance != null);
        Step(5);
    }

    // The player closes the game: objects and statics go, saved progress and files stay; Boot starts it again.
    protected static void CloseGame()
    {
        var urls = (KIllSwitch.configUrl, AuthorizedRequest.driveUrl);
        NewProcess();
        (KIllSwitch.configUrl, AuthorizedRequest.driveUrl) = urls;
        Scenes.Register();
    }

    // A touch on a scene's GameButton: down, up, and the frame its Invoke runs in.
    protected static void Touch(Transform button)
    {
        var touched = button.GetComponent<GameButton>();
        touched.OnTouchDown(Vector3.zero);
        touched.OnTouchUp();
        Step(2);
    }

    protected static bool Called(string method, params object[] args)
    {
        return AndroidJavaObject.calls.Any(c => c.methodName == method && args.All(a => c.args.Contains(a)));
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Collect;
        PlayerLoop.Reset();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
