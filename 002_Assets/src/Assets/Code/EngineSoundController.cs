/*
 * Maps engine RPM onto a looping AudioSource's pitch and loudness. SetVolume sets a master volume
 * that SetRPM then scales, and Awake publishes the latest instance through a static field.
 */
using UnityEngine;

public class EngineSoundController : MonoBehaviour
{
    public static EngineSoundController instance;

    public AudioSource engineSource;

    public float minRPM = 1000f;
    public float maxRPM = 6000f;
    public float minPitch = 0.5f;
    public float maxPitch = 2f;
    [Range(0f, 1f)]
    public float idleVolume = 0.6f;

    private float volume = 1f;

    void Awake()
    {
        instance = this;
    }

    public void SetVolume(float value)
    {
        volume = value;
        engineSource.volume = volume;
    }

    // higher RPM plays the engine higher and louder
    public void SetRPM(float rpm)
    {
        // t is clamped to 0..1; e.g. 3500 RPM with the defaults gives t 0.5, pitch 1.25 and volume
        // 0.8 of master.
        float t = Mathf.InverseLerp(minRPM, maxRPM, rpm);
        engineSource.pitch = Mathf.Lerp(minPitch, maxPitch, t);
        engineSource.volume = volume * Mathf.Lerp(idleVolume, 1f, t);
    }

    public void StartEngine(float rpm)
    {
        SetRPM(rpm);
        engineSource.loop = true;
        engineSource.Play();
    }

    public void StopEngine()
    {
        engineSource.Stop();
    }
}
