// Stand-in for Unity's Input (mouse, keys) fed by the Host (engine not rebuilt here)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        Input() { }
        internal static Vector3 mouse;
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly Queue<Action> queued = new Queue<Action>();

        public static Vector3 mousePosition => mouse;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Always 0 in this stub, so no touch ever exists; Unity counts the fingers currently on
        /// the screen.
        /// </summary>
        public static int touchCount => 0;
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void Queue(Action a) => queued.Enqueue(a);
        internal static void Press(int b) { held[b] = true; down[b] = true; }
        internal static void Release(int b) { held[b] = false; up[b] = true; }
        internal static void PressKey(KeyCode k) { keysHeld.Add(k); keysDown.Add(k); }
        internal static void ReleaseKey(KeyCode k) { keysHeld.Remove(k); keysUp.Add(k); }

        // Down/Up last exactly one frame; then the next queued event is applied.
        internal static void BeginFrame()
        {
            Array.Clear(down, 0, 3);
            Array.Clear(up, 0, 3);
            keysDown.Clear();
            keysUp.Clear();
            if (queued.Count > 0) queued.Dequeue()();
        }
        internal static void Reset()
        {
            queued.Clear();
            Array.Clear(held, 0, 3);
            keysHeld.Clear();
            mouse = Vector3.zero;
            BeginFrame();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
