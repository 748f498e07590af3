// Stand-in for UnityEngine.Input, KeyCode, Time, Screen, SystemInfo, Application, LogType, Debug and the
// Android bridge classes (no-ops). Input, time and paths are driven by EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static bool mouseDown, mouseReleased;
        internal static Vector3 mousePos;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector3 accel = new Vector3(0, -1, 0);

        /// <summary>
        /// Only button 0 is ever pressed or released here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseReleased;
        public static Vector3 mousePosition => mousePos;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static Vector3 acceleration => accel;
    }

    public static class Time
    {
        internal static double now;
        internal static int frameIndex;
        internal static float step = 1f / 30f;

        public static float deltaTime => step;
        public static float time => (float)now;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280, unlike Unity, which gives the current screen size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "standin-device-0001";
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;
        internal static string dataPath;
        internal static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "standin-persistent");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        /// <summary>
        /// Only sets a flag, where a built Unity player shuts down.
        /// </summary>
        public static void Quit() => quitRequested = true;
        public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, "");
        public static void LogWarning(object message) => Write(LogType.Warning, message, "");
        public static void LogError(object message) => Write(LogType.Error, message, "");

        internal static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            EngineHost.logs.Add(new EngineHost.LogEntry(type, text));
            if (EngineHost.EchoLog) Console.Error.WriteLine("[" + type + "] " + text);
            Application.LogCallback cb = Application.logCallback;
            if (cb == null) return;
            try { cb(text, stackTrace, type); }
            catch (Exception ex) { Console.Error.WriteLine("log callback failed: " + ex.Message); }
        }
    }

    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }
        /// <summary>
        /// Does nothing, where Unity calls the Java method.
        /// </summary>
        public void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;
    }
}
