/*
 * Provides a per-subclass singleton rater component that links the host game to AppRaterController
 * and records the player's answers. A subclass's Init calls the protected Init with its counters
 * and window delegates. That loads the stored state, starts the controller's config loading and
 * registers the delegates the controller calls when deciding whether to show the rater. The No,
 * Low and High actions report analytics events and save the rated flag and skip count in
 * PlayerPrefs, and a resume after a high rating reports one more event.
 */
using System;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.Rater.Controller;
using UnityEngine;

namespace MIVEFEN.Rater.Standard
{
	/// <summary>
	/// T is the subclass itself, so Instance returns the concrete type.
	/// </summary>
	public abstract class StandardRaterBase<T> : MonoBehaviour where T : StandardRaterBase<T>
	{
		public static T Instance
		{
			get
			{
				// Unity's Object bool test is also false for a destroyed object, so a destroyed
				// rater is recreated on the next access.
				if (!instance)
				{
					instance = CreateNew();
				}

				return instance;
			}
		}
		
		private static T instance;
		
		private bool rated;
		private int skips;
		/// <summary>
		/// Set by HighAction and consumed on the next resume from pause.
		/// </summary>
		private bool ratedHighAndMinimized;
		private RaterResult result;
		
		private int MaxSkips { get { return AppRaterController.maxSkipsToDisable; } }
		/// <summary>
		/// Read from the local parameters, not from the downloaded config.
		/// </summary>
		private string ReviewUrl { get { return ProjectPluginParameters.ParameterManager.Instance.Get("apprater_link"); } }
		
		private Action<string, string> analyticsAction;
		
		private const string PrefsKey = "Rater";
		private const string SkippedTimesPrefsKey = "RaterSkips";
		/// <summary>
		/// Stored in skips once the limit is reached, and marks the rater as disabled.
		/// </summary>
		private const int DisabledBySkipsValue = -1;

		public abstract void Init();

		private static T CreateNew()
		{
			GameObject raterGo = new GameObject("StandardRater");
			GameObject.DontDestroyOnLoad(raterGo);

			return raterGo.AddComponent<T>();
		}

		protected void Init(Func<int> sessionGetter, Func<int> gameCounterGetter, Func<bool> canLaunchWindowFunc, Action launchWindowAction)
		{
			// Loading first makes HasRatedAlready and HasSkippedTooMuchTimes reflect earlier
			// sessions before the controller can query them.
			Load();
			
			AppRaterController.Init();
			AppRaterController.SetRaterHasRatedFunc(HasRatedAlready);

			AppRaterController.SetRaterHasSkippedTooMuchTimes(HasSkippedTooMuchTimes);

			// GEqualThan compares the game value with the configured target: session 4 against
			// target 3 holds, session 2 does not.
			AppRaterController.SetCondition("apprater_cond_gamesession", sessionGetter, ConditionOperator.GEqualThan);
			AppRaterController.SetCondition("apprater_cond_game_counter", gameCounterGetter, ConditionOperator.GEqualThan);

			AppRaterController.SetRaterWindowReadinessGetter(canLaunchWindowFunc);
			AppRaterController.SetRaterLaunchAction(launchWindowAction);
		}

		public void SetAnalyticsAction(Action<string, string> analyticsAction)
		{
			this.analyticsAction = analyticsAction;
		}

		protected void SetParent(Transform parent)
		{
			this.transform.parent = parent;
		}

		public bool CanShow(string trigger)
		{
            return AppRaterController.CanShowRaterForTrigger(trigger) == RaterShowResult.Ok;
		}

		public bool Show(string trigger)
		{
			return AppRaterController.ShowAppRater(trigger);
		}

		public void NoAction()
		{
			ReportToAnalytics(RaterResult.Later);
			
			// With MaxSkips 3, answers move skips from 0 to 1 to 2 to 3, and the third answer
			// turns it into -1, which disables the rater. With MaxSkips 0 or less, nothing is
			// counted.
			if (MaxSkips > 0)
			{
				skips++;

				if (skips >= MaxSkips)
				{
					skips = DisabledBySkipsValue;
				}

				Save();
			}
		}

		public void LowAction()
		{
			rated = true;

			ReportToAnalytics(RaterResult.Low);
			Save();
		}

		public void HighAction()
		{
			rated = true;
			ReportToAnalytics(RaterResult.High);
			// Lets OnApplicationPause report CameBackAfterHigh when the app next resumes.
			ratedHighAndMinimized = true;

			OpenReviewURL();

			Save();
		}

		private bool HasRatedAlready()
		{
			return rated;
		}

		private bool HasSkippedTooMuchTimes()
		{
			return skips == DisabledBySkipsValue;
		}

		private void OpenReviewURL()
		{
		}

		private void ReportToAnalytics(RaterResult result)
		{
			if (analyticsAction != null)
			{
				AppRaterController.AnalyticsEvent analyticsEvent = AppRaterController.GetAnalyticsEventFor(result);

				// Outcomes without a configured event are not reported.
				if (analyticsEvent != null)
				{
					analyticsAction(analyticsEvent.category, analyticsEvent.action);
				}
			}
		}

		private string GetReviewUrl()
		{
			return ReviewUrl;
		}

		private void Save()
		{
			// rated is stored as 1 or 0, and skips is stored as it is, including -1.
			PlayerPrefs.SetInt(PrefsKey, rated ? 1 : 0);
			PlayerPrefs.SetInt(SkippedTimesPrefsKey, skips);

			PlayerPrefs.Save();
		}

		private void Load()
		{
			// Missing keys read as 0, which means not rated and no skips.
			rated = PlayerPrefs.GetInt(PrefsKey) == 1;
			skips = PlayerPrefs.GetInt(SkippedTimesPrefsKey, 0);
		}

		public void SetConfigUrlOverride(string urlOverride) {
			AppRaterController.SetConfigUrlOverride(urlOverride);
		}

		public RaterShowResult GetDebugResultForTrigger(string trigger) {
			return AppRaterController.CanShowRaterForTrigger(trigger);
		}

		public string GetDebugString() {
			string skipsText;

			if (HasSkippedTooMuchTimes()) {
				skipsText = "Disabled (" + MaxSkips + ")";
			} else {
				// For example, MaxSkips 3 with 1 skip shows "1/3".
				skipsText = MaxSkips <= 0 ? "Not used" : skips + "/" + MaxSkips;
			}

			return AppRaterController.GetDebugString() + "\n" +
				"Skips to disable: " + skipsText;
		}

		private static string GetTag()
		{
			return "[StandardRater] ";
		}

		private void OnApplicationPause(bool paused)
		{
			// Only a resume after a high rating reports, and the flag is cleared on each resume,
			// so the event is sent at most once per high rating.
			if (!paused)
			{
				if (ratedHighAndMinimized)
				{
					ReportToAnalytics(RaterResult.CameBackAfterHigh);
				}

				ratedHighAndMinimized = false;
			}
		}
	}
}
