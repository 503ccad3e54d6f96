using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Monobehaviour for implementing the one wheel driving functionality.
/// </summary>
public class OneWheelDrivingButton : GameBoolButton
{
	[SerializeField]
	private SpriteRenderer _Icon;
	[SerializeField]
	private Color _ActiveColor;
	[SerializeField]
	private Color _InactiveColor;

	[SerializeField]
	private float _ActivationSpeed = 100.0f;

	[SerializeField]
	private float _StandingTime = 2.0f;
	[SerializeField]
	private float _ReactivationTime = 5.0f;

	[SerializeField]
	private MeshRenderer _CooldownIndicator;
	[SerializeField]
	private TextMesh _CooldownTimer;

    //input's influence on brakng
	public static float s_BrakeMod = 0.5f;
    public static float s_TurnMod = 0.5f;
    
    public static float s_OneWheelSpeedingScoreMod = 1.0f;
    public static float s_OneWheelNearMissScoreMod = 1.0f;
    public static float s_OneWheelWrongWayScoreMod = 1.0f;

    float _LastSpeedingTime = 0.0f;
    float _LastWrongWayTime = 0.0f;
    int _LastNearMissScore = 0;

	public static int s_CashDistanceTravelled = 10;
	public static int s_CashWrongWayDriving = 10;
	public static int s_CashNearMisses = 10;
	public static int s_CashSpeeding = 10;

	public static float s_DistanceTravelledOnce
	{
		get
		{
			return (GameController.instance.playerObj.transform.position.x - s_LastPosition)/1.33f;
		}
	}

	private static bool _IsActive = true;

	private static float duration;
	private static float timer;
	private static Action _OnCountDownFinished;

	/// <summary>
	/// The position from where the car has started using its one wheel driving functionality.
	/// </summary>
	public static float s_LastPosition;

	/// <summary>
	/// The distance travelled with skill.
	/// </summary>
	public static float s_DistanceTravelled;

	/// <summary>
	/// The total time spent driving the wrong way.
	/// </summary>
	public static float s_WrongWayTime;
	/// <summary>
	/// The total time spend speeding.
	/// </summary>
	public static float s_SpeedingTime;
	/// <summary>
	/// The total number of near misses.
	/// </summary>
	public static int s_NearMisses;
	public static int s_NearMissScore;

    //	used to display/update correct illumination on the GUI
    private static bool _IsOnOneWheel = false;

	/// <summary>
	/// Gets a value indicating whether the player car is driving on one wheel.
	/// </summary>
	/// <value><c>true</c> if the car is on one wheel; otherwise, <c>false</c>.</value>
	public static bool IsOnOneWheel { get { return _IsOnOneWheel; } }

	/// <summary>
	/// Returns the total cash for all mission performed.
	/// </summary>
	/// <value>The total cash earned by the player in this game session.</value>
	public static int TotalMoney
	{
		get
		{
			return Mathf.RoundToInt(s_DistanceTravelled / s_CashDistanceTravelled + s_NearMisses * s_CashNearMisses + s_SpeedingTime * s_CashSpeeding + s_WrongWayTime * s_CashWrongWayDriving);
		}
	}

	/// <summary>
	/// Raises the touch down event.
	/// </summary>
	/// <param name="touchPos">Touch position.</param>
	public override void OnTouchDown (Vector3 touchPos)
	{
		base.OnTouchDown (touchPos);
		Activate();
	}

	void OnEnable()
	{
		StartCoroutine ("CountDown", true);
	}

	/// <summary>
	/// Deactivate the one wheel driving ability, causing the vehicle to lower onto its nmal four wheels.
	/// Also starts the reactivation timer, which makes sure the ability can be enabled again only after 
	/// a specific time.
	/// </summary>
	public void Deactivate()
	{
		if (!_IsOnOneWheel)
			return;

		GameController.instance.playerObj._Animator.SetBool("Stand", false);
        GameController.instance.carCamera.Stand(false);

        _IsOnOneWheel = false;

		s_DistanceTravelled += (GameController.instance.playerObj.transform.position.x - s_LastPosition)/1.33f;

		StopAllCoroutines (); //	stop countdown

		timer = _ReactivationTime;
		duration = timer;
		_OnCountDownFinished = null;
		StartCoroutine ("CountDown", true);

        CancelInvoke("ShowPoints");

        Invoke("Reactivate", _ReactivationTime);
	}

    public static void ResetTimer()
    {
        timer = 0;
        _IsActive = true;
        _IsOnOneWheel = false;
        _OnCountDownFinished = null;
    }

