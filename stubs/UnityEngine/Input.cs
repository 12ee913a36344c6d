// Stand-in for the Unity engine: Time, Input (keys, axes, one finger) and Screen.
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;
        public static float time => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float timeSinceLevelLoad => (float)Engine.levelTime;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
    }

    public enum KeyCode
    {
        Space,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        Escape,
        LeftControl,
        Tab,
        Return
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);

        /// <summary>Fire1 is Space.</summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && GetKeyDown(KeyCode.Space);

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
                return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical")
                return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            // Any other axis name gives 0 here, where Unity throws an ArgumentException for an
            // axis that is not set up. Horizontal and Vertical read only the arrow keys.
            return 0;
        }

        public static int touchCount => Engine.touch.HasValue ? 1 : 0;

        /// <summary>
        /// The index is ignored and there is at most one touch, unlike Unity, which returns the
        /// finger at that index.
        /// </summary>
        public static Touch GetTouch(int index) => Engine.touch.Value;
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }
}
