// Stand-in for Unity's immediate-mode GUI (engine not available here): nothing is drawn; a button answers true
// while a test holds its label in GUI.pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle { }

    public static class GUI
    {
        public static readonly HashSet<string> pressed = new HashSet<string>();

        public static bool Button(Rect position, string text) { return pressed.Contains(text); }
        public static bool RepeatButton(Rect position, string text) { return pressed.Contains(text); }
        public static void Box(Rect position, string text) { }
        public static string TextField(Rect position, string text) { return text; }
    }
}
