// Stand-in for the Unity engine, which is not rebuilt here: Input (fed by Host), KeyCode, Touch, Time, Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static Touch[] touches = new Touch[0];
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
        }
        internal static void Reset()
        {
            mouse = default;
            touches = new Touch[0];
            axes.Clear(); held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear();
        }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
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
