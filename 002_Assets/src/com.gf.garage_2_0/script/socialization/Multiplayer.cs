/*
 * Finds an opponent for a multiplayer race and keeps both racers in static state that other code
 * reads: local for the player, online for the opponent, PinSettings for pin movement.
 * SearchPlayer() decides from the mode and stage whether to reuse an opponent already found, start
 * a new search or lock the stage. The private SearchPlayer(int) checks connectivity and login,
 * then starts the SearchPlayerIE coroutine on the Instance set in Awake. The coroutine builds the
 * local user, waits for the leaderboard request and falls back to a bot built from
 * InGameTSVManager tables. Results and failures go through the MultiplayerStage passed to
 * RegisterMultiplayerStage, so that call must come before a search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

	public class Multiplayer : MonoBehaviour {
		public static Multiplayer Instance;
		public static bool isStoryMode=true;
		static MultiplayerStage UI;
		public static float Distance;
		public static float DistancePercent;
		public static MultiplayerPin PinSettings;
		public static MultiplayerUser local;
		public static MultiplayerUser online;	
		public IEnumerator Search = null;
		/// <summary>
		/// Tier of the last SearchPlayer(int) call; RetrySearchPlayer reads its Value, so a search
		/// must have started before a retry.
		/// </summary>
		static int? lastTier = null;
		public static bool multiplayerAsynchronous = false;
		public static bool pause = false;
		public static string leaderboardMultiplayer;
		/// <summary>
		/// Set true when a search ends without a lookup (non-story mode) or once LoadFakePlayer has
		/// assigned a bot; cleared when a story-mode search begins.
		/// </summary>
		public static bool endSearch;
		public static bool tutorialOn=false;

		void Awake()
		{
			// The static entry points start and stop coroutines through Instance, so this
			// component must have awoken before any of them is called.
			Instance = this;
		}

		void OnEnable()
		{
		}

		private static void asynchronousOn()
		{
		}

		private static void asynchronousOff()
		{
		}

		public static void RegisterMultiplayerStage( MultiplayerStage ui ) {
			UI = ui;
		}

		public static void UnregisterMultiplayerStage() {
			UI = null;
		}

		public static void RetrySearchPlayer()
		{	
			if( !Global.isStoryMode ) {
				return;
			}
			SearchPlayer( lastTier.Value );
		}

		public static void SearchPlayer()
		{
			if( !KIllSwitch.multiplayerAvailable() ) {
				return;
			}

			// Any running search is stopped before the distance and leaderboard state is reset.
			StopSearchPlayer();

			Distance = 0;
			DistancePercent = 0;
			leaderboardMultiplayer = null;

			if( !isStoryMode ) {
                MultiplayerStage.Instance.Hide();
                MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
				endSearch=true;
				return;
			} else {
				endSearch=false;
				// Reuse case: the shown tier equals the next tier (current stage ID + 1, e.g.
				// stage 4 gives tier 5), multiplayer is enabled, the stage is unlocked and an
				// opponent exists. The button's touch handler is then invoked instead of searching
				// again.
				if( MultiplayerStage.SelectedTier == StageController.s_currentStageID + 1 && MultiplayerStage.EnableMultiplayer && stageAvailable() && online!=null) {
					ButtonMultiplayer.Instance.OnTouchUp();
				} else if( stageAvailable() ) {
					MultiplayerStage.RefreshUI();
					online	=	null;
					SearchPlayer( StageController.s_currentStageID + 1 );
				} else {
					MultiplayerStage.Instance.LockStage();
				}
				MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
			}
			
		}

		public static bool stageAvailable() {
			// A missing key returns the default -1, which counts as locked; for stage 3 the key is
			// "stage3".
			return PlayerPrefs.GetInt( "stage" + StageController.s_currentStageID, -1) != -1;
		}

		private static void SearchPlayer( int StageID ) {

			if( !KIllSwitch.multiplayerAvailable() ) {
				return;
			}
			lastTier = StageID;

			// Both users are cleared before the early returns, so an offline or unauthenticated
			// attempt leaves no old opponent behind.
			online	=	null;
			local	=	null;

			if( !Connectivity.IsInternetConnected() ) {
				UI.OfflineGame();
				return;
			}

			if( !GPSManager.instance.IsLoggedIn() ) {
				Debug.LogError("[Multiplayer] NoAuthenticated");
				UI.NoAuthorization();
				return;
			}

			// The enumerator is kept in Search so StopSearchPlayer and OnDisable can stop this
			// run.
			Instance.Search = Instance.SearchPlayerIE( StageID );
			Instance.StartCoroutine( Instance.Search );
		}

		public static void StopSearchPlayer() {
			if( Instance.Search != null ) {
				Instance.StopCoroutine( Instance.Search );
			}
		}

		void OnDisable()
		{
			StopSearchPlayer();
		}

		IEnumerator SearchPlayerIE( int StageID ) {
			if( !KIllSwitch.multiplayerAvailable() ) {
				yield break;
			}

			// Check car
			int Power = InGameTSVManager.instance.GetCarPower( GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed );
			local = new MultiplayerUser( "You", Power, null );
			string TimeMove, TurnSpeed;

			// Pins Settings
			InGameTSVManager.instance.GetPinMovement( 
			                   StageID,
			                   out TimeMove,
			                   out TurnSpeed
			                   );
			PinSettings = new MultiplayerPin( TimeMove, TurnSpeed );

			// Search players
			yield return StartCoroutine( GPSManager.instance.GetMultiplayerLeaderboards( StageID ) );
			// Runs only after the leaderboard request has finished; with no ready opponent, a 0.5
			// second pause precedes building a bot from the stage's tables.
			if(online == null || !online.isMultiplayerReady()) {
				yield return new WaitForSeconds(0.5f);
                LoadFakePlayer(StageID);
            }

            if (!online.isMultiplayerReady()) {
                UI.OfflineGame();
            }
            else if (Multiplayer.Instance != null && online != null)
            {
                // Exceptions thrown while showing the pair are swallowed, so the coroutine still
                // ends normally.
                try
                {
                    UI.ShowPlayer(local, online);
                }
                catch { }
            }
		}

		/// <summary>
		/// Builds a bot opponent for a daily quest; botId selects both the pin-movement row and the
		/// opponent row, and local power comes from the quest's car with speed 0. Unlike
		/// LoadFakePlayer, it leaves endSearch unchanged.
		/// </summary>
		public void LoadMultiplayerForDaily(int botId)
		{
			string TimeMove, TurnSpeed;
			InGameTSVManager.instance.GetPinMovement (botId, out TimeMove, out TurnSpeed);
			PinSettings = new MultiplayerPin( TimeMove, TurnSpeed );
			
			local	= new MultiplayerUser( "You", InGameTSVManager.instance.GetCarPower( DailyQuestsManager.GetDailyQuestMissionInfo().carIndex, 0 ), null );
			online 	= new MultiplayerUser();
			
			string speedBot, tipRandom,positionRandom;
			
			InGameTSVManager.instance.GetFirstMultiplayer( 
			                                              botId,
			                                              out online.carID, 
			                                              out online.power, 
			                                              out online.raceTime, 
			                                              out online.endRace,
			                                              out speedBot, 
			                                              out tipRandom,
			                                              out positionRandom
			                                              );
			
			string nameRandom, avatarRandom;
			
			// The tip value picks a bot template that yields range strings for the name and the
			// avatar, each resolved through RandomRange.
			InGameTSVManager.instance.GetMultiplayerBot( RandomRange( tipRandom ), out nameRandom, out avatarRandom );
			online.position = RandomRange( positionRandom );
			online.setName( InGameTSVManager.instance.GetMultiplayerName( RandomRange( nameRandom ) ) );		
			online.setAvatar( LoadAvatar( InGameTSVManager.instance.GetAvatarFileName( RandomRange( avatarRandom ) ) ) );
			online.crash 	= crashTimeConvert( speedBot );
			online.bot 		= true;
		}

		void LoadFakePlayer( int StageID )
		{
			string speedBot, tipRandom,positionRandom;
			// The bot is filled in a local variable and is assigned to online only at the end.
			MultiplayerUser user = new MultiplayerUser ();
			InGameTSVManager.instance.GetFirstMultiplayer ( 
			                                              StageID,
			                                              out user.carID, 
			                                              out user.power, 
			                                              out user.raceTime, 
			                                              out user.endRace,
			                                              out speedBot, 
			                                              out tipRandom,
			                                              out positionRandom
			                                              );
			string nameRandom, avatarRandom;
			
			InGameTSVManager.instance.GetMultiplayerBot ( RandomRange( tipRandom ), out nameRandom, out avatarRandom );
			user.position = RandomRange ( positionRandom );
			user.setName ( InGameTSVManager.instance.GetMultiplayerName ( RandomRange ( nameRandom ) ) );		
			user.setAvatar ( LoadAvatar ( InGameTSVManager.instance.GetAvatarFileName ( RandomRange ( avatarRandom ) ) ) );
			user.crash = crashTimeConvert ( speedBot );
			user.bot = true;
			online = user;
			endSearch=true;
		}

		private Sprite LoadAvatar( string name ) {
			Sprite[] sprites = Resources.LoadAll<Sprite>( "Avatar" );
			// Loads every sprite under Resources/Avatar on each call; SingleOrDefault gives null
			// when no sprite has the name and throws when more than one does.
			return sprites.Where( item => item.name == name ).SingleOrDefault();
		}

		public int[] crashTimeConvert( string crash ) {
			// Empty entries are kept, so "12;40" gives {12, 40}, while an empty or non-numeric
			// part, as in "12;", makes int.Parse throw.
			string[] parts = crash.Split( new string[] { ";" }, System.StringSplitOptions.None );
			return Array.ConvertAll( parts, s => int.Parse( s ) );
		}
		
		
		
		/// <summary>
		/// Two parts give UnityEngine.Random.Range(min, max) with max excluded, so "3;7" yields 3
		/// to 6; one value such as "5" yields 5; null yields null. Unparsable parts become 0
		/// through TryParse, and three or more parts, such as "1;2;3", fail as a whole and yield 0.
		/// </summary>
		public static int? RandomRange( string range ) {
			if( range == null ) {
				return null;
			}
			string[] parts = range.Split( new string[] { ";" }, System.StringSplitOptions.None );
			if( 2 == parts.Length ) {
				
				int min;
				int.TryParse( parts[ 0 ], out min );
				
				int max;
				int.TryParse( parts[ 1 ], out max );
				
				return UnityEngine.Random.Range( min, max );
			} else {
				int result;
				int.TryParse( range, out result );
				return result;
			}
		}
	
	}
