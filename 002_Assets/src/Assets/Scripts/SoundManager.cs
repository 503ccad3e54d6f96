/*
 * A central audio player that survives scene loads and is reached through the static instance
 * field. Start creates one AudioSource per sound on this object, assigns clips and looping, then
 * applies the music and sound levels saved in PlayerPrefs. Each source's volume is the global
 * music or sound level multiplied by that clip's own inspector volume. SetMusicVolume and
 * SetSoundVolume recompute these, and Update repeats the work every frame while changeValues is
 * set. The sources are null until Start runs, so Play and volume calls made before then throw.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake without checking for an existing instance, so callers reach whichever
	/// SoundManager woke last.
	/// </summary>
	public static SoundManager instance;
	
	public AudioClip menuMusic,
		buttonSound,
		hornSound,
    	collisionSound,
		crashSound,
		doubleHornSound,
		policeSound,
		coinSound,
		coin2Sound,
		wheelSpinSound,
		crashLandingSound;

	public AudioClip[] gamePlayMusicAudioClips;
	public AudioClip[] overtakeSounds;
	public AudioClip[] sharpTurnSounds;

	public bool changeValues;
	/// <summary>
	/// Per-clip multipliers applied on top of the global level; for example, a sound level of 0.5
	/// with hornVolume 1.2 gives the horn source a volume of 0.6.
	/// </summary>
	[Range(0f,2f)]
	public float menuVolume,
		buttonVolume,
		hornVolume,
		collisionVolume, crashVolume, doubleHornVolume, coinVolume, gamePlayVolume, overtakeVolume, sharpTurnVolume, coin2Volume, wheelSpinVolume, crashLandingVolume;
	
	AudioSource menuMusicSource, 
		buttonSoundSource, 
		hornAudioSource,
		collisionAudioSource,
		crashAudioSource,
		doubleHornAudioSource,
		overtakeAudioSource,
		sharpTurnAudioSource,
		coinAudioSource,
		gameMusicSource,
		coin2AudioSource,
		wheelSpinSource,
		crashLandingSource;

	/// <summary>
	/// Replaced in Start by a random starting position in the gameplay music list.
	/// </summary>
	int gamePlayMusicIndex = -1;
	
	float musicVolume, 
		soundVolume;

	/// <summary>
	/// Both rotation indices start at -1 so that the first pre-increment selects element 0.
	/// </summary>
	int overtakeSoundIndex = -1;
	int sharpTurnSoundIndex = -1;
	const string eventName = "V8";
	
	void Awake()
	{
		instance = this;
		
		DontDestroyOnLoad(gameObject);
	}

	void Start () 
	{	
		// Both levels default to 0.5 when nothing has been saved.
		musicVolume = PlayerPrefs.GetFloat("musicValue", 0.5f);
		soundVolume = PlayerPrefs.GetFloat("soundValue", 0.5f);
		
		menuMusicSource = gameObject.AddComponent<AudioSource> ();
		menuMusicSource.clip = menuMusic;
		menuMusicSource.loop = true;
			
		buttonSoundSource = gameObject.AddComponent<AudioSource> ();
		buttonSoundSource.clip = buttonSound;
		buttonSoundSource.loop = false;
			
		hornAudioSource = gameObject.AddComponent<AudioSource>();
		hornAudioSource.clip = hornSound;
		hornAudioSource.loop = true;
		
		collisionAudioSource = gameObject.AddComponent<AudioSource>();
		collisionAudioSource.clip = collisionSound;
		collisionAudioSource.loop = false;
		
		crashAudioSource = gameObject.AddComponent<AudioSource>();
		crashAudioSource.clip = crashSound;
		crashAudioSource.loop = false;
		
		doubleHornAudioSource = gameObject.AddComponent<AudioSource>();
		doubleHornAudioSource.clip = doubleHornSound;
		doubleHornAudioSource.loop = false;
		
		overtakeAudioSource = gameObject.AddComponent<AudioSource>();
		// Indexing element 0 here, and at the music list below, requires each of these arrays to
		// hold at least one clip.
		overtakeAudioSource.clip = overtakeSounds[0];
		overtakeAudioSource.loop = false;
		
		sharpTurnAudioSource = gameObject.AddComponent<AudioSource>();
		sharpTurnAudioSource.clip = sharpTurnSounds[0];
		sharpTurnAudioSource.loop = false;
		
		coinAudioSource = gameObject.AddComponent<AudioSource>();
		coinAudioSource.clip = coinSound;
		coinAudioSource.loop = false;

		coin2AudioSource = gameObject.AddComponent<AudioSource>();
		coin2AudioSource.clip = coin2Sound;
		coin2AudioSource.loop = false;

		// The int overload of Random.Range excludes its upper bound, so this yields 0 through
		// Length-1. The clip assigned just below is replaced on the first PlayGamePlayMusic call.
		gamePlayMusicIndex = Random.Range(0, gamePlayMusicAudioClips.Length);
		gameMusicSource = gameObject.AddComponent<AudioSource>();
		gameMusicSource.clip = gamePlayMusicAudioClips[0];
		gameMusicSource.loop = true;

		wheelSpinSource = gameObject.AddComponent<AudioSource>();
		wheelSpinSource.clip = wheelSpinSound;
		wheelSpinSource.loop = false;

		crashLandingSource = gameObject.AddComponent<AudioSource>();
		crashLandingSource.clip = crashLandingSound;
		crashLandingSource.loop = false;

		// Apply music and sound values after initial configuration
		SetMusicVolume(PlayerPrefs.GetFloat("musicValue", 0.5f));
		SetSoundVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));
	}
	
	/// <summary>
	/// Stores the new global sound level and rescales every effect source; the two music sources
	/// are handled by SetMusicVolume.
	/// </summary>
	public void SetSoundVolume(float volume)
	{
		soundVolume = volume;
		
		buttonSoundSource.volume = soundVolume * buttonVolume;
		hornAudioSource.volume = soundVolume * hornVolume;
		collisionAudioSource.volume = soundVolume * collisionVolume;
		crashAudioSource.volume = soundVolume * crashVolume;
		doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
		overtakeAudioSource.volume = soundVolume * overtakeVolume;
		sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
		coinAudioSource.volume = soundVolume * coinVolume;
		coin2AudioSource.volume = soundVolume * coin2Volume;
		wheelSpinSource.volume = soundVolume * wheelSpinVolume;
		crashLandingSource.volume = soundVolume * crashLandingVolume;
	}
	
	public void SetMusicVolume(float volume)
	{
		musicVolume = volume;
		
		menuMusicSource.volume = musicVolume * menuVolume;
		gameMusicSource.volume = musicVolume * gamePlayVolume;
	}
	
	/// <summary>
	/// While changeValues is on, volumes are reapplied every frame, so multiplier edits made in the
	/// inspector are heard immediately.
	/// </summary>
	void Update()
	{
		// test
		if (changeValues)
		{
			menuMusicSource.volume = musicVolume * menuVolume;
			buttonSoundSource.volume = soundVolume * buttonVolume;
			hornAudioSource.volume = soundVolume * hornVolume;
			collisionAudioSource.volume = soundVolume * collisionVolume;
			crashAudioSource.volume = soundVolume * crashVolume;
			doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
			overtakeAudioSource.volume = soundVolume * overtakeVolume;
			sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
			coinAudioSource.volume = soundVolume * coinVolume;
			gameMusicSource.volume = musicVolume * gamePlayVolume;
			coin2AudioSource.volume = soundVolume * coin2Volume;
			crashLandingSource.volume = soundVolume * crashLandingVolume;
		}
	}
	
	public void PlayMenuMusic()
	{
		if (!menuMusicSource.isPlaying)
		{
			menuMusicSource.Play();
		}
	}
	public void StopMenuMusic()
	{
		menuMusicSource.Stop();
	}
	public void PlayGamePlayMusic()
	{
		// Gameplay music starts only when menu music is not playing.
		if (!menuMusicSource.isPlaying)
		{
			// The post-increment plays the current index and then advances it, cycling through the
			// list; with 3 clips and a random start of 2, successive calls play clips 2, 0, 1.
			gameMusicSource.clip = gamePlayMusicAudioClips[(gamePlayMusicIndex++) % gamePlayMusicAudioClips.Length];
			gameMusicSource.Play();
		}
	}
	public void StopGamePlayMusic()
	{
		gameMusicSource.Stop();
	}
	public void PlayButtonSound()
	{
		buttonSoundSource.Play();
	}
	public void PlayCollisionSound()
	{
		collisionAudioSource.Play();
	}
	public void PlayCrashLandingSound()
	{
		crashLandingSource.Play();
	}
	public void PlayHornSound()
	{
		// slomalo zvuk, preimenuvano je v nemenenoto ime, samo za da ne trqbva da se pishy drug kod
		if (Global.playModeType != Global.PlayModeType.daily_race)
		{
			hornAudioSource.Stop();
			return;
		}
		// When this switch is set, only the last car in CarsData may sound the siren in the daily
		// mission.
		if (KIllSwitch.dailyUpdate)
		{
			if (GameController.instance.dailyQuestMissionInfo.carIndex != (CarsData.instance.cars.Length - 1))
			{
				hornAudioSource.Stop();	
				return;
			}
		}
		// Overwrites the hornSound clip set in Start. Because this source loops, the siren
		// continues until StopHornSound is called.
		hornAudioSource.clip = policeSound;
		hornAudioSource.time = 0;
		hornAudioSource.Play();
		
	}
	public void StopHornSound()
	{
		hornAudioSource.Stop();
	}
	public void PlayCrashSound()
	{
		crashAudioSource.Play();
	}
	public void PlayDoubleHornSound()
	{
		doubleHornAudioSource.Play();
	}
	public void PlayOvertakeSound()
	{
		// Rotates through overtakeSounds on every call and restarts the source even if a clip is
		// still playing.
		overtakeAudioSource.clip = overtakeSounds[(++overtakeSoundIndex) % overtakeSounds.Length];
		overtakeAudioSource.Play();
	}
	public void PlaySharpTurnSound()
	{
		// While a sharp-turn clip is playing, further calls are ignored and do not advance the
		// rotation.
		if (!sharpTurnAudioSource.isPlaying)
		{
			sharpTurnAudioSource.clip = sharpTurnSounds[(++sharpTurnSoundIndex) % sharpTurnSounds.Length];
			sharpTurnAudioSource.Play();
		}
	}
	public void PlayCoinSound()
	{
		coinAudioSource.Play();
	}
	public void PlayCoin2Sound()
	{
		coin2AudioSource.Play();
	}
	/// <summary>
	/// Returns the clip's length in seconds, whether or not it is playing.
	/// </summary>
	public float GetCoinSoundLength()
	{
		return coinSound.length;
	}
	public void PlayWheelSpinSound()
	{
		wheelSpinSource.Play();
	}
	public void PlayBrakeSound()
	{
		// Uses fixed element 1, so sharpTurnSounds needs at least two clips. It interrupts any
		// sharp-turn sound, and PlaySharpTurnSound then waits until this one finishes.
		sharpTurnAudioSource.clip = sharpTurnSounds[1];
		sharpTurnAudioSource.Play();
	}

}
