/*
 * Drives the player's chase camera. StartCamera loads per-car tuning, parents the camera to the
 * player's camera holder and sets up ShakeCam. After that, Accelerate and Turn offset and tilt the
 * camera each time they are called, and shake grows with speed. Stand runs a coroutine that blends
 * the local position between cameraDeltaStarting and cameraDelta along curve. Crash plays a named
 * crash animation and schedules a landing sound. Start switches police light flares on for daily
 * races and makes the camera the curved-world pivot.
 */
using UnityEngine;
using System.Collections;
using VacuumShaders.CurvedWorld;

public class CarCamera : MonoBehaviour
{
    public enum CrashDirection
    {
        Crash_Right,
        Crash_Left
    }

    [SerializeField]
    private Animation _Animation;

    /// <summary>
    /// These defaults stay in effect only until StartCamera replaces them with the values for the
    /// current car.
    /// </summary>
    private float _MaxAngle = 5f;

    private float _CameraTurnMovement = 0.1f;

    private float _CameraAccelerationMovement = 0.1f;
    private float _CameraBrakingMovement = 0.1f;

    public AnimationCurve curve;

    [SerializeField]
    private AnimationCurve _TurnRotation;

    public Vector3 cameraDelta;
    public Vector3 cameraDeltaStarting;
    public Vector3 cameraRotationStarting;

    [SerializeField]
    [Range(1.0f, 20.0f)]
    private float _MaxShakeRotation = 5f;

    [SerializeField]
    [Range(0.0f, 5f)]
    private float _MaxShakePosition = 0.15f;

    [SerializeField]
    private float _CrashLAndingDelay = 1.35f;

    /// <summary>
    /// This holds the progress of the stand blend between 0 and 1. It persists between Stand calls,
    /// so a reversal continues from the current point.
    /// </summary>
    private float currentEvaluation = 0.0f;
    private ShakeCam shakeCam;
    private bool standing = false;

    private GameObject _PoliceLights;

    private void Awake()
    {
        // This requires a child named PoliceLightFlares. Without it, Awake fails.
        _PoliceLights = transform.FindChild("PoliceLightFlares").gameObject;
    }

