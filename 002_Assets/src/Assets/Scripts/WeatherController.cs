/*
 * Turns all weather effect objects on or off together from the fxEnabled preference, which
 * defaults to on.
 */
using UnityEngine;

public class WeatherController : MonoBehaviour
{
	public static WeatherController instance;

	public GameObject[] effects;

	void Awake()
	{
		instance = this;
		UpdateFxSettings();
	}

	public void UpdateFxSettings()
	{
		bool fxEnabled = PlayerPrefs.GetInt("fxEnabled", 1) == 1;
		for (int i = 0; i < effects.Length; i++)
			effects[i].SetActive(fxEnabled);
	}
}
