/*
 * Connects the game to Unity's Social API. It signs in silently at start, reports achievements and
 * scores, and shows weekly top-fieldsCount leaderboards through LeaderboardUI. Fetched
 * leaderboards are cached per type and reused until the week number changes or a new sign-in
 * clears the cache. Multiplayer boards pack race time, moto power and car id into one long score.
 * GetMultiplayerLeaderboards unpacks the nearest better-ranked player into Multiplayer.online as
 * the opponent. The single instance survives scene loads.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

	public class GPSManager : MonoBehaviour {
		public enum LeaderboardType {
			OneWay,
			TwoWay,
			Time
		}

		public enum AchievmentType {
			Speed101, Speed120, Speed166, Speed185, Speed205,
			Overtakes5, Overtakes20, Overtakes40, Overtakes60,
			Points10, Points25, Points55, Points80, Points150, Points250, Points500, Points1000,
			Overtakes15Speed130, Overtakes35Speed130,
			Overtakes10Speed170, Overtakes25Speed170,
			Overtakes5Speed205, Overtakes30Speed205
		}

		// a multiplayer score packs the race: time in ms, moto power, car id
		const long TimeFactor = 10000000;
		const long PowerFactor = 100;

		public static GPSManager instance;

		public int fieldsCount = 10;

		public LeaderboardType currentLeaderboard = LeaderboardType.OneWay;
		/// <summary>
		/// Indexed by LeaderboardType, with one slot for each of its three values; cacheWeek of -1
		/// means nothing loaded.
		/// </summary>
		ILeaderboard[] cache = new ILeaderboard[3];
		int cacheWeek = -1;

		void Awake() {
			instance = this;
			DontDestroyOnLoad( gameObject );
		}

		void Start() {
			LogIn( true );
		}

		public void LogIn( bool silent ) {
			if( IsLoggedIn() ) {
				return;
			}
			// On success the cache is dropped so boards loaded before this sign-in are not reused;
			// silent attempts show no reconnect prompt on failure.
			Social.localUser.Authenticate( success => {
				if( success ) {
					ResetCache();
					MultiplayerStoreModeUI.RefreshUIAction();
				} else if( !silent && LeaderboardUI.instance != null ) {
					LeaderboardUI.instance.ShowReconnect();
				}
			} );
		}

		public bool IsLoggedIn() {
			return Social.localUser.authenticated;
		}

		public bool IsCurrentWeekActive {
			get { return cacheWeek == CurrentWeek() && cache[(int)currentLeaderboard] != null; }
		}

		static int CurrentWeek() {
			DateTime now = DateTime.Now;
			// Year Y and week W give Y*100+W, so the value changes every Monday and across years.
			return now.Year * 100 + CultureInfo.InvariantCulture.Calendar.GetWeekOfYear( now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday );
		}

		static string LeaderboardId( LeaderboardType type ) {
			// Ids follow the enum name, such as "leaderboard_OneWay".
			return "leaderboard_" + type.ToString();
		}

		static string MultiplayerLeaderboardId( int stageId ) {
			return "leaderboard_multiplayer_" + stageId;
		}

		public void SetAchevment( AchievmentType type ) {
			Social.ReportProgress( "achievement_" + type.ToString(), 100.0, success => { } );
		}

		public void SetLeaderboard( LeaderboardType type, int score ) {
			Social.ReportScore( score, LeaderboardId( type ), success => { } );
		}

		public void SetLeaderboardMultiplayer( int stageId, float raceTime, int carId, int power ) {
			// Example: 62.5 s, power 45 and car 7 give 62500*10^7 + 4500 + 7 = 625000004507.
			// Fractional milliseconds are dropped, and decoding holds only while carId < 100 and
			// power*100 + carId < 10^7.
			long score = (long)( raceTime * 1000 ) * TimeFactor + power * PowerFactor + carId;
			Social.ReportScore( score, MultiplayerLeaderboardId( stageId ), success => { } );
		}

		public IEnumerator GetMultiplayerLeaderboards( int stageId ) {
			string id = MultiplayerLeaderboardId( stageId );
			Multiplayer.leaderboardMultiplayer = id;
			IScore[] scores = null;
			bool loaded = false;
			// The callback arrives later, so the coroutine polls each frame; a null result ends it
			// without setting an opponent.
			Social.LoadScores( id, result => { scores = result; loaded = true; } );
			while( !loaded ) {
				yield return null;
			}
			if( scores == null ) {
				yield break;
			}
			// int.MaxValue lets every other score qualify when the local player is not listed.
			int localRank = int.MaxValue;
			foreach( IScore score in scores ) {
				if( score.userID == Social.localUser.id ) {
					localRank = score.rank;
					Multiplayer.local.position = score.rank;
				}
			}
			IScore opponent = null;
			foreach( IScore score in scores ) {
				// Picks the closest rank above the player's own: with the local rank at 5 and
				// others at 1, 3, 4 and 7, rank 4 is chosen.
				if( score.userID != Social.localUser.id && score.rank < localRank && ( opponent == null || score.rank > opponent.rank ) ) {
					opponent = score;
				}
			}
			if( opponent == null ) {
				yield break;
			}
			// Reverses the packing: value/10^7 gives milliseconds, the rest over 100 gives power,
			// and the last two digits give the car id.
			int raceTimeMs = (int)( opponent.value / TimeFactor );
			MultiplayerUser user = new MultiplayerUser( null, (int)( opponent.value % TimeFactor / PowerFactor ), opponent.rank, null, null, 0, (int)( opponent.value % PowerFactor ) );
			user.raceTime = raceTimeMs / 1000f;
			user.setName( opponent.userID );
			Multiplayer.online = user;
		}

		public void ResetCache() {
			cache = new ILeaderboard[3];
			cacheWeek = -1;
		}

		public void RetrieveLeaderboards( LeaderboardType type ) {
			currentLeaderboard = type;
			if( !IsLoggedIn() ) {
				LeaderboardUI.instance.ShowReconnect();
				return;
			}
			ILeaderboard leaderboard = Social.CreateLeaderboard();
			leaderboard.id = LeaderboardId( type );
			leaderboard.userScope = UserScope.Global;
			leaderboard.timeScope = TimeScope.Week;
			// Ranks 1 through fieldsCount.
			leaderboard.range = new Range( 1, fieldsCount );
			LeaderboardUI.instance.Block( true );
			leaderboard.LoadScores( success => {
				// Unblocked before the success check, so a failure also frees the UI.
				LeaderboardUI.instance.Block( false );
				if( !success ) {
					LeaderboardUI.instance.ShowTimeout();
					return;
				}
				cache[(int)type] = leaderboard;
				cacheWeek = CurrentWeek();
				ShowLeaderboards( type );
			} );
		}

		public void ShowLeaderboards( LeaderboardType type ) {
			currentLeaderboard = type;
			ILeaderboard leaderboard = cache[(int)type];
			// A missing board or a stale week triggers a fetch, and its success callback calls
			// back here once the cache is fresh.
			if( leaderboard == null || cacheWeek != CurrentWeek() ) {
				RetrieveLeaderboards( type );
				return;
			}
			LeaderboardUI.instance.SelectPage( (int)type );
			for( int i = 0; i < leaderboard.scores.Length; i++ ) {
				IScore score = leaderboard.scores[i];
				// Values are cast to int for display.
				LeaderboardUI.instance.AddFieldToUpdate( i, score.userID, (int)score.value, score.rank, score.userID == Social.localUser.id );
			}
			LeaderboardUI.instance.ShowContainer();
		}

		public void OpenLeaderboards( LeaderboardType type ) {
			currentLeaderboard = type;
			Social.ShowLeaderboardUI();
		}

		public void OpenAchievments() {
			Social.ShowAchievementsUI();
		}

		public void NextLeaderboard() {
			// Steps through the three types in a cycle: 2 wraps to 0.
			ShowLeaderboards( (LeaderboardType)( ( (int)currentLeaderboard + 1 ) % cache.Length ) );
		}

		public void PreviousLeaderboard() {
			// Adding Length-1 keeps the modulo non-negative: from 0 this gives 2.
			ShowLeaderboards( (LeaderboardType)( ( (int)currentLeaderboard + cache.Length - 1 ) % cache.Length ) );
		}
	}
