/*
 * Serves the settings of each daily quest race from the "dailyQuestRace" table, which the first
 * call to any getter loads and static fields then keep. Each getter looks up the row for raceId
 * and one column, then parses the text: whole numbers with int.Parse, decimals with the invariant
 * culture, and semicolon-separated cells into arrays. DailyQuestRaceInfo calls these getters one
 * after another to build a full race description.
 */
using System;
using System.Globalization;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.Internal;
using UnityEngine;

public class DailyQuestRaceData : MonoBehaviour
{
	/// <summary>
	/// Stays false until LoadTSV returns, so a load that throws is tried again on the next call.
	/// </summary>
	static bool Init;
	static TSVData data;
	
	private static void Initialize()
	{
		// Checked again here so that a direct call after loading does not reload the table.
		if (!Init)
		{
			data = MonoSingleton<TSVManager>.Instance.LoadTSV ("dailyQuestRace");
			Init = true;
		}
	}
	
	public static int GetRaceCount()
	{
		if (!Init) {
			Initialize ();
		}
		return data.Count;
	}
	
	public static int GetOvertakeMission(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["overtake_mission"]);
	}

	public static int GetOneWheelMission(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["one_wheel_mission"]);
	}

	public static int GetWrongWayMission(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["wrong_way_mission"]);
	}

	public static int GetIdAi(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["id_ai"]);
	}

	public static int GetStageMode(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["stage_mode"]);
	}

	public static int GetStageMapId(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["stage_map_id"]);
	}

	public static int GetWeatherStage(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["weather_stage"]);
	}

	public static int GetTimeOfDay(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["time_of_day"]);
	}

	public static int GetFinishDistance(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["finish_distance"]);
	}

	public static float GetStageStartingTime(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		// The invariant culture keeps "12.5" reading as twelve and a half on devices whose locale
		// uses a comma as the decimal separator; the int getters parse with the current culture.
		return float.Parse(data [raceId] ["stage_starting_time"], CultureInfo.InvariantCulture);
	}

	public static int GetStageAdditionalTime(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["stage_additional_time"]);
	}
	
	public static int GetVideoContinueCondition(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["video_continue_condition"]);
	}
	
	public static int GetPremiumContinuationCost(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["premium_continuation_cost"]);
	}

	public static int GetStageTimepoint(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["stage_timepoint"]);
	}
	
	public static float[] GetTimepointDistance(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		// Splits on ';' and drops empty pieces, so "100;250;;400;" gives three values, 100, 250
		// and 400. Any piece that is not a number makes float.Parse throw.
		string[] numberStrings = data [raceId] ["timepoint_distance"].Split(new Char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = new float[numberStrings.Length];
		for (int i = 0; i < numberStrings.Length; i++)
		{
			numbers[i] = float.Parse(numberStrings[i], CultureInfo.InvariantCulture);
		}
		return numbers;
	}
	public static float[] GetTimepointTime(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		// Parsed the same way as timepoint_distance but from its own column, so each array has as
		// many entries as its own cell lists.
		string[] numberStrings = data [raceId]["timepoint_time"].Split(new Char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = new float[numberStrings.Length];
		for (int i = 0; i < numberStrings.Length; i++)
		{
			numbers[i] = float.Parse(numberStrings[i], CultureInfo.InvariantCulture);
		}
		return numbers;
	}

	public static int GetX1(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["x1"]);
	}

	public static int GetY(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["y"]);
	}

	public static int GetX2(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["x2"]);
	}

	public static int GetX3(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return int.Parse(data [raceId] ["x3"]);
	}

	/// <summary>
	/// The z columns are decimals read with the invariant culture, unlike the x and y columns,
	/// which are read as integers.
	/// </summary>
	public static float GetZ1(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return float.Parse(data [raceId] ["z1"], CultureInfo.InvariantCulture);
	}

	public static float GetZ2(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return float.Parse(data [raceId] ["z2"], CultureInfo.InvariantCulture);
	}

	public static float GetZ3(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return float.Parse(data [raceId] ["z3"], CultureInfo.InvariantCulture);
	}

	public static float GetZMax(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		return float.Parse(data [raceId] ["z_max"], CultureInfo.InvariantCulture);
	}
	public static int[] GetCarSpawnModif(int raceId)
	{
		if (!Init) {
			Initialize ();
		}
		// Same split as the timepoint columns, but each piece goes through int.Parse, so a decimal
		// such as "1.5" throws a FormatException.
		string[] numberStrings = data [raceId]["car_spawn_modif"].Split(new Char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
		int[] numbers = new int[numberStrings.Length];
		for (int i = 0; i < numberStrings.Length; i++)
		{
			numbers[i] = int.Parse(numberStrings[i]);
		}
		return numbers;
	}
}
