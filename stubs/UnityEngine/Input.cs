// Stand-in for Unity's UnityEngine.Input: keyboard, mouse, axis and button state, set by the player through the hooks
// setKey, setMouseButton, setAxis and pressButton (not Unity members). Down/Up flags hold for the frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();

        // Screen pixels, origin at the bottom left.
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(mouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(mouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(mouseKey(button)); }

        // 0 for an axis never set.
        public static float GetAxis(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_ButtonsDown.Contains(buttonName);
        }

        // Hook: a key goes down or up (KeyCode.Mouse0..Mouse6 are the mouse buttons).
        public static void setKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (s_Held.Add(key)) s_Down.Add(key);
            }
            else
            {
                if (s_Held.Remove(key)) s_Up.Add(key);
            }
        }

        // Hook: mouse button 0 (left), 1 (right) or 2 (middle) goes down or up.
        public static void setMouseButton(int button, bool down)
        {
            setKey(mouseKey(button), down);
        }

        // Hook: an input axis takes a value, kept until set again.
        public static void setAxis(string name, float value)
        {
            s_Axes[name] = value;
        }

        // Hook: an input-manager button is pressed: GetButtonDown answers true during the next frame only.
        public static void pressButton(string name)
        {
            s_ButtonsDown.Add(name);
        }

        internal static void endFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_ButtonsDown.Clear();
        }

        private static KeyCode mouseKey(int button)
        {
            return KeyCode.Mouse0 + button;
        }
    }
}
