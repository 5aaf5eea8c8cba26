// Stand-in for Unity's UnityEngine.Application and Debug (engine not rebuilt), as the Unity Editor runs the code:
// platform WindowsEditor unless a stand-in-only setter changes it; data folders under UNITY_DATA_ROOT;
// Debug writes to the console (warnings, errors and exceptions to standard error).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, Unknown = 42
    }

    public static class Application
    {
        static RuntimePlatform currentPlatform = RuntimePlatform.WindowsEditor;
        static SystemLanguage language = SystemLanguage.English;

        public static RuntimePlatform platform { get { return currentPlatform; } }
        public static SystemLanguage systemLanguage { get { return language; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string unityVersion { get { return "5.4.2f2"; } }

        // Stand-in only: the platform the code sees (host's --android switch, tests).
        public static void SetPlatform(RuntimePlatform value) { currentPlatform = value; }
        // Stand-in only: the language the device reports.
        public static void SetSystemLanguage(SystemLanguage value) { language = value; }

        static string DataRoot
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "unity-data") : root;
            }
        }
        static string Folder(string name)
        {
            var path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        // No screen is rendered, so there is nothing to capture.
        public static void CaptureScreenshot(string filename) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Error.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.Error.WriteLine(Text(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public sealed class WWW
    {
        // Form-style escaping of the UTF-8 bytes as Unity's WWW does: space becomes '+', other reserved bytes %xx
        // (lower-case hex).
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            var sb = new System.Text.StringBuilder();
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
