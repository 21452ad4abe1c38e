// Stand-in for Unity's UnityEngine.Time, Screen, Input and Touch: the host sets the device state,
// the loop advances time by a fixed step scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)m_Time; } }
        public static float realtimeSinceStartup { get { return (float)m_Realtime; } }
        public static int frameCount { get; private set; }

        // Summed in double precision, as Unity keeps its clocks, and handed out as floats.
        internal static double m_Time, m_Realtime;

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            m_Time = m_Realtime = 0d;
            frameCount = 0;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            m_Time += deltaTime;
            m_Realtime += step;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, unlike Unity, where width and height report the
        /// current window or screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[3];
        static readonly bool[] was = new bool[3];
        static readonly bool[] wanted = new bool[3];
        static Touch[] wantedTouches = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        public static Touch[] touches { get; private set; }
        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return held[button] && !was[button]; }
        public static bool GetMouseButtonUp(int button) { return !held[button] && was[button]; }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < 3; i++)
                held[i] = was[i] = wanted[i] = false;
            wantedTouches = new Touch[0];
            touches = new Touch[0];
        }

        /// <summary>
        /// Only buttons 0 and 1 are ever set, so GetMouseButton(2) stays false in this stub, unlike
        /// Unity, where index 2 reports the middle button.
        /// </summary>
        internal static void SetMouse(Vector2 position, bool left, bool right)
        {
            mouse = position;
            wanted[0] = left;
            wanted[1] = right;
        }

        internal static void SetTouches(Touch[] value) { wantedTouches = value ?? new Touch[0]; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                was[i] = held[i];
                held[i] = wanted[i];
            }
            touches = wantedTouches;
        }
    }
}
