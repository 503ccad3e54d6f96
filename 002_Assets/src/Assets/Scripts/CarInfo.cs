/*
 * Per-car progress saved as LitJson text in PlayerPrefs under "car_" plus the car name. Load
 * returns the saved copy, or a fresh locked one whose colour and decal flag arrays match the car's
 * counts; Save writes and flushes.
 */
using System;
using System.Text;
using MIVEFEN.LitJson;
using UnityEngine;

[Serializable]
public class CarInfo
{
	public string name;
	public bool available;
	public int speed;
	public int extraTime;
	public int lives;
	public int totalLives = 1;
	public float nearMissBonus = 1f;
	public float speedingBonus = 1f;
	public float wrongWayBonus = 1f;
	public int color;
	public int decal;
	public int decalColor;
	public bool[] colors;
	public bool[] decals;
	public int races;

	private static string Key(string carName)
	{
		return "car_" + carName;
	}

	public static bool IsSaved(CarsData.Car car)
	{
		return PlayerPrefs.HasKey(Key(car.name));
	}

	public static CarInfo Load(CarsData.Car car)
	{
		if (IsSaved(car))
		{
			return JsonMapper.ToObject<CarInfo>(PlayerPrefs.GetString(Key(car.name)));
		}
		CarInfo info = new CarInfo();
		info.name = car.name;
		info.colors = new bool[car.paintColors.Length];
		info.decals = new bool[car.decals.Length];
		return info;
	}

	public static bool IsAvailable(CarsData.Car car)
	{
		// Each call parses the saved JSON anew, or builds a fresh default when none is saved.
		return Load(car).available;
	}

	public void Save()
	{
		StringBuilder sb = new StringBuilder();
		JsonMapper.ToJson(this, new JsonWriter(sb));
		PlayerPrefs.SetString(Key(name), sb.ToString());
		PlayerPrefs.Save();
	}
}
