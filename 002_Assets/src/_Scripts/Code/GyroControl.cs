/*
 * Lazily created singleton that turns device tilt into a horizontal steering value from -1 to 1.
 * The first read of Instance spawns the component, Init picks the gyroscope or, failing that, the
 * accelerometer and sets the smoothing factor, and StartGyro runs a per-frame coroutine that
 * writes rawX and currentInput. When the gyroscope keeps reporting zero or unchanged gravity, the
 * gyro coroutine switches over to the accelerometer one.
 */
using System;
using UnityEngine;

public class GyroControl : MonoBehaviour
{

    static GyroControl instance;
    public static GyroControl Instance
    {
        get
        {
            if (instance == null)
            {
                Create();
            }

            return instance;
        }
    }

    static void Create()
    {
        instance = CreationHelper.SpawnScriptInstance<GyroControl>(null);
        instance.Init();
        instance.StartGyro();
    }

    private Gyroscope gyro;
    private bool deviceHasGyro;
    private bool deviceHasAccel;
    private readonly float accelerometerUpdateInterval = 1.0f / 60.0f;
    private float lowPassKernelWidthInSeconds = 0.1f;
    private float lowPassFilterFactor = 1f;
    private Vector3 filteredAccelValue;

    private bool logState = true;

    /*	GYROSCOPE		*/
    public float currentInput = 0;
    public float rawX = 0;

    public float xLimit = 0.45f; //конечная точка влево и вправо

    public void Init()
    {
        // The assignments inside the conditions mean deviceHasAccel stays false whenever a
        // gyroscope is present.
        if (deviceHasGyro = SystemInfo.supportsGyroscope)
        {
            gyro = Input.gyro;
            gyro.updateInterval = accelerometerUpdateInterval;
            gyro.enabled = true;
            // With a 1/60 s interval and a 0.1 s kernel the factor is about 0.167, so each frame
            // moves the filtered value a sixth of the way toward the new reading.
            lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
            if (logState) { }
        }
        else if (deviceHasAccel = SystemInfo.supportsAccelerometer)
        {
            lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
            if (logState) { }
        }
    }

    public void StartGyro()
    {
        if (deviceHasGyro)
            RestartCoroutine("GetGyroState");
        else if (deviceHasAccel)
            RestartCoroutine("GetAccelState");
    }

    public void StopGyro()
    {
        StopAllCoroutines();
        if (deviceHasGyro) gyro.enabled = false;
    }

    private System.Collections.IEnumerator GetGyroState()
    {
        gyro.enabled = true;
        int skipFrame = 5;

        yield return null;

        Vector3 prevInput = gyro.gravity;
        Vector3 input = prevInput;
        while (true)
        {
            input = gyro.gravity;
            if (input.Equals(Vector3.zero) || input.Equals(prevInput))
                skipFrame--;

            if (skipFrame <= 0)
            {
                deviceHasGyro = false;
                if (deviceHasAccel = SystemInfo.supportsAccelerometer)
                {
                    lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
                    RestartCoroutine("GetAccelState");
                    yield break;
                }
            }

            rawX = input.x;
            // Clamping to xLimit and then dividing by it maps tilt to -1..1: rawX 0.3 gives
            // 0.3/0.45 ≈ 0.67, and 0.6 clamps to 1.
            currentInput = Mathf.Clamp(rawX, -xLimit, xLimit) / xLimit;

            yield return null;
        }
    }

    private System.Collections.IEnumerator GetAccelState()
    {
        filteredAccelValue = Input.acceleration;
        yield return null;
        while (true)
        {
            rawX = Input.acceleration.x;
            filteredAccelValue = Vector3.Lerp(filteredAccelValue, new Vector3(rawX, 0, 0), lowPassFilterFactor);
            currentInput = Mathf.Clamp(filteredAccelValue.x, -xLimit, xLimit) / xLimit;

            yield return null;
        }
    }

    private void RestartCoroutine(string funcName)
    {
        // Stopping first by the same name keeps only one copy of the coroutine running.
        StopCoroutine(funcName);
        StartCoroutine(funcName);
    }



}