    public void ResetValues()
    {
        s_DistanceTravelled = 0.0f;
        s_SpeedingTime = 0.0f;
        s_WrongWayTime = 0.0f;
        s_NearMisses = 0;
        s_NearMissScore = 0;
    }

	// Use this for initialization
	void Start ()
	{
		_ActivationSpeed = InGameTSVManager.instance.OneWheelMinimalSpeed;
		_StandingTime = InGameTSVManager.instance.OneWheelDuration;
		_ReactivationTime = InGameTSVManager.instance.OneWheelCooldown;
		s_OneWheelSpeedingScoreMod = InGameTSVManager.instance.OneWheelSpeedingScoreMod;
		s_OneWheelNearMissScoreMod = InGameTSVManager.instance.OneWheelNearMissScoreMod;
		s_OneWheelWrongWayScoreMod = InGameTSVManager.instance.OneWheelWrongWayScoreMod;
		s_CashDistanceTravelled = InGameTSVManager.instance.OneWheelCashDistance;
		s_CashWrongWayDriving = InGameTSVManager.instance.OneWheelCashWrongWay;
		s_CashNearMisses = InGameTSVManager.instance.OneWheelCashNearMiss;
		s_CashSpeeding = InGameTSVManager.instance.OneWheelCashFast;

		s_BrakeMod = InGameTSVManager.instance.OneWheelBrakingMod;
		s_TurnMod = InGameTSVManager.instance.OneWheelTurnMod;

        ResetValues();
        ResetTimer();
	}

	// Update is called once per frame
	void Update ()
	{
        if(GameController.instance == null)
        {
            return;
        }

		SetActive(GameController.instance.playerObj.isMoving &&  GameController.instance.playerObj.currentSpeed > _ActivationSpeed);
        
		if(Input.GetKeyDown(KeyCode.N))
		{
			Activate();
		}
	}
	void SetActive(bool active)
	{
		if (_IsActive == active)
			return;

		if (_IsOnOneWheel)
			return;

		if (IsInvoking("Reactivate"))
			return;

		_IsActive = active;
		_Icon.color = active ? _ActiveColor : _InactiveColor;
	}
	void Activate ()
	{
		if (!_IsActive)
			return;
		
        GameController.instance.playerObj._Animator.SetBool ("Stand", true);
        GameController.instance.carCamera.Stand(true);
        _IsOnOneWheel = true;

		s_LastPosition = GameController.instance.playerObj.transform.position.x;

		_IsActive = false;
		_Icon.color = _InactiveColor;

		timer = _StandingTime;
		duration = timer;
		_OnCountDownFinished = Deactivate;

		StartCoroutine ("CountDown", false);

		_LastSpeedingTime = s_SpeedingTime;
		_LastWrongWayTime = s_WrongWayTime;
		_LastNearMissScore = s_NearMissScore;

		InvokeRepeating ("ShowPoints", 0.5f, 0.5f);
	}

	IEnumerator CountDown(bool showTimer = true)
	{
		_CooldownIndicator.enabled = true;

		float decline = 1.0f;
		while (timer > 0.0f)
		{
			if(GameController.instance.isPaused == false)
			{
				_CooldownIndicator.material.SetFloat("_Cutoff", Mathf.InverseLerp(0.0f, 1.0f, decline));

				timer -= Time.deltaTime;
				decline = timer / duration;

				_CooldownTimer.text = showTimer ? Mathf.CeilToInt(timer).ToString() : string.Empty;
			}
			

			yield return null;
		}

		_CooldownIndicator.enabled = false;
		_CooldownTimer.text = string.Empty;
		if (_OnCountDownFinished != null)
		{
			_OnCountDownFinished ();
			_OnCountDownFinished = null;
		}
	}

	void Reactivate()
	{
		_IsActive = true;
		_Icon.color = _ActiveColor;
	}

	private void ShowPoints()
	{
		

		float changeInSpeedingTime = s_SpeedingTime - _LastSpeedingTime;
		float changeInWrongWayTime = s_WrongWayTime - _LastWrongWayTime;
		int changeInNearMissesScore = s_NearMissScore - _LastNearMissScore;

		int newPointsEarned = Mathf.RoundToInt((changeInSpeedingTime * (s_OneWheelSpeedingScoreMod)) + (changeInWrongWayTime * (s_OneWheelWrongWayScoreMod)) + changeInNearMissesScore);

		if(newPointsEarned > 100)
		{
            GameInterface.instance.ShowFloatingText(Vector3.zero, newPointsEarned, true, _ActiveColor);
		}

		_LastSpeedingTime = s_SpeedingTime;
		_LastWrongWayTime = s_WrongWayTime;
		_LastNearMissScore = s_NearMissScore;
	}
}
