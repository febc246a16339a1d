// Stand-in for UnityEngine's Application, Screen, SystemInfo, Input and Debug (Unity engine, not rebuilt):
// a Linux player with a 1080x1920 screen, no touches, no keys; logs go to stderr.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        // GAME_DATA_DIR, else ~/.local/share/game-data; read on each use, so a test may point it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "Data")).FullName;

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    // No device input here: the player's taps go through the EventSystem handlers instead.
    public static class Input
    {
        public static bool multiTouchEnabled = true;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector3 acceleration => Vector3.zero;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetKeyUp(KeyCode key) => false;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void Break() { }
    }
}
