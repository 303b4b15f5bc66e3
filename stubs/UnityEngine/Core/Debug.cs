// Stand-in for the Unity engine: Debug (lines on standard output), Application, Screen and the exceptions.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

        static void Write(object message, LogType type)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace : (message?.ToString() ?? "Null");
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(prefix + text);
            Application.RaiseLog(message is Exception ex ? ex.Message : text, message is Exception ex2 ? ex2.StackTrace : "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        /// <summary>The build output's Assets folder.</summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>A folder under the user's data folder, or the one the GAME_PERSISTENT_DATA environment variable names.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SpaceGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Always true here, while in the Unity editor it is false outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only sends OnApplicationQuit and sets Engine.QuitRequested, whereas a Unity player
        /// closes.
        /// </summary>
        public static void Quit() { Engine.Quit(); }
        /// <summary>
        /// This only logs, whereas Unity opens the URL in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list of three 60 Hz modes, unlike Unity's list of the display's modes.
                return new[] {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
            }
        }
        /// <summary>
        /// This applies at once, whereas Unity switches when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
