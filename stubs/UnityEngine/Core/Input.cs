// Stand-in for UnityEngine: Input, fed by the host (mouse, keys, touches) with per-frame Down/Up edges.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        internal static Vector2 mouse;
        internal static readonly bool[] hostButtons = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];
        internal static HashSet<KeyCode> queued = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition => new Vector3(mouse.x, mouse.y, 0);
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();

        // At the start of each frame: edges against last frame's state.
        internal static void BeginFrame() {
            for (int i = 0; i < 3; i++) {
                down[i] = hostButtons[i] && !held[i];
                up[i] = !hostButtons[i] && held[i];
                held[i] = hostButtons[i];
            }
            keysDown = queued;
            queued = new HashSet<KeyCode>();
        }

        internal static void Clear() {
            mouse = default;
            for (int i = 0; i < 3; i++) hostButtons[i] = held[i] = down[i] = up[i] = false;
            queued.Clear();
            keysDown.Clear();
            touchList = new Touch[0];
        }
    }
}
