// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: one finger fed by the host, mirrored as the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch finger;
        static Touch[] current = new Touch[0];
        static Touch? fed;
        static readonly HashSet<KeyCode> fedKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        /// <summary>
        /// Stored only: at most one touch is ever reported, whatever this is set to.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();
        public static Touch GetTouch(int index) => current[index];
        public static Vector3 mousePosition => finger.position;
        /// <summary>
        /// Only button 0 is ever pressed here, so buttons 1 and 2 always read false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && touchCount > 0 && finger.phase == TouchPhase.Began;
        public static bool GetMouseButton(int button) => button == 0 && touchCount > 0 && finger.phase < TouchPhase.Ended;
        public static bool GetMouseButtonUp(int button) => button == 0 && touchCount > 0 && finger.phase >= TouchPhase.Ended;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        // Host side: the finger as the next frame sees it (the last feed before the frame wins).
        internal static void Feed(Vector2 pos, TouchPhase phase) => fed = new Touch { position = pos, phase = phase };
        internal static void FeedKey(KeyCode key) => fedKeys.Add(key);

        internal static void BeginFrame()
        {
            keys.Clear();
            keys.UnionWith(fedKeys);
            fedKeys.Clear();
            bool down = touchCount > 0 && finger.phase < TouchPhase.Ended;
            if (fed is Touch t)
            {
                finger = t;
                fed = null;
                down = true;
            }
            else if (down) finger.phase = TouchPhase.Stationary;
            current = down ? new[] { finger } : new Touch[0];
        }

        internal static void Reset()
        {
            finger = default;
            current = new Touch[0];
            fed = null;
            keys.Clear();
            fedKeys.Clear();
            multiTouchEnabled = true;
        }
    }
}
