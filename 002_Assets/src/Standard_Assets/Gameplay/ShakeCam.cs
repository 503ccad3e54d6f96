/*
 * Adds per-frame camera noise around the local pose recorded in Awake. LateUpdate rebuilds the
 * pose from that start each frame, so offsets never pile up, and None puts the start pose back.
 */
using UnityEngine;

public class ShakeCam : MonoBehaviour
{
    public enum NoiseType
    {
        None,
        Dual
    }

    public NoiseType type = NoiseType.None;
    public Vector3 positionShakeRange;
    public Vector3 rotationShakeRange;

    private Vector3 startPosition;
    private Vector3 startRotation;

    void Awake()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localEulerAngles;
    }

    // Dual: noise on both position and rotation, within their ranges
    void LateUpdate()
    {
        if (type == NoiseType.None)
        {
            transform.localPosition = startPosition;
            transform.localEulerAngles = startRotation;
            return;
        }
        // Per-axis scaling keeps each axis within its range; e.g. range (0.2, 0, 0) moves only x,
        // within ±0.2.
        transform.localPosition = startPosition + Vector3.Scale(Random.insideUnitSphere, positionShakeRange);
        transform.localEulerAngles = startRotation + Vector3.Scale(Random.insideUnitSphere, rotationShakeRange);
    }
}
