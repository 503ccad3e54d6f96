// The scenes Unity would load from its scene files: each builder creates the scene's own components and sets
// what a scene would have set and a placeholder can't guess (the arrays the code indexes).
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public const string First = "Loader";

    /// <summary>
    /// Maps each scene name to the builder that creates its objects; the four race scenes share
    /// BuildRace, so each race scene gets the same setup.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddSceneBuilder(First, BuildFirst);
        SceneManager.AddSceneBuilder("MainMenu", BuildMainMenu);
        SceneManager.AddSceneBuilder("loader_scene", BuildLoaderScene);
        foreach (var race in new[] { "Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night" })
            SceneManager.AddSceneBuilder(race, BuildRace);
    }

    /// <summary>
    /// Creates a named object through Obj under the optional parent and returns the component added
    /// to it, so callers can set fields in one expression.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static void BuildFirst()
    {
        var loader = Add<Loader>("Loader");
        loader.pp = Obj("PrivacyPolicy", loader.transform, false);
        // Links the privacy-policy Play button back to the loader, so pressing it calls the
        // loader's PPPlay method.
        Wire(Add<GameButton>("Play", loader.pp.transform), loader, "PPPlay");
        Add<InGameTSVManager>("InGameTSVManager");
        Add<CarsData>("CarsData").cars = Cars();
        var sound = Add<SoundManager>("SoundManager");
        sound.gamePlayMusicAudioClips = Clips(4);
        sound.overtakeSounds = Clips(3);
        sound.sharpTurnSounds = Clips(2);
        // the scene's mixing levels (menuVolume, buttonVolume, ...): each sound at its clip's own level
        foreach (var level in typeof(SoundManager).GetFields())
            if (level.FieldType == typeof(float)) level.SetValue(sound, 1f);
        Add<ShopManager>("ShopManager");
        var rater = Add<RaterManager>("RaterManager");
        var window = HiddenAdd<RaterWindow>("RaterWindow", rater.transform);
        // Each rating button is named after the window method it calls, so the three buttons map
        // one-to-one onto RateHigh, RateLow and RateLater.
        foreach (var method in new[] { "RateHigh", "RateLow", "RateLater" })
            Wire(Add<GameButton>(method, window.transform), window, method);
        rater.raterWindow = window.gameObject;
        Add<CurveWorldManager>("CurveWorldManager").gameObject.AddComponent<VacuumShaders.CurvedWorld.CurvedWorld_Controller>();
        Add<Logger>("Logger");
        Add<GPSManager>("GPSManager");
        Add<Notifications>("Notifications");
        Add<Connectivity>("Connectivity");
        FirstEffects();
    }

    /// <summary>
    /// Sets the behaviour and method name the button calls and returns the same button.
    /// </summary>
    static GameButton Wire(GameButton button, MonoBehaviour control, string method)
    {
        button.control = control;
        button.methodName = method;
        return button;
    }

    /// <summary>
    /// Builds n placeholder clips; each keeps AudioClip's default length of one second.
    /// </summary>
    static AudioClip[] Clips(int n)
    {
        var clips = new AudioClip[n];
        for (int i = 0; i < n; i++) clips[i] = new AudioClip();
        return clips;
    }

    /// <summary>
    /// The length of this array sets how many cars Cars builds, six here, with car i shown as
    /// BikeNames[i].
    /// </summary>
    static readonly string[] BikeNames = { "Scout", "Viper", "Falcon", "Thunder", "Phantom", "Inferno" };

    static CarsData.Car[] Cars()
    {
        var cars = new CarsData.Car[BikeNames.Length];
        for (int i = 0; i < cars.Length; i++)
        {
            var gears = new PlayerCarControl.Gear[5];
            // Gear g spans g*30 to (g+1)*30 + i*6; for car 1 (i=1), gear 4 gets acceleration
            // 6-4+0.4 = 2.4, minVel 120, maxVel 156 and timeToMax 6.
            for (int g = 0; g < gears.Length; g++)
                gears[g] = new PlayerCarControl.Gear
                {
                    acceleration = 6f - g + i * 0.4f, minVel = g * 30f, maxVel = (g + 1) * 30f + i * 6f,
                    timeToMax = 2f + g, curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)
                };
            // Internal names run Car1 to Car6; the first decal is free, and for car i=2 the other
            // two cost 700 and 1900.
            cars[i] = new CarsData.Car
            {
                name = "Car" + (i + 1), displayName = BikeNames[i], carSprite = new Sprite(),
                paintColors = new[] { Color.red, Color.blue, Color.black, Color.white, Color.yellow, Color.green },
                specularColors = new[] { Color.white, Color.white, Color.gray, Color.white, Color.white, Color.white },
                decalsColors = new[] { Color.white, Color.black, Color.red },
                decals = new[] { new CarsData.Decal { Price = 0 }, new CarsData.Decal { Price = 500 + i * 100 }, new CarsData.Decal { Price = 1500 + i * 200 } },
                gears = gears,
                brakeController = new PlayerCarControl.BreakController { timeToMax = 1.5f, minVel = 0f, maxVel = 200f, curve = AnimationCurve.Linear(0f, 0f, 1f, 1f) }
            };
        }
        return cars;
    }
}
