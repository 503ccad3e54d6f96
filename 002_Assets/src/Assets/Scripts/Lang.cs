/*
 * Holds the game's UI strings as public fields whose defaults are English, and swaps in a
 * localized set read from an XML text resource. The first read of instance asks the Java default
 * locale for its language code, stores it in systemLang and loads the resource named lang.<code>.
 * If that resource is missing, it loads lang.en instead. The deserialized object is kept in
 * _instance, so later reads reuse it and the language is chosen only once.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

/// <summary>
/// XmlSerializer maps each public string field to a child element of "strings" with the field's
/// name. A field absent from the XML keeps its English initializer, because the object is built
/// through the default constructor before elements are applied.
/// </summary>
[XmlRoot("strings")]
public class Lang
{
    
    public const string PREFS_USER_LANG_CODE = "UserLanguage";

    /// <summary>
    /// Base name of the resource. LoadXML appends "." and a language code, so "de" loads "lang.de".
    /// </summary>
    private const string XML_FILE_NAME = "lang";

    public string logIn = "log in";
    public string loading = "LOADING";
    public string dailyRewards = "DAILY REWARDS";
    public string claim = "CLAIM";
    public string extraCar = "EXTRA CAR";
    public string adCash = "ADD CASH";
    public string followUs = "FOLLOW US AND";
    public string get100 = "GET  1 000";
    public string settings = "SETTINGS";
    public string play = "PLAY";
    public string music = "Music";
    public string sound = "Sound";
    public string graphics = "Graphics";
    public string steer = "Steer";
    public string acceleration = "Acceleration";
    public string doubleCash = "DOUBLE CASH";
    public string doublesEarnedCash = "doubles earned cash";
    public string noMoreAds = "no more ads";
    public string doubleCashNoAds = "Double cash & no ads!";
    public string watchMovie = "WATCH MOVIE";
    public string get800 = "GET 800";
    public string upgrades = "UPGRADES";
    public string speed = "SPEED";
    public string steeringCapital = "STEERING";
    public string brakingCapital = "BRAKING";
    public string paint = "PAINT";
    public string tires = "TIRES";
    public string speedAcc = "Speed/Acc.";
    public string steering = "Steering";
    public string braking = "Braking";
    public string choose = "CHOOSE";
    /// <summary>
    /// The embedded \n puts the text on two lines, e.g. "One Line" above "Drive".
    /// </summary>
    public string oneLine = "One Line\nDrive";
    public string twoLine = "Two Line\nDrive";
    public string timeChallenge = "Time Challenge";
    public string freeMode = "Free Mode";
    public string dailyQuest = "Daily Quest";
    public string bestScore = "best score";
    public string freeModeCapital = "FREE MODE";
    public string trafficDensity = "Traffic density";
    public string ok = "OK";
    public string back = "BACK";
    public string locations = "LOCATIONS";
    public string suburbs = "SUBURBS";
    public string desert = "DESERT";
    public string snow = "SNOW";
    public string nightCity = "NIGHT CITY";
    public string rememberBrake = "REMEMBER TO\nUSE BRAKE";
    public string over100text = "WHEN YOU'RE RIDING ABOVE 100 KM/H\nYOU WILL GET ADDITIONAL POINTS\nBY RIDING NEAR TRAFFIC CARS.";
    public string continueText = "CONTINUE";
    public string combo = "COMBO";
    public string tutorial = "TUTORIAL";
    public string followIntructions = "FOLLOW THE INSTRUCTIONS";
    public string options = "OPTIONS";
    public string restart = "RESTART";
    public string mainMenu = "MAIN MENU";
    public string lights = "LIGHTS";
    public string horn = "HORN";
    public string congratulations = "CONGRATULATIONS!";
    public string nearHits = "NEAR HITS";
    public string score = "SCORE";
    public string overallDistance = "OVERALL DISTANCE";
    public string over100Speed = "OVER 100 KM/H";
    public string wrongWay = "WRONG WAY";
    public string total = "TOTAL";
    public string doubleCashNoAdsForever = "DOUBLE CASH FOREVER\n+ NO ADS";
    public string doubleCashNow = "DOUBLE CASH NOW";
    public string watchVideo = "WATCH VIDEO";
    public string extraCash = "EXTRA CASH";
    public string twitScore = "TWEET SCORE";
    public string andGet200 = "AND GET 200";
    public string restartCapital = "RESTART";
    public string garage = "GARAGE";
    public string newRecord = "NEW RECORD";
    public string twitterSharingFailed = "TWITTER SHARING FAILED.\nPLEASE TRY AGAIN LATER.";
    public string ridingOver100 = "WHEN YOU'RE RIDING ABOVE 100 KM/H\nYOU WILL GET ADDITIONAL POINTS";

    private static Lang _instance;
    public static Lang instance
    {
        get
        {
            if (_instance == null)
            {
                // The language comes from java.util.Locale.getDefault through Unity's Java bridge,
                // not from Application.systemLanguage, so it is a Java locale language code.
                AndroidJavaObject locale = new AndroidJavaClass("java.util.Locale").CallStatic<AndroidJavaObject>("getDefault");
                string language = locale.Call<string>("getLanguage");
                // systemLang is filled only here, so it stays null until instance is first read.
                systemLang = language;
                _instance = LoadXML(language);
            }


            return _instance;
        }
    }

    /// <summary>
    /// Language code reported by the Java locale, set as a side effect of the instance getter.
    /// </summary>
    public static string systemLang;

    private static Lang LoadXML(string langCode)
    {

        // Tries the exact code first. Any code without its own asset, for example one with no
        // translated file, falls through to the English resource below.
        TextAsset loadedFile = Resources.Load<TextAsset>(XML_FILE_NAME + "." + langCode);

        if (loadedFile == null)
        {
            loadedFile = Resources.Load<TextAsset>(XML_FILE_NAME + ".en");
        }
        // XmlSerializer reads from a TextReader, so the asset's text is wrapped in a StringReader
        // and closed once parsing is done.
        StringReader stream = new StringReader(loadedFile.text);
        Lang langData;

        XmlSerializer serializer = new XmlSerializer(typeof(Lang));
        langData = serializer.Deserialize(stream) as Lang;
        stream.Close();

        return langData;
    }

    private void SaveXML()
    {

    }
}
