// Stand-in for the Unity engine (UnityEngine): Application, Time, Debug, PlayerPrefs (kept in a
// file), Screen, Input (no keys pressed), SystemInfo, Cursor and the engine's enums.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

    public enum SystemLanguage { Czech = 6, English = 10, French = 14, German = 15, Italian = 21, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, Unknown = 42 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public enum CursorMode { Auto, ForceSoftware }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Fixed at Android whatever machine runs the code, whereas Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier { get; set; } = "com.poker.client";
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Poker";
        /// <summary>
        /// Always English in this stub, whereas Unity reports the device's language setting.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The device's network is off (the console's `offline` / `online`).</summary>
        internal static bool Offline { get; set; }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA") ??
                           Path.Combine(Path.GetTempPath(), "poker-client");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Set by Quit; the host stops its frames when it is true.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Only raises the flag, whereas Unity's Quit closes the player itself (and is ignored in
        /// the editor).
        /// </summary>
        public static void Quit() => QuitRequested = true;

        /// <summary>Where a browser would open the URL: logged, as no browser is here.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        /// <summary>A call into the hosting web page; there is none outside WebGL, so it is logged.</summary>
        public static void ExternalCall(string functionName, params object[] args) =>
            Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");

        internal static void Log(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static float _frameStart;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;

        internal static void BeginFrame()
        {
            float now = realtimeSinceStartup;
            deltaTime = Math.Max(0f, now - _frameStart);
            _frameStart = now;
            time = now;
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the console unless the host says otherwise.</summary>
        public static TextWriter Output { get; set; } = Console.Error;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            string stack = message is Exception ex ? ex.StackTrace ?? "" : "";
            lock (Output) Output.WriteLine("[" + type + "] " + text + (stack.Length > 0 ? "\n" + stack : ""));
            Application.Log(text, stack, type);
        }
    }

    /// <summary>PlayerPrefs kept in a JSON file under persistentDataPath, so a second start remembers them.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                    : new Dictionary<string, object>();
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        /// <summary>
        /// Each SetInt or SetString writes the whole file at once, whereas Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = (long)value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));

        /// <summary>Forgets the values read so far (a new start reads the file again).</summary>
        public static void Reload() => _values = null;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// A fixed 326 here, whereas Unity reports the screen's real density.
        /// </summary>
        public static float dpi => 326f;
        public static bool fullScreen { get; set; } = true;
    }

    /// <summary>No keyboard, mouse or touch here: the host's commands stand for the player's input.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool multiTouchEnabled { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These device values are fixed in this stub (the model name, handheld type, 1024 MB of
        /// graphics memory, Linux family and 2000 MHz clock), whereas Unity reads them from the
        /// hardware.
        /// </summary>
        public static string deviceModel => "StandIn Device";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static int graphicsMemorySize => 1024;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Linux;
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class Cursor
    {
        /// <summary>
        /// Empty here, so the cursor image never changes, unlike in Unity.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        /// <summary>
        /// Returns a bare object, shows no keyboard and ignores every argument, whereas Unity opens
        /// the on-screen keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) =>
            new TouchScreenKeyboard();
    }
}
