// Stand-in for the Unity engine's Time and Input: time advances by the frames StandIn.World runs,
// and input is what the host set through StandIn.World, with down and up true only in the frame
// after the change.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float frameSeconds;
        internal static bool inFixedStep;
        internal static float fixedTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here this is the sum of the frame lengths World has run; in Unity it is wall-clock time
        /// and also moves within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float unscaledDeltaTime { get { return frameSeconds; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameSeconds * timeScale; } }

        internal static void BeginFrame(float seconds)
        {
            frameSeconds = seconds;
            unscaledTime += seconds;
            // Each frame's length is used in full; Unity caps a frame's deltaTime at
            // Time.maximumDeltaTime.
            time += seconds * timeScale;
        }

        internal static void Reset()
        {
            frameSeconds = 0; inFixedStep = false; fixedTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; time = 0; unscaledTime = 0;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0, Mouse1, Mouse2,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), seen = new HashSet<string>(), seenBefore = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mousePositionValue;
        internal static Touch[] touches = new Touch[0];

        internal static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
        internal static void SetMouseButton(int button, bool down) { Set("mouse:" + button, down); }
        internal static void SetButton(string name, bool down) { Set("button:" + name, down); }
        static void Set(string id, bool down) { if (down) held.Add(id); else held.Remove(id); }

        internal static void BeginFrame()
        {
            seenBefore.Clear(); seenBefore.UnionWith(seen);
            seen.Clear(); seen.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear(); seen.Clear(); seenBefore.Clear(); axes.Clear();
            mousePositionValue = Vector3.zero; touches = new Touch[0]; AndroidInput.touches = new Touch[0];
        }

        static bool Now(string id) { return seen.Contains(id); }
        static bool Down(string id) { return seen.Contains(id) && !seenBefore.Contains(id); }
        static bool Up(string id) { return !seen.Contains(id) && seenBefore.Contains(id); }

        static string KeyId(string name)
        {
            // Only KeyCode names match, with spaces removed and case ignored, so Unity key names
            // such as "up" or "1" throw here.
            string compact = name.Replace(" ", "");
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                if (string.Equals(k.ToString(), compact, StringComparison.OrdinalIgnoreCase)) return "key:" + k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) { return Now("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
        public static bool GetKeyUp(KeyCode key) { return Up("key:" + key); }
        public static bool GetKey(string name) { return Now(KeyId(name)); }
        public static bool GetKeyDown(string name) { return Down(KeyId(name)); }
        public static bool GetKeyUp(string name) { return Up(KeyId(name)); }
        public static bool GetMouseButton(int button) { return Now("mouse:" + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse:" + button); }
        /// <summary>
        /// An unknown button name gives false here, and GetAxis gives 0 for an axis never set;
        /// Unity throws for buttons and axes not set up in its Input Manager.
        /// </summary>
        public static bool GetButton(string name) { return Now("button:" + name); }
        public static bool GetButtonDown(string name) { return Down("button:" + name); }
        public static bool GetButtonUp(string name) { return Up("button:" + name); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static float GetAxisRaw(string name) { float v = GetAxis(name); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
        public static Vector3 mousePosition { get { return mousePositionValue; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool anyKey { get { foreach (string id in seen) if (id.StartsWith("key:") || id.StartsWith("mouse:")) return true; return false; } }
        public static bool anyKeyDown { get { foreach (string id in seen) if ((id.StartsWith("key:") || id.StartsWith("mouse:")) && Down(id)) return true; return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class AndroidInput
    {
        internal static Touch[] touches = new Touch[0];
        public static bool secondaryTouchEnabled { get { return touches.Length > 0; } }
        public static int touchCountSecondary { get { return touches.Length; } }
        public static float secondaryTouchHeight { get { return 200f; } }
        public static float secondaryTouchWidth { get { return 600f; } }
        public static Touch GetSecondaryTouch(int index) { return touches[index]; }
    }
}
