// Stand-in for Unity's Input, Touch, TouchPhase and Gyroscope: the host sets touches, mouse and scroll for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Only phase and position are carried here; Unity's Touch also has fingerId, deltaPosition and
    /// other fields, which code built on this stub cannot read.
    /// </summary>
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    /// <summary>
    /// Button Down and Up come from the change since the previous frame. A touch that began or
    /// moved is stationary on the next frame; one that ended is gone.
    /// </summary>
    public static class Input
    {
        private static List<Touch> touches = new List<Touch>();
        private static bool[] held = new bool[3];
        private static bool[] heldBefore = new bool[3];
        private static bool[] heldNext = new bool[3];
        private static float scroll;
        private static Gyroscope _gyro = new Gyroscope();

        public static Vector3 mousePosition { get; private set; }

        public static Gyroscope gyro
        {
            get { return _gyro; }
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return held[button] && !heldBefore[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !held[button] && heldBefore[button];
        }

        public static float GetAxis(string axisName)
        {
            // Any other axis name, such as "Horizontal", gives 0 here, whereas Unity reads the
            // axis from its input settings and throws for a name that is not set up.
            return axisName == "Mouse ScrollWheel" ? scroll : 0f;
        }

        public static void SetTouch(int index, TouchPhase phase, float x, float y)
        {
            Touch t = new Touch();
            t.phase = phase;
            t.position = new Vector2(x, y);
            while (touches.Count <= index)
            {
                touches.Add(t);
            }
            touches[index] = t;
        }

        public static void ClearTouches()
        {
            touches.Clear();
        }

        public static void SetMouse(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0f);
        }

        public static void SetMouseButton(int button, bool down)
        {
            heldNext[button] = down;
        }

        /// <summary>
        /// The wheel's turn for the next frame only.
        /// </summary>
        public static void SetScroll(float delta)
        {
            scroll = delta;
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                heldBefore[i] = held[i];
                held[i] = heldNext[i];
            }
        }

        internal static void EndFrame()
        {
            scroll = 0f;
            for (int i = touches.Count - 1; i >= 0; i--)
            {
                Touch t = touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    touches.RemoveAt(i);
                }
                else
                {
                    t.phase = TouchPhase.Stationary;
                    touches[i] = t;
                }
            }
        }
    }
}
