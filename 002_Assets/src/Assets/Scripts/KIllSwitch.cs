/*
 * Remote feature switches. DownloadConfig fetches a JSON config and caches it in the persistent
 * data folder. LoadConfig fills the static fields from that cache, or from the bundled Resources
 * copy when nothing has been cached. Config's field names are the JSON keys.
 */
using System.Collections;
using System.IO;
using MIVEFEN.LitJson;
using UnityEngine;

public static class KIllSwitch
{
	private class Config
	{
		public bool dailyUpdate;
		public bool freeBike;
		public bool multiplayer;
		public int starterGift;
	}

	public static string configUrl = "http://localhost:8080/killswitch.json";
	private const string ConfigName = "killswitch";

	public static bool dailyUpdate;
	public static bool freeBike;
	public static bool multiplayer;
	public static int starterGift;

	private static string ConfigPath
	{
		get { return Application.persistentDataPath + "/" + ConfigName + ".json"; }
	}

	public static bool multiplayerAvailable()
	{
		return multiplayer;
	}

	public static IEnumerator DownloadConfig()
	{
		WWW www = new WWW(configUrl);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// Only a successful download overwrites the cache; the new values apply after the next
			// LoadConfig.
			File.WriteAllText(ConfigPath, www.text);
			Global.KIllSwitchFirstSesion = false;
		}
	}

	public static void LoadConfig()
	{
		string json;
		if (File.Exists(ConfigPath))
		{
			json = File.ReadAllText(ConfigPath);
		}
		else
		{
			// Fallback used until a download has succeeded.
			json = Resources.Load<TextAsset>(ConfigName).text;
		}
		Config config = JsonMapper.ToObject<Config>(json);
		dailyUpdate = config.dailyUpdate;
		freeBike = config.freeBike;
		multiplayer = config.multiplayer;
		starterGift = config.starterGift;
	}
}
