// Stand-in for Unity: Input (state set by the host, Down/Up edges per frame), Cursor and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> heldNow = new HashSet<string>();
        private static readonly HashSet<string> heldLastFrame = new HashSet<string>();
        private static readonly bool[] mouseHeldNow = new bool[3];
        private static readonly bool[] mouseHeldLastFrame = new bool[3];

        public static Vector3 mousePosition { get; set; }

        // Host side.
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetButton(string name, bool held)
        {
            if (held) heldNow.Add(name);
            else heldNow.Remove(name);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (InRange(button)) mouseHeldNow[button] = held;
        }

        // Game side.
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>
        /// A button name that was never set gives false here, unlike Unity, which throws an
        /// ArgumentException for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => heldNow.Contains(buttonName) && !heldLastFrame.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !heldNow.Contains(buttonName) && heldLastFrame.Contains(buttonName);

        public static bool GetMouseButtonDown(int button) => InRange(button) && mouseHeldNow[button] && !mouseHeldLastFrame[button];
        public static bool GetMouseButtonUp(int button) => InRange(button) && !mouseHeldNow[button] && mouseHeldLastFrame[button];

        private static bool InRange(int button) => button >= 0 && button < mouseHeldNow.Length;

        // End of frame: what is held now becomes "held at the end of the previous frame".
        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(heldNow);
            mouseHeldNow.CopyTo(mouseHeldLastFrame, 0);
        }

        internal static void Reset()
        {
            axes.Clear();
            heldNow.Clear();
            heldLastFrame.Clear();
            for (int i = 0; i < mouseHeldNow.Length; i++) mouseHeldNow[i] = mouseHeldLastFrame[i] = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 x 1080 in this stub, unlike Unity, which reports the current window or
        /// display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
}
