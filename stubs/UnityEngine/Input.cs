// Stand-in for UnityEngine.Input: keys pressed through EngineHost.PressKey; no touch or mouse on this machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly List<KeyCode> queued = new List<KeyCode>();
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();

        // A press is down (and held) on the next frame and up on the frame after.
        internal static void Press(KeyCode key) { lock (queued) queued.Add(key); }
        internal static void NextFrame()
        {
            lock (queued)
            {
                foreach (var k in queued) downFrame[k] = Time.frameCount;
                queued.Clear();
            }
        }
        internal static void Reset() { lock (queued) queued.Clear(); downFrame.Clear(); }

        static int Down(KeyCode key) { int f; return downFrame.TryGetValue(key, out f) ? f : -9; }
        public static bool GetKeyDown(KeyCode key) { return Down(key) == Time.frameCount; }
        /// <summary>
        /// Same test as GetKeyDown: true on the press frame only, where Unity's GetKey stays true
        /// while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return Down(key) == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { return Down(key) == Time.frameCount - 1; }
        /// <summary>
        /// Always false; Unity reports whether the button is held.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
    }
}
