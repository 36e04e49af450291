// Stand-in for the Unity engine: Input. There are no touches; a key that the host presses is down
// for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> sUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled = true;
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentOutOfRangeException("index", "Index out of bounds."); }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return sUp.Contains(key); }
        public static bool GetKey(KeyCode key) { return sDown.Contains(key); }

        // The host presses a key: down in the next frame, up in the one after.
        public static void PressKey(KeyCode key) { sDown.Add(key); }

        internal static void EndFrame()
        {
            sUp.Clear();
            sUp.UnionWith(sDown);
            sDown.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode
    {
        None,
        Escape,
        Space,
        I,
        J,
        K,
        L,
        O,
        P
    }
}
