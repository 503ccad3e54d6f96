/*
 * Holds the game's shared static state: the scene and mode to load next, flags read across scenes,
 * and counters kept in PlayerPrefs. The increment methods save at once, while AddToScore and
 * UpdateScore only set values and leave writing to disk for a later PlayerPrefs.Save. Static
 * fields reset on each launch, and PlayerPrefs values persist.
 */
using System;
using UnityEngine;

public static class Global
{
	public enum SceneType
	{
		suburbs = 0,
		desert = 1,
		snow = 2,
		night_city = 3
	}

	public enum PlayModeType
	{
		one_line = 0,
		two_line = 1,
		time_challenge = 2,
		free_mode = 3,
		daily_race = 4
	}

	public static string sceneToLoad;
	public static SceneType sceneType;
	public static PlayModeType playModeType;
	public static bool isStoryMode;
	public static AsyncOperation loadingOperation;

	public static bool loaderDone;
	public static bool garageFirst;
	public static bool shopFirst;
	public static bool StageSelectFirst;
	public static bool menuTutorialRunning;
	public static bool noAds;
	public static bool canShowRater;
	public static bool showInGameAd;
	public static bool tempTurn;
	/// <summary>
	/// Starts true each launch; KIllSwitch.DownloadConfig clears it once a config has been
	/// downloaded.
	/// </summary>
	public static bool KIllSwitchFirstSesion = true;
	public static int dailyReward;

	public static int RacesPlayed
	{
		get { return PlayerPrefs.GetInt("racesPlayed", 0); }
	}

	public static int SessionsCount
	{
		get { return PlayerPrefs.GetInt("sessionsCount", 0); }
	}

	public static int PlayerAvatarID
	{
		get { return PlayerPrefs.GetInt("playerAvatarID", 0); }
		set { PlayerPrefs.SetInt("playerAvatarID", value); }
	}

	public static string FavouriteCarName
	{
		get { return PlayerPrefs.GetString("favouriteCar", string.Empty); }
	}

	public static bool CanShowAds
	{
		// Reads the two PlayerPrefs keys, not the static noAds field; either key set to non-zero
		// turns ads off.
		get { return PlayerPrefs.GetInt("noAds", 0) == 0 && PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 0; }
	}

	public static void IncreaseRacesPlayed()
	{
		PlayerPrefs.SetInt("racesPlayed", RacesPlayed + 1);
		PlayerPrefs.Save();
	}

	public static void IncreaseSessionCount()
	{
		PlayerPrefs.SetInt("sessionsCount", SessionsCount + 1);
		PlayerPrefs.Save();
	}

	public static void SetLastActivity()
	{
		// Written with the current culture's default date format.
		PlayerPrefs.SetString("lastActivity", DateTime.Now.ToString());
		PlayerPrefs.Save();
	}

	public static void AddToScore(string key, float value)
	{
		// A missing key counts as 0, so the first call stores the value itself.
		PlayerPrefs.SetFloat(key, PlayerPrefs.GetFloat(key, 0f) + value);
	}

	public static void AddToScore(string key, int value)
	{
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value);
	}

	public static void UpdateScore(string key, float value)
	{
		// Keeps only the best value: a stored 12.5 stays when given 10 and becomes 15 when given
		// 15.
		if (value > PlayerPrefs.GetFloat(key, 0f))
		{
			PlayerPrefs.SetFloat(key, value);
		}
	}

	public static float GetUnitySpeed(float speed)
	{
		// Converts km/h to units per second: 72 gives 20.
		return speed / 3.6f;
	}
}
