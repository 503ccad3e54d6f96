// Stand-in for Unity's Input, Touch and Gyroscope (engine not available here): no device; the Host or a test
// sets the plain values the game reads (touches, mousePosition, keysDown, acceleration, gyro.gravity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
        public float updateInterval;
        public Vector3 gravity;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static Gyroscope gyro = new Gyroscope();
        // Keys held down: GetKeyDown answers true while a key is in this set.
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Unity's GetKeyDown is true only in the frame of the press.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
    }
}
