// Stand-in for the Unity engine, which is not rebuilt here: Input (fed by Host), KeyCode, Touch, Time, Screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Set files key changes into held and into pressed or released; Edges, called once a frame,
    /// turns those into this frame's down and up sets and rebuilds touches from fingers.
    /// </summary>
    public enum KeyCode
    {
        Alpha1 = 49, D = 100, UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftAlt = 308, Mouse0 = 323, Mouse1
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static Vector2[] fingers = new Vector2[0];
        static Touch[] touches = new Touch[0];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        internal static void Set(KeyCode k, bool on)
        {
            if (on == held.Contains(k)) return;
            if (on) { held.Add(k); pressed.Add(k); } else { held.Remove(k); released.Add(k); }
        }
        internal static void Edges()
        {
            (down, pressed) = (pressed, down);
            (up, released) = (released, up);
            pressed.Clear();
            released.Clear();
            // A finger's change since the last frame; one that has just come down has none.
            touches = fingers.Select((p, i) => new Touch { position = p, deltaPosition = i < touches.Length ? p - touches[i].position : Vector2.zero }).ToArray();
        }
        internal static void Reset()
        {
            mouse = default;
            fingers = new Vector2[0];
            touches = new Touch[0];
            axes.Clear(); held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear();
        }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        // The default input manager's "Horizontal" and "Vertical" come from the arrow keys.
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Keys(KeyCode.LeftArrow, KeyCode.RightArrow)
            : axisName == "Vertical" ? Keys(KeyCode.DownArrow, KeyCode.UpArrow) : axes.TryGetValue(axisName, out float v) ? v : 0;
        static float Keys(KeyCode minus, KeyCode plus) => (held.Contains(plus) ? 1 : 0) - (held.Contains(minus) ? 1 : 0);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Time
    {
        internal static bool inFixed;
        internal const float fixedDeltaTime = 0.02f;
        static float frameDelta;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static void Advance(float frame) { frameDelta = frame * timeScale; time += frameDelta; }
        internal static void Reset() { frameDelta = time = 0; timeScale = 1; inFixed = false; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
