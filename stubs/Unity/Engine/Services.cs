// Stands in for UnityEngine's static services: Time, Input, KeyCode, Application, RuntimePlatform, PlayerPrefs, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t;
        public static float time { get { return (float)t; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            t += deltaTime;
        }

        internal static void Reset()
        {
            t = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // Keys and the wheel come from the host's `key` and `scroll` commands.
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();
        static float scroll;
        static int scrollFrame = -1;

        internal static void PressKey(KeyCode key) { keyDownFrame[key] = Time.frameCount + 1; }

        internal static void Scroll(float amount)
        {
            scroll = amount;
            scrollFrame = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            keyDownFrame.Clear();
            scrollFrame = -1;
        }

        public static bool GetKeyDown(KeyCode key) { return keyDownFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        /// <summary>
        /// A key counts as released on the frame after it was pressed, so GetKeyUp is true one
        /// frame after GetKeyDown, whereas Unity reports the frame the key is actually let go.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return keyDownFrame.TryGetValue(key, out int f) && f + 1 == Time.frameCount; }

        /// <summary>
        /// Any axis name other than the scroll wheel gives 0 in this stub, unlike Unity, which
        /// throws an ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            // Phones have no wheel: there the host's scroll is a pinch (TouchScript stand-in).
            return axisName == "Mouse ScrollWheel" && scrollFrame == Time.frameCount && !Application.isMobilePlatform ? scroll : 0f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        [Obsolete] AndroidPlayer = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    // Platform, URL and folders are set by the start (or a test); what goes to the host is printed.
    public static class Application
    {
        static string persistent = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
        static string temporary = Path.Combine(Path.GetTempPath(), "UnityStandIn", "cache");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; }
        }

        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        /// <summary>
        /// Always true in this stub, whereas Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string absoluteURL { get; set; } = "";
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Unlike Unity's read-only property, this one can be set, which moves where PlayerPrefs
        /// reads and writes its file.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            set { persistent = value; }
        }

        public static string temporaryCachePath
        {
            get { Directory.CreateDirectory(temporary); return temporary; }
            set { temporary = value; }
        }

        /// <summary>
        /// Nothing is opened or run here: OpenURL and ExternalEval only print a line, where Unity
        /// opens the browser or evaluates the script in the hosting web page.
        /// </summary>
        public static void OpenURL(string url) { Host.Out.WriteLine("OpenURL: " + url); }
        public static void ExternalEval(string script) { Host.Out.WriteLine("ExternalEval: " + script); }

        // The player ends after this frame (Host.End).
        public static void Quit() { Host.quitRequested = true; }
    }

    // Kept in PlayerPrefs.json under persistentDataPath: read when first used there, written by Save and on Host.Reset.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static bool dirty;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                if (values != null && dirty) Save();
                values = new Dictionary<string, object>();
                loadedFrom = path;
                dirty = false;
                if (File.Exists(path))
                {
                    foreach (KeyValuePair<string, string[]> e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
                        values[e.Key] = e.Value[0] == "int" ? int.Parse(e.Value[1], CultureInfo.InvariantCulture)
                            : e.Value[0] == "float" ? float.Parse(e.Value[1], CultureInfo.InvariantCulture) : (object)e.Value[1];
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        static void Set(string key, object value)
        {
            Values[key] = value;
            dirty = true;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            if (values == null) return;
            Dictionary<string, string[]> data = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> e in values)
                data[e.Key] = new[] { e.Value is int ? "int" : e.Value is float ? "float" : "string", Convert.ToString(e.Value, CultureInfo.InvariantCulture) };
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(data));
            dirty = false;
        }

        internal static void Unload()
        {
            if (dirty) Save();
            values = null;
            loadedFrom = null;
        }
    }

    // Each message is one line on Host.Out; warnings, errors and exceptions say what they are.
    public static class Debug
    {
        static void Write(string prefix, object message) { Host.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

        public static void Log(object message) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// The context object is ignored, as in the context overload of LogErrorFormat; Unity uses
        /// it to highlight that object in the editor.
        /// </summary>
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write("Error: ", string.Format(format, args)); }

        /// <summary>
        /// Only the exception's first stack frame is printed, on the same line, where Unity logs
        /// the whole stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + (at != null ? " (" + at + ")" : ""));
        }
    }
}
