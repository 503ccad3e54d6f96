/*
 * Decides whether an in-game rating prompt may open for a named trigger, and opens it through an
 * action the host supplies. Init first loads the apprater_ parameters from ParameterManager, then
 * downloads a JSON config from the configured or overridden URL. A valid download replaces those
 * values; an invalid one reloads the local ones. Targets for keys containing _cond_ are kept in
 * targetValues and read lazily by the Condition objects registered through SetCondition. The host
 * must register the readiness, rated, skipped and launch delegates before CanShowRaterForTrigger
 * runs, since it invokes them, and all state is static for the whole process run.
 */
using System;
using System.Collections.Generic;
using MIVEFEN.LitJson;
using MIVEFEN.ProjectPluginParameters;
using UnityEngine;

namespace MIVEFEN.Rater.Controller
{
	public class AppRaterController : MonoBehaviour
	{
		private const string Tag = "[AppRaterController] ";

        /// <summary>
        /// A category/action pair sent to analytics for one rater outcome, read from config
        /// strings.
        /// </summary>
        public class AnalyticsEvent
        {
            public string category;
            public string action;

            /// <summary>
            /// Expects the form "category|action": "rate|later" gives category "rate" and action
            /// "later". Parts after a second '|' are dropped, and a string without '|' throws
            /// IndexOutOfRangeException.
            /// </summary>
            public AnalyticsEvent(string joinedString)
            {
                string[] split = joinedString.Split('|');

                category = split[0];
                action = split[1];
            }

            public AnalyticsEvent(string category, string action)
            {
                this.category = category;
                this.action = action;
            }
        }

		/// <summary>
		/// The single trigger name that may open the rater, compared by exact string equality in
		/// CanShowRaterForTrigger.
		/// </summary>
		private static string raterTrigger = string.Empty;
		private static string jsonUrl = string.Empty;
		/// <summary>
		/// When non-empty it is used instead of jsonUrl, so it must be set before Init to affect
		/// the download.
		/// </summary>
		private static string jsonUrlOverride = string.Empty;
		private static bool raterEnabled = true;

		private static string currentConfigName = string.Empty;

		private static AnalyticsEvent analyticsEventLater = null, analyticsEventLow = null, analyticsEventHigh = null, analyticsEventCameBackAfterHigh = null;

		/// <summary>
		/// Set once the rater opens and never reset here, so the rater opens at most once per
		/// process run.
		/// </summary>
		private static bool ShownInSession = false;

		public static event Action RaterWillOpen;

		private static Func<bool> isRaterWindowReady;
		private static Action launchRaterWindow;

		private static Func<bool> alreadyRated;
		private static Func<bool> skippedTooMuchTimes;

		public static int maxSkipsToDisable;

		/// <summary>
		/// Keyed by parameter name, so registering the same name again replaces the earlier
		/// condition.
		/// </summary>
		private static Dictionary<string, ICondition> conditions = new Dictionary<string, ICondition>();

		/// <summary>
		/// Parsed targets for _cond_ keys, boxed as bool, int or string depending on what the text
		/// parses to.
		/// </summary>
		private static Dictionary<string, IComparable> targetValues = new Dictionary<string, IComparable>();

		/// <summary>
		/// Every key here must be present and non-empty in a downloaded config. LoadValues appends
		/// each new _cond_ key it sees, so the list only grows.
		/// </summary>
		private static List<string> requiredKeys = new List<string>() {
			"apprater_config_id",
			"apprater_cond_gamesession",
			"apprater_cond_game_counter",
			"apprater_cond_minimum_game_balance",
			"apprater_cond_minimum_win_in_row",
			"apprater_trigger",
			"apprater_enabled",
			"apprater_config_url",
			"apprater_link"
		};

		/// <summary>
		/// Null until the download answers, true once any text arrives (valid or not), false when
		/// the download fails.
		/// </summary>
		private static bool? configReceived = null;
		public static bool? ConfigReceived { get { return configReceived; } }

		/// <summary>
		/// Null until a downloaded config is checked, then whether it passed validation.
		/// </summary>
		public static bool? debugConfigValid = null;

		/// <summary>
		/// Local values load first so jsonUrl is known before the download starts; the download
		/// completes later through callbacks.
		/// </summary>
		public static void Init()
		{
			LoadInitialValues();
			DownloadConfig();
		}

