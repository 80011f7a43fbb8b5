// Stand-in for the engine's (Unity's) Input, Screen and Application. There is no device: the host
// sets what a person does (mouse, keys, buttons, axes, touches) and the platform, and the game's
// scripts read it through the engine's calls on the next frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Tab = 9, Return = 13, Space = 32, LeftShift = 304 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] mouseHeld = new bool[3], mouseBefore = new bool[3];
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];
        static bool[] mouseNow = new bool[3], mouseLast = new bool[3];
        static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysLast = new HashSet<KeyCode>();
        static Dictionary<string, float> axesNow = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported { get; set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int anIndex) { return touches[anIndex]; }

        public static bool GetMouseButton(int aButton) { return mouseNow[aButton]; }
        public static bool GetMouseButtonDown(int aButton) { return mouseNow[aButton] && !mouseLast[aButton]; }
        public static bool GetMouseButtonUp(int aButton) { return !mouseNow[aButton] && mouseLast[aButton]; }
        public static bool GetKey(KeyCode aKey) { return keysNow.Contains(aKey); }
        public static bool GetKeyUp(KeyCode aKey) { return !keysNow.Contains(aKey) && keysLast.Contains(aKey); }
        /// <summary>
        /// Reads the held set directly rather than a start-of-frame copy, so a host change shows
        /// mid-frame; Unity keeps input fixed for a frame.
        /// </summary>
        public static bool GetButton(string aButtonName) { return buttonsHeld.Contains(aButtonName); }
        /// <summary>
        /// Gives the value as set, without the sensitivity or gravity smoothing Unity applies to
        /// key and joystick axes.
        /// </summary>
        public static float GetAxis(string anAxisName) { return axesNow.TryGetValue(anAxisName, out var v) ? v : 0f; }

        #region What the host sets
        public static void SetMouseButton(int aButton, bool aHeld) { mouseHeld[aButton] = aHeld; }
        public static void SetKey(KeyCode aKey, bool aHeld) { if (aHeld) keysHeld.Add(aKey); else keysHeld.Remove(aKey); }
        public static void SetButton(string aButtonName, bool aHeld) { if (aHeld) buttonsHeld.Add(aButtonName); else buttonsHeld.Remove(aButtonName); }
        /// <summary>An axis value for the next frame only (a scroll wheel turn).</summary>
        public static void SetAxis(string anAxisName, float aValue) { axes[anAxisName] = aValue; }
        /// <summary>
        /// Touches show at once and keep their phase until set again; Unity moves phases on each
        /// frame.
        /// </summary>
        public static void SetTouches(params Touch[] aTouches) { touches = aTouches; }
        #endregion

        internal static void BeginFrame()
        {
            mouseLast = mouseNow;
            mouseNow = (bool[])mouseHeld.Clone();
            keysLast = keysNow;
            keysNow = new HashSet<KeyCode>(keysHeld);
            axesNow = new Dictionary<string, float>(axes);
            axes.Clear();
        }

        internal static void Clear()
        {
            Array.Clear(mouseHeld, 0, 3);
            mouseNow = new bool[3];
            mouseLast = new bool[3];
            keysHeld.Clear();
            keysNow.Clear();
            keysLast.Clear();
            buttonsHeld.Clear();
            axes.Clear();
            axesNow.Clear();
            touches = new Touch[0];
            touchSupported = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>What the stand-in's frame shows: the renderer is not rebuilt, so one plain colour.</summary>
        public static Color frameColor = new Color(0.45f, 0.62f, 0.35f, 1f);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        /// <summary>The platform the game believes it runs on (a host setting).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android; } }
        /// <summary>
        /// Always true, even when platform names an editor; Unity gives false outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static string absoluteURL { get; set; } = string.Empty;

        /// <summary>Where saved data lives: GAME_PERSISTENT_DATA_PATH, else a folder beside the build.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
        static string dataPath = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>There is no browser: the page a game opens is only logged.</summary>
        public static void OpenURL(string aUrl) { Debug.Log("[Application] OpenURL(). " + aUrl); }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace is always empty here; Unity passes the logged one.
        /// </summary>
        internal static void Raise(string aText, LogType aType) { logMessageReceived?.Invoke(aText, "", aType); }
    }
}
