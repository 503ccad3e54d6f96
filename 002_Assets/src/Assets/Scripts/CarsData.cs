/*
 * Scene-wide car catalogue that survives scene loads. GenerateCarArray builds the static carsInfo
 * from the table, seeding and saving first-run defaults for cars with no saved record, then sets
 * IsInitialized.
 */
using System;
using UnityEngine;

public class CarsData : MonoBehaviour
{
	[Serializable]
	public class Decal
	{
		public Texture2D DecalTexture;
		public Sprite DecalIcon;
		public int Price;
	}

	[Serializable]
	public class Car
	{
		public string name;
		public string displayName;
		public Sprite carSprite;
		public Color[] paintColors;
		public Color[] specularColors;
		public Color[] decalsColors;
		public Decal[] decals;
		public PlayerCarControl.Gear[] gears;
		public PlayerCarControl.BreakController brakeController;
		public float rotTimeLR = 0.15f;
		public float rotTimeF = 0.25f;
		public float rotTimeB = 0.1f;
		public float maxRotLR = 4f;
		public float maxCarRot = 6f;
		public float maxRotFB = 3f;
	}

	public static CarsData instance;

	public static CarInfo[] carsInfo;

	public static bool IsInitialized;

	public Car[] cars;

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void GenerateCarArray()
	{
		// Needs InGameTSVManager.instance with its table loaded; carsInfo gets one slot per table
		// row, filled at each car's order index.
		InGameTSVManager.TSVData[] table = InGameTSVManager.instance.CarsDataTable;
		carsInfo = new CarInfo[table.Length];
		foreach (InGameTSVManager.TSVData row in table)
		{
			int order = InGameTSVManager.instance.GetCarOrder(row.ID);
			Car car = cars[order];
			CarInfo info = CarInfo.Load(car);
			// Saved cars keep their stored values; e.g. a car with table price 0 starts available
			// only on the run that first saves it.
			if (!CarInfo.IsSaved(car))
			{
				info.available = InGameTSVManager.instance.GetCarPrice(row.ID) == 0;
				info.totalLives = InGameTSVManager.instance.GetCarLifes(row.ID);
				for (int i = 0; i < info.colors.Length; i++)
				{
					info.colors[i] = InGameTSVManager.instance.GetColorPrice(row.ID, i) == 0;
				}
				for (int i = 0; i < info.decals.Length; i++)
				{
					// Decal flags come from the inspector prices, while colour flags use the
					// table.
					info.decals[i] = car.decals[i].Price == 0;
				}
				info.Save();
			}
			carsInfo[order] = info;
		}
		IsInitialized = true;
	}
}
