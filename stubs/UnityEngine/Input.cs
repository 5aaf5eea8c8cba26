// Stand-in for Unity's input and immediate-mode GUI (engine not rebuilt): keys pressed through the stand-in-only
// Input.PressKey are down and up during the next frame; no axes, no touches; GUI buttons are never clicked.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32, S = 115, X = 120,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
        JoystickButton8 = 338, JoystickButton11 = 341
    }

    public enum TouchPhase { Ended = 3 }

    public struct Touch
    {
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> thisFrame = new HashSet<KeyCode>();

        // Stand-in only: the key goes down and up during the next frame.
        public static void PressKey(KeyCode key) { lock (pending) pending.Add(key); }

        internal static void BeginFrame()
        {
            lock (pending) { thisFrame.UnionWith(pending); pending.Clear(); }
        }
        internal static void EndFrame() { thisFrame.Clear(); }
        internal static void Reset() { lock (pending) pending.Clear(); thisFrame.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return thisFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return thisFrame.Contains(key); }
        public static float GetAxis(string axisName) { return 0f; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
    }

    // Only set while OnGUI runs; the stand-in draws no GUI, so it stays null.
    public sealed class Event
    {
        public static Event current { get { return null; } }
        public bool isKey { get; }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Space(float pixels) { }
    }
}