    private void Start()
    {
        // When the daily update switch is on, the lights show only in a daily race whose mission
        // car id is "Police". Otherwise they show in any daily race.
        if(KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
            _PoliceLights.SetActive(DailyQuestsManager.GetDailyQuestMissionInfo().carId == "Police");
        else
            _PoliceLights.SetActive(Global.playModeType == Global.PlayModeType.daily_race);

        if (CurveWorldManager.Instance != null)
        {
            CurveWorldManager.Instance.SetPivotPoint(transform);
        }
    }

    [System.NonSerialized]
    public Transform targetTrans;

    [System.NonSerialized]
    public float speed = 0.2f;

    public void SetStartValues()
    {
        if (targetTrans != null)
        {
            // The X Euler angle comes from cameraDeltaStarting.z. The position keeps world Z at 0.
            gameObject.transform.eulerAngles = new Vector3(cameraDeltaStarting.z, 90, 0);
            transform.position = new Vector3(targetTrans.position.x + cameraDeltaStarting.x, targetTrans.position.y + cameraDeltaStarting.y, 0.0f);
        }
    }

    public void StartCamera()
    {
        // The player object must exist. Crash and ShakeCam use this reference, so StartCamera has
        // to run before them.
        shakeCam = GameController.instance.playerObj.cameraHolder.GetComponent<ShakeCam>();

        _MaxAngle = InGameTSVManager.instance.CameraMaxAngle(PlayerCarControl.carID);
        _CameraTurnMovement = InGameTSVManager.instance.CameraTurnMove(PlayerCarControl.carID);
        _CameraAccelerationMovement = InGameTSVManager.instance.CameraAccelerationMove(PlayerCarControl.carID);
        _CameraBrakingMovement = InGameTSVManager.instance.CameraBrakingMove(PlayerCarControl.carID);
        shakeCam.rotationShakeRange = Vector3.one;
        shakeCam.positionShakeRange = Vector3.zero;
        transform.SetParent(GameController.instance.playerObj.cameraHolder);
        transform.localPosition = cameraDeltaStarting;
        transform.localEulerAngles = cameraRotationStarting;

        shakeCam.type = ShakeCam.NoiseType.Dual;
    }

    public void Stand(bool stand)
    {
        if (stand == standing)
        {
            return;
        }

        // This stops any blend still in progress (and any other coroutine on this component)
        // before starting the blend in the new direction.
        StopAllCoroutines();
        StartCoroutine("Standing", stand);
        standing = stand;
    }

    public void Accelerate(float acceleration)
    {
        if (OneWheelDrivingButton.IsOnOneWheel)
        {
            return;
        }

        Vector3 position = transform.localPosition;
        // Forward acceleration and braking use separate factors. For example, 0.5 × 0.1 puts the
        // camera 0.05 forward. A negative value with a positive braking factor moves it back.
        position.z = acceleration * (acceleration > 0 ? _CameraAccelerationMovement : _CameraBrakingMovement);
        transform.localPosition = position;

        if (shakeCam == null)
        {
            return;
        }

        // Shake scales with speed. For example, a speed ratio of 0.5 gives 0.5 × 5 = 2.5 rotation
        // range on each axis.
        float value = GameController.instance.playerObj.SpeedRatio * _MaxShakeRotation;
        shakeCam.rotationShakeRange = new Vector3(value, value, value);

        value = GameController.instance.playerObj.SpeedRatio * _MaxShakePosition;
        shakeCam.positionShakeRange = new Vector3(value, value, value);
    }

    public void Turn(float turn)
    {
        Vector3 rotation = transform.localEulerAngles;
        // The roll is turn × max angle × the turn curve at the current speed ratio. It applies
        // even on one wheel, while the sideways shift below does not.
        float baseRotation = _MaxAngle * _TurnRotation.Evaluate(GameController.instance.playerObj.SpeedRatio);
        rotation.z = turn * baseRotation;
        transform.localEulerAngles = rotation;

        if (OneWheelDrivingButton.IsOnOneWheel)
        {
            return;
        }

        Vector3 position = transform.localPosition;
        position.x = turn * _CameraTurnMovement;
        transform.localPosition = position;
    }

    public void Crash(CrashDirection direction = CrashDirection.Crash_Right)
    {
        // While a crash animation is playing, further crash calls are ignored, so the sounds and
        // animation do not restart.
        if (_Animation.isPlaying)
        {
            return;
        }
        SoundManager.instance.StopHornSound();
        SoundManager.instance.PlayCrashSound();
        EngineSoundController.instance.StopEngine();
        shakeCam.type = ShakeCam.NoiseType.None;
        // The animation clip name must match the enum name, either Crash_Right or Crash_Left.
        _Animation.Play(direction.ToString());

        // The landing sound is timed to follow the crash by _CrashLAndingDelay seconds (1.35 by
        // default).
        Invoke("PlayCrashLandingSound", _CrashLAndingDelay);
    }

    private void PlayCrashLandingSound()
    {
        SoundManager.instance.PlayCrashLandingSound();
    }

    public void StopAnimation()
    {
        _Animation.Stop();
    }

    private IEnumerator Standing(bool stand)
    {
        while (true)
        {
            // While the game is paused, the blend waits without advancing.
            if (GameController.instance.isPaused)
            {
                yield return null;
                continue;
            }

            if (stand)
            {
                // A full blend up takes 1.5 seconds. The way down is slightly faster, at about
                // 1.333 seconds.
                currentEvaluation += Time.deltaTime / 1.5f;
            }
            else
            {
                currentEvaluation -= Time.deltaTime / 1.333f;
            }

            // The loop ends once progress leaves 0 to 1. The position from the last in-range frame
            // is kept.
            if(currentEvaluation > 1.0f || currentEvaluation < 0.0f)
            {
                break;
            }
            var scalar = curve.Evaluate(currentEvaluation);
            transform.localPosition = Vector3.Lerp(cameraDeltaStarting, cameraDelta, scalar);
            yield return null;
        }
        // Clamping lets the next blend start exactly at the end it reached.
        currentEvaluation = Mathf.Clamp01(currentEvaluation);
    }
}
