/*
 * Shows one camera at a time, switching to the next after the previous camera's duration in Time.
 * After the last camera it reactivates the first and schedules no further switch. Nothing runs
 * unless Cameras and Time have the same length.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{	
    public Camera [] Cameras;
    public float [] Time;

    public int index;

    private float [] RealTime;

    void Start()
    {
        if (Cameras.Length == Time.Length)
        {
            // RealTime holds running sums: Time {2, 3} gives {2, 5}. Only its first entry, which
            // equals Time[0], is read.
            RealTime = new float[Time.Length];

            float current = 0;
            for(int i = 0; i < Time.Length; i++)
            {
                current += Time[i];
                RealTime[i] = current;

                if (i > 0)
                {
                    Cameras[i].gameObject.SetActive(false);
                }
            }

            Invoke("SwitchCamera", RealTime[0]);
        }
    }

    void SwitchCamera()
    {
        Cameras[index].gameObject.SetActive(false);
        index++;

        // Wrapping back to camera 0 schedules no further Invoke, so the sequence plays once and
        // ends on the first camera.
        if (index == Cameras.Length)
        {
            index = 0;
            Cameras[index].gameObject.SetActive(true);
        }
        else
        {
            Cameras[index].gameObject.SetActive(true);

            if (index < Cameras.Length)
            {
                Invoke("SwitchCamera", Time[index]);
            }
        }
    }
}