		public static void SetRaterLaunchAction(Action raterLaunchAction)
		{
			launchRaterWindow = raterLaunchAction;
		}

		public static void SetRaterHasRatedFunc(Func<bool> raterHasRatedFunc)
		{
			alreadyRated = raterHasRatedFunc;
		}

		public static void SetRaterHasSkippedTooMuchTimes(Func<bool> skippedTooMuchFunc)
		{
			skippedTooMuchTimes = skippedTooMuchFunc;
		}

		public static void SetRaterWindowReadinessGetter(Func<bool> readyFunc)
		{
			isRaterWindowReady = readyFunc;
		}

		public static void SetConfigUrlOverride(string urlOverride)
		{
			jsonUrlOverride = urlOverride;
		}

		/// <summary>
		/// The target is looked up at each evaluation rather than captured, so a config loaded
		/// after registration takes effect. At that time the key must be in targetValues and hold a
		/// boxed bool.
		/// </summary>
		public static void SetCondition(string conditionName, Func<bool> conditionValueGetter, ConditionOperator comparisonOperator = ConditionOperator.GEqualThan)
		{
			conditions[conditionName] = new Condition<bool>(() => (bool)targetValues[conditionName], conditionValueGetter, comparisonOperator);
		}

		/// <summary>
		/// Works as the bool overload, but the stored target must be a boxed int, which LoadValues
		/// stores only when the text passes int.TryParse.
		/// </summary>
		public static void SetCondition(string conditionName, Func<int> conditionValueGetter, ConditionOperator comparisonOperator = ConditionOperator.GEqualThan)
		{
			conditions[conditionName] = new Condition<int>(() => (int)targetValues[conditionName], conditionValueGetter, comparisonOperator);
		}

		public static AnalyticsEvent GetAnalyticsEventFor(RaterResult result)
		{
			switch (result)
			{
				case RaterResult.Later:
					return analyticsEventLater;
				case RaterResult.Low:
					return analyticsEventLow;
				case RaterResult.High:
					return analyticsEventHigh;
				case RaterResult.CameBackAfterHigh:
					return analyticsEventCameBackAfterHigh;
				case RaterResult.NotShown:
					return null;

				// Any other value falls back to the Later event; each returned event is null when
				// its analytics key was absent.
				default:
					return analyticsEventLater;
			}
		}

		private static bool IsRaterKey(string key)
		{
			return (key.StartsWith("apprater_"));
		}

		private static void DownloadConfig()
		{
			// Success goes to SetConfig, and any failure, including no connectivity, goes to
			// ConfigDownloadFailure.
			DownloadManager.GetText(new WWW(string.IsNullOrEmpty(jsonUrlOverride) ? jsonUrl : jsonUrlOverride), SetConfig, ConfigDownloadFailure);
		}

		private static void LoadInitialValues()
		{
			LoadValues(ParameterManager.Instance.GetAll(IsRaterKey));
		}

		/// <summary>
		/// Used for both the local parameters and a downloaded config; it overwrites stored values
		/// but never clears targetValues.
		/// </summary>
		private static void LoadValues(Dictionary<string, string> vals)
		{
			foreach (var kvp in vals)
			{
				// Only condition keys such as apprater_cond_game_counter become comparison
				// targets; the other keys are read individually below.
				if (!kvp.Key.Contains("_cond_"))
				{
                    continue;
				}

				if (!requiredKeys.Contains(kvp.Key))
                {
                    requiredKeys.Add(kvp.Key);
                }

				// Exact lowercase "true" or "false" becomes a bool, integer text like "3" becomes
				// int 3, and anything else stays a string.
				if (kvp.Value == "true" || kvp.Value == "false")
				{
					targetValues[kvp.Key] = (kvp.Value == "true");
				}
				else if (int.TryParse(kvp.Value, out int valueInt))
				{
					targetValues[kvp.Key] = valueInt;
				}
				else
				{
					targetValues[kvp.Key] = kvp.Value;
				}
			}

			// These four keys are read with the indexer, so vals must contain them or
			// KeyNotFoundException is thrown.
			currentConfigName = vals["apprater_config_id"];
			raterTrigger = vals["apprater_trigger"];
			jsonUrl = vals["apprater_config_url"];

			string raterEnabledRaw = vals["apprater_enabled"];
			// Only the exact strings "true" and "YES" enable the rater; "false", "yes" or "1"
			// disable it.
			raterEnabled = (raterEnabledRaw == "true" || raterEnabledRaw == "YES");

			// A missing or non-integer value leaves maxSkipsToDisable at 0, which
			// StandardRaterBase treats as skip counting turned off.
			if (!vals.ContainsKey("apprater_not_now_never_show") || !int.TryParse(vals["apprater_not_now_never_show"], out maxSkipsToDisable))
			{
				maxSkipsToDisable = 0;
			}

			LoadAnalyticsValues(vals);
		}

