using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a fresh install would: its own save folder, no objects, the game's statics
// cleared (a new process in Unity), the Host's scene builders registered.
public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(SaveDir);
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Application.persistentDataPath = SaveDir;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        ClearStatics();
        PlayerLoop.Reset();
        SocialStandIn.SignOut();
        SocialStandIn.Scores.Clear();
        SocialStandIn.Achievements.Clear();
        StoreStandIn.Owned.Clear();
        StoreStandIn.Requests.Clear();
        StoreStandIn.payNext = false;
        Scenes.Register();
    }

    // Unity starts every run with fresh statics; here they hold references into the last test's objects.
    static void ClearStatics()
    {
        foreach (var type in typeof(MenuController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType && f.FieldType != typeof(string)
                    && (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.FieldType == type))
                    f.SetValue(null, null);
    }

    protected static void Step(int frames = 1) => PlayerLoop.Step(frames);

    protected static void StepUntil(Func<bool> done, int maxFrames = 900)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            PlayerLoop.Step();
            if (i % 30 == 29) System.Threading.Thread.Sleep(5);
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

    public void Dispose()
    {
        PlayerLoop.Reset();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
