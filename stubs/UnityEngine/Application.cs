// Stand-in for Unity's Application, Time, Screen, Debug, SystemInfo and QualitySettings (engine not rebuilt here)
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public sealed class Application
    {
        Application() { }
        /// <summary>
        /// Fixed to Android (and isMobilePlatform to true) in this stub, whatever machine runs it;
        /// Unity reports the platform it is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => PlayerPrefs.Folder;
        public static string loadedLevelName => Runtime.sceneName;
        public static int loadedLevel => Runtime.sceneIndex;

        // Level loads happen at the end of the frame; the calling code keeps running.
        public static void LoadLevel(string name) => Runtime.RequestLoad(name, false);
        public static void LoadLevel(int index) => Runtime.RequestLoad(Runtime.SceneAt(index), false);
        public static AsyncOperation LoadLevelAsync(string levelName) => Runtime.RequestLoad(levelName, false);
        public static AsyncOperation LoadLevelAsync(int index) => Runtime.RequestLoad(Runtime.SceneAt(index), false);
        public static void LoadLevelAdditive(string name) => Runtime.RequestLoad(name, true);
        public static void LoadLevelAdditive(int index) => Runtime.RequestLoad(Runtime.SceneAt(index), true);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Runtime.RequestLoad(levelName, true);
        public static AsyncOperation LoadLevelAdditiveAsync(int index) => Runtime.RequestLoad(Runtime.SceneAt(index), true);

        /// <summary>
        /// Only logs the URL in this stub; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Runtime.quitRequested = true;
            Runtime.SendToAll("OnApplicationQuit");
        }
    }

    public class Time
    {
        public static float time => (float)Runtime.time;
        public static float deltaTime => (float)Runtime.FrameTime * Runtime.timeScale;
        public static float unscaledDeltaTime => (float)Runtime.FrameTime;
        public static float realtimeSinceStartup => (float)Runtime.realtime;
        public static float timeScale { get => Runtime.timeScale; set => Runtime.timeScale = value; }
        public static int frameCount => Runtime.frameCount;
    }

    public sealed class Screen
    {
        Screen() { }
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public sealed class SystemInfo
    {
        SystemInfo() { }
        /// <summary>
        /// A fixed 2048 in this stub; Unity reports the device's memory in megabytes.
        /// </summary>
        public static int systemMemorySize => 2048;
    }

    public sealed class QualitySettings
    {
        QualitySettings() { }
        public static int masterTextureLimit { get; set; }
    }

    public class Debug
    {
        public static void Log(object message) => Write(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Runtime.LogException(exception);

        static string Text(object message) => message == null ? "Null" : message.ToString();
        static void Write(string line)
        {
            Console.WriteLine(line);
            Host.LogHook?.Invoke(line);
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
