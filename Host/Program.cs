// The start: does what Unity does for this game - sets the data and save folders, registers the scenes,
// builds the first scene and steps frames, printing the game's log.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MotoTraffic");
Directory.CreateDirectory(Application.persistentDataPath);
// The device's language, as Android's Locale answers it (GAME_DEVICE_LANGUAGE, e.g. de); unset, it answers none.
var language = Environment.GetEnvironmentVariable("GAME_DEVICE_LANGUAGE");
if (language != null) AndroidJavaObject.answers["getLanguage"] = language;
PlayerLoop.Reset();
Scenes.Register();
SceneManager.LoadScene(Scenes.First);
var clock = System.Diagnostics.Stopwatch.StartNew();
for (int i = 0; i < frames; i++)
{
    PlayerLoop.Step();
    var ahead = TimeSpan.FromSeconds((i + 1) / 30.0) - clock.Elapsed;
    if (ahead > TimeSpan.Zero) System.Threading.Thread.Sleep(ahead);
    if (i % 30 == 29)
        Console.WriteLine($"[host] frame {i + 1}: scene {SceneManager.GetActiveScene().name}");
}
Console.WriteLine($"[host] done: scene {SceneManager.GetActiveScene().name}, MenuController {(MenuController.instance != null ? "open" : "closed")}");
