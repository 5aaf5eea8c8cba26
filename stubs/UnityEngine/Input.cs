// Stand-in for Unity's input and immediate-mode GUI (engine not rebuilt): keys pressed through the stand-in-only
// Input.PressKey are down and up during the next frame; no axes, no touches; GUI buttons are never clicked.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, Menu = 319, Mouse0 = 323, Mouse1 = 324,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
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
        public static bool GetKey(KeyCode key) { return thisFrame.Contains(key); }
        public static bool anyKeyDown { get { return thisFrame.Count > 0; } }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
    }

    // Only set while OnGUI runs; the stand-in draws no GUI, so it stays null.
    public sealed class Event
    {
        public static Event current { get { return null; } }
        public bool isKey { get; set; }
        public KeyCode keyCode { get; set; }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
    }
}