		private static void LoadAnalyticsValues(Dictionary<string, string> vals)
		{
			analyticsEventLater = (vals.ContainsKey("apprater_analytics_later")) ? new AnalyticsEvent(vals["apprater_analytics_later"]) : null;

			analyticsEventLow = (vals.ContainsKey("apprater_analytics_1-3")) ? new AnalyticsEvent(vals["apprater_analytics_1-3"]) : null;

			analyticsEventHigh = (vals.ContainsKey("apprater_analytics_4-5")) ? new AnalyticsEvent(vals["apprater_analytics_4-5"]) : null;

			analyticsEventCameBackAfterHigh = (vals.ContainsKey("apprater_analytics_back-4-5")) ? new AnalyticsEvent(vals["apprater_analytics_back-4-5"]) : null;
		}

		public static bool ShowAppRater(string trigger)
		{
			RaterShowResult result = CanShowRaterForTrigger(trigger);

			if (result != RaterShowResult.Ok)
				return false;

			// Marked before launching, so a re-entrant call from RaterWillOpen or from the launch
			// action cannot open the rater again.
			ShownInSession = true;

			// Subscribers are notified before the window launches.
			if (RaterWillOpen != null)
				RaterWillOpen();

			LaunchRater();

			return true;
		}

		public static RaterShowResult CanShowRaterForTrigger(string trigger)
		{
			// && short-circuits, so each host delegate is called only while every earlier check
			// holds.
			bool satisfied = raterEnabled && !ShownInSession && trigger == raterTrigger && isRaterWindowReady() && !alreadyRated() && !skippedTooMuchTimes();
			// Each registered condition must also hold; once satisfied is false, short-circuiting
			// skips the remaining conditions.
			foreach (var condition in conditions.Values)
			{
				satisfied = satisfied && condition.IsSatisfied();
			}
			return satisfied ? RaterShowResult.Ok : RaterShowResult.ConditionsNotSatisfied;
		}

		private static void SetConfig(string json)
		{
			// Set before validation, so it reports that a reply arrived even when the reply is
			// rejected.
			configReceived = true;

			try
			{
				// A parse failure throws and lands in the same fallback as a missing key.
				var config = JsonMapper.ToObject<Dictionary<string, string>>(json);

				foreach (var requiredKey in requiredKeys)
				{
					if (!config.TryGetValue(requiredKey, out string value))
					{
						throw new Exception("No required key in new config: " + requiredKey);
					}

					if (string.IsNullOrEmpty(value))
					{
						throw new Exception("No value for required key in new config: " + requiredKey);
					}
				}

				// Values are applied only after every required key has passed, so a rejected
				// config never reaches LoadValues.
				LoadValues(config);
				debugConfigValid = true;
			}
			catch (Exception)
			{
				// Falls back to the local parameters and marks the downloaded config as invalid.
				LoadInitialValues();

				debugConfigValid = false;
			}
		}

		private static void ConfigDownloadFailure(string error)
		{
			// Leaves the values loaded from the local parameters in effect.
			configReceived = false;
		}

		private static void LaunchRater()
		{
			launchRaterWindow();
		}

		public static string GetDebugString()
		{
			string ret = string.Empty;
			// Each nullable flag prints "-" while unset, otherwise True or False.
			ret += "Received config: " + (!ConfigReceived.HasValue ? "-" : ConfigReceived.ToString()) + "\n";
			ret += "Config valid: " + (!debugConfigValid.HasValue ? "-" : debugConfigValid.ToString()) + "\n";
			ret += "Config name: " + currentConfigName + "\n";
			ret += "Condition count: " + conditions.Count + "\n";
			ret += "Trigger: " + raterTrigger + "\n";

            foreach (var condition in conditions)
            {
                ret += condition.Key + " => " + condition.Value.GetDebugString() + "\n";
            }

			return ret;
		}
	}
}
