/*
 * Keeps a static reference to this object's camera on enable, so other code can read or set its
 * far clip plane. Until then, setting does nothing and reading returns 0.
 */
using UnityEngine;

public class TrafficCamera : MonoBehaviour {

    private static Camera s_Camera;

    void OnEnable()
    {
        s_Camera = GetComponent<Camera>();
    }

    public static void SetFarClipPlane(float distance)
    {
        if (s_Camera == null)
        {
            return;
        }

        if (s_Camera.farClipPlane == distance)
        {
            return;
        }

        s_Camera.farClipPlane = distance;
    }

    public static float GetFarClipPlane()
    {
        if (s_Camera == null)
        {
            return 0.0f;
        }

        return s_Camera.farClipPlane;
    }
}
