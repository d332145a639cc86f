/*
 * Stands in for UnityEngine.Input. Nothing is read from a device: the host feeds keys, buttons,
 * axes and the mouse through the Set* methods between frames; a press or release fed between
 * frames shows in GetKeyDown/GetKeyUp (and their kin) during the next frame.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Held state and the frame in which each press or release shows.
        sealed class Switches<T>
        {
            public readonly HashSet<T> held = new HashSet<T>();
            readonly Dictionary<T, int> downFrame = new Dictionary<T, int>();
            readonly Dictionary<T, int> upFrame = new Dictionary<T, int>();

            public void Set(T which, bool pressed)
            {
                if (pressed == held.Contains(which)) return;
                if (pressed) held.Add(which);
                else held.Remove(which);
                (pressed ? downFrame : upFrame)[which] = Time.frameCount + 1;
            }

            public bool Down(T which) { int f; return downFrame.TryGetValue(which, out f) && f == Time.frameCount; }

            public bool Up(T which) { int f; return upFrame.TryGetValue(which, out f) && f == Time.frameCount; }

            public bool AnyDown() { return downFrame.ContainsValue(Time.frameCount); }

            public void Clear()
            {
                held.Clear();
                downFrame.Clear();
                upFrame.Clear();
            }
        }

        static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
        static readonly Switches<string> buttons = new Switches<string>();
        static readonly Switches<int> mouseButtons = new Switches<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mousePositionField;

        // The host's feed.

        public static void SetKey(KeyCode key, bool pressed) { keys.Set(key, pressed); }

        public static void SetButton(string buttonName, bool pressed) { buttons.Set(buttonName, pressed); }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static void SetMousePosition(Vector3 position) { mousePositionField = position; }

        public static void SetMouseButton(int button, bool pressed)
        {
            mouseButtons.Set(button, pressed);
            keys.Set(KeyCode.Mouse0 + button, pressed);
        }

        // Unity's Input.

        public static bool GetKey(KeyCode key) { return keys.held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keys.Down(key); }

        public static bool GetKeyUp(KeyCode key) { return keys.Up(key); }

        public static bool GetButton(string buttonName) { return buttons.held.Contains(buttonName); }

        public static bool GetButtonDown(string buttonName) { return buttons.Down(buttonName); }

        public static bool GetButtonUp(string buttonName) { return buttons.Up(buttonName); }

        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static Vector3 mousePosition { get { return mousePositionField; } }

        public static bool GetMouseButton(int button) { return mouseButtons.held.Contains(button); }

        public static bool GetMouseButtonDown(int button) { return mouseButtons.Down(button); }

        public static bool GetMouseButtonUp(int button) { return mouseButtons.Up(button); }

        public static bool anyKey { get { return keys.held.Count > 0 || buttons.held.Count > 0 || mouseButtons.held.Count > 0; } }

        public static bool anyKeyDown { get { return keys.AnyDown() || buttons.AnyDown() || mouseButtons.AnyDown(); } }

        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            mouseButtons.Clear();
            axes.Clear();
            mousePositionField = Vector3.zero;
        }
    }
}
