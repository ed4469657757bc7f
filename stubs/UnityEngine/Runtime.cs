/*
 * Stand-in of the Unity engine (not Unity's code): time, application paths and quit, logs, screen,
 * input, system info, PlayerPrefs in a file, Resources placeholders, JsonUtility over LitJson, math
 * types, colours and the OnGUI calls. Nothing is rendered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        /// <summary>FixedUpdate runs once a frame here, so its step is the frame's.</summary>
        public static float fixedUnscaledDeltaTime { get { return EngineHost.FrameTime; } }
        public static float time { get { return (float)timeValue; } }
        public static int frameCount { get; private set; }
        /// <summary>
        /// This counts from when this class's stopwatch starts, not from game start as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance()
        {
            deltaTime = EngineHost.FrameTime;
            timeValue += deltaTime;
            frameCount++;
        }

        internal static void Reset() { timeValue = 0; frameCount = 0; deltaTime = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void ClearLogHandlers() { logMessageReceived = null; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            foreach (LogCallback handler in logMessageReceived?.GetInvocationList() ?? new Delegate[0])
            {
                try { handler(condition, stackTrace, type); }
                catch (Exception e) { Console.Error.WriteLine("log handler failed: " + e.Message); }
            }
        }

        public static string dataPath { get { return EngineHost.WorkingFolder + "/Game_Data"; } }

        /// <summary>Four folders below the host's DataRoot, so ../../../../Download is DataRoot/Download.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.DataRoot + "/Android/data/com.fishing.game/files";
                Directory.CreateDirectory(path);
                Directory.CreateDirectory(EngineHost.DataRoot + "/Download");
                return path;
            }
        }

        public static string version { get { return EngineHost.Version; } }

        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Unity reports the device's real network state. This stub always answers local area
        /// network, even when the host is offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void Quit() { EngineHost.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Log); }

        public static void LogError(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error); }

        public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception); }

        static void Write(string message, string stackTrace, LogType type)
        {
            lock (EngineHost.Logs) EngineHost.Logs.Add(type + ": " + message);
            if (EngineHost.LogToConsole) Console.WriteLine("[" + type + "] " + message);
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real screen or window size. This stub always gives 1920 by 1080.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Input
    {
        /// <summary>
        /// Unity counts every finger on the screen. This stub gives at most 1, and only while
        /// EngineHost.TouchFrames is above zero.
        /// </summary>
        public static int touchCount { get { return EngineHost.TouchFrames > 0 ? 1 : 0; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Unity gives the processor's name. This stub gives the process architecture and the
        /// logical core count instead, for example "X64 x8".
        /// </summary>
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture + " x" + Environment.ProcessorCount; } }
        /// <summary>
        /// This is the memory the .NET garbage collector may use, in MiB, which can be less than
        /// the device RAM that Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, one key and value a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.txt"; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        internal static void Clear() { values = null; }

        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : ""; }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }

    /// <summary>Every asset is a blank placeholder named after its path.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Unity returns null when nothing is found at the path. This stub never does: any path
            // gives a new blank object of type T, so a typo in a path goes unnoticed.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility uses only public or serialized fields and can't read a top-level
        /// array. Here LitJson's own mapping rules decide what is read or written.
        /// </summary>
        public static T FromJson<T>(string json) { return LitJson.JsonMapper.ToObject<T>(json); }

        public static string ToJson(object obj) { return LitJson.JsonMapper.ToJson(obj); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1f / m) : zero; } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }

    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        /// <summary>Rotation by z, then x, then y degrees, as Unity composes Euler angles.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double h = Math.PI / 360.0;
            double cx = Math.Cos(x * h), sx = Math.Sin(x * h), cy = Math.Cos(y * h), sy = Math.Sin(y * h), cz = Math.Cos(z * h), sz = Math.Sin(z * h);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" },
            { "lightblue", "#ADD8E6" }, { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" },
            { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" }, { "silver", "#C0C0C0" }, { "grey", "#808080" },
            { "black", "#000000" }, { "orange", "#FFA500" }, { "brown", "#A52A2A" }, { "maroon", "#800000" },
            { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" }, { "teal", "#008080" },
            { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" },
        };

        /// <summary>#RGB, #RGBA, #RRGGBB, #RRGGBBAA or a colour name.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (names.TryGetValue(htmlString.ToLowerInvariant(), out var hex)) htmlString = hex;
            if (htmlString[0] != '#') return false;
            string digits = htmlString.Substring(1);
            if (digits.Length == 3 || digits.Length == 4) digits = string.Concat(digits.Select(ch => new string(ch, 2)));
            if ((digits.Length != 6 && digits.Length != 8) || !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (digits.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24 & 0xFF) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Nothing is drawn: labels are kept for the host's dump, and a button returns true when the host pressed its label.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static List<string> presses;

        public static void Label(Rect position, string text, GUIStyle style) { EngineHost.GuiText(text); }

        public static string TextArea(Rect position, string text) { EngineHost.GuiText(text); return text; }

        public static bool Button(Rect position, string text)
        {
            EngineHost.GuiText("[" + text + "]");
            return presses != null && presses.Remove(text);
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            EngineHost.GuiText(text);
            func(id);
            return clientRect;
        }
    }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
