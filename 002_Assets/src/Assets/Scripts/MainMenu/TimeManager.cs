/*
 * A lazily created singleton that survives scene loads and counts down to local midnight in a
 * given TextMesh once a second, until that mesh is destroyed. Each new call stops the previous
 * countdown.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	private static TimeManager _instance;

	public static TimeManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("TimeManager").AddComponent<TimeManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public void UpdateResetTime(TextMesh resetTime)
	{
		StopAllCoroutines();
		StartCoroutine(UpdatingResetTime(resetTime));
	}

	private IEnumerator UpdatingResetTime(TextMesh resetTime)
	{
		while (resetTime != null)
		{
			// At 22:30:15 it shows 01:29:45.
			TimeSpan remainingTime = DateTime.Today.AddDays(1) - DateTime.Now;
			resetTime.text = string.Format("{0:00}:{1:00}:{2:00}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
			yield return new WaitForSeconds(1f);
		}
	}
}
