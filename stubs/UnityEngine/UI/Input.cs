// Stand-in for UnityEngine's Input (keys, the Horizontal axis, the mouse, touches) and the KeyCode, Touch and
// TouchPhase types. Input is fed through Host.KeyDown/KeyUp/SetMouse and applied by BeginFrame at the start of each
// frame: a press shows in GetKeyDown for exactly that frame, a release in GetKeyUp for exactly that frame. A key (or the
// mouse button) changes at most once per frame; a second change fed before the frame waits for the next frame, so a
// press and release fed together give a down frame followed by an up frame. There are no touches (touchSupported is
// false). The axis is smoothed as Unity's keyboard axes are: it moves towards the keys' raw value at 3 units per
// second of unscaled time (back to 0 at 3 units/s too) and snaps to 0 first when the direction reverses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>There are no touches (GetTouch has none to give), so no Touch is ever made.</summary>
    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; }
        public float deltaTime { get; }
        public int tapCount { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        const float AxisSpeed = 3f;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Queue<(KeyCode key, bool press, Vector3? mouse)> fed = new Queue<(KeyCode, bool, Vector3?)>();
        static Vector3 mouse;
        static float horizontal;

        static Input()
        {
            Host.Resetting += () => { held.Clear(); down.Clear(); up.Clear(); fed.Clear(); mouse = default; horizontal = 0; };
        }

        internal static void Feed(KeyCode key, bool press, Vector3? mousePos = null) => fed.Enqueue((key, press, mousePos));

        /// <summary>Called by the player loop at the start of each frame: applies the fed input.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            var changed = new HashSet<KeyCode>();
            while (fed.Count > 0)
            {
                var (key, press, pos) = fed.Peek();
                if (press != held.Contains(key))
                {
                    if (!changed.Add(key)) break; // this key already changed in this frame: the rest waits
                    if (press) { held.Add(key); down.Add(key); } else { held.Remove(key); up.Add(key); }
                }
                if (pos.HasValue) mouse = pos.Value;
                fed.Dequeue();
            }
            float dt = Host.FrameStep;
            horizontal = Smooth(horizontal, Raw(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A), dt);
        }

        static float Raw(KeyCode plus, KeyCode plusAlt, KeyCode minus, KeyCode minusAlt)
            => (GetKey(plus) || GetKey(plusAlt) ? 1f : 0f) - (GetKey(minus) || GetKey(minusAlt) ? 1f : 0f);

        static float Smooth(float value, float target, float dt)
        {
            if (target != 0 && value != 0 && Math.Sign(target) != Math.Sign(value)) value = 0; // snap on reversal
            return Mathf.MoveTowards(value, target, AxisSpeed * dt);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? horizontal : throw new ArgumentException("Input Axis " + axisName + " is not setup.");

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }
}
