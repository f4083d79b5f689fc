// Stand-in for the Unity engine (no engine here): Time and Input (keys held through Host.Hold).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            // Every frame advances a fixed 1/60 s, while Unity measures real elapsed frame time.
            unscaledDeltaTime = 1f / 60f;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode { None, Space, Return, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, A, D, LeftControl, LeftAlt }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        internal static void Hold(KeyCode key, bool down)
        {
            if (down) pending.Add(key);
            else if (pending.Remove(key)) released.Add(key);
        }

        internal static void Update()
        {
            previous = held;
            previous.ExceptWith(released);
            released.Clear();
            held = new HashSet<KeyCode>(pending);
        }

        internal static void Reset()
        {
            pending.Clear();
            released.Clear();
            held.Clear();
            previous.Clear();
        }

        public static bool anyKey { get { return held.Count > 0; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }

        /// <summary>
        /// Only "Horizontal" is mapped, and any other axis gives 0. Input jumps straight to -1, 0
        /// or 1, without Unity's gravity and sensitivity smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float axis = 0f;
            if (axisName != "Horizontal") return axis;
            if (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A)) axis -= 1f;
            if (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D)) axis += 1f;
            return axis;
        }

        private static KeyCode Button(string buttonName)
        {
            switch (buttonName)
            {
                case "Jump": return KeyCode.Space;
                case "Fire1": return KeyCode.LeftControl;
                case "Fire2": return KeyCode.LeftAlt;
                case "Submit": return KeyCode.Return;
                default: return KeyCode.None;
            }
        }

        public static bool GetButton(string buttonName) { return GetKey(Button(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return GetKeyDown(Button(buttonName)); }
    }
}
