// Stand-in for UnityEngine: Input (driven by EngineHost), KeyCode and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        internal static Vector3 s_mousePosition;
        internal static readonly bool[] s_buttons = new bool[3];
        private static readonly bool[] s_frameButtons = new bool[3];
        private static readonly bool[] s_prevButtons = new bool[3];
        internal static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_frameKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return s_mousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return s_frameButtons[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !s_frameButtons[button] && s_prevButtons[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_frameKeys.Contains(key);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_prevButtons[i] = s_frameButtons[i];
                s_frameButtons[i] = s_buttons[i];
            }
            s_frameKeys.Clear();
            s_frameKeys.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        internal static void Reset()
        {
            s_mousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                s_buttons[i] = false;
                s_frameButtons[i] = false;
                s_prevButtons[i] = false;
            }
            s_pendingKeys.Clear();
            s_frameKeys.Clear();
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }
    }
}
