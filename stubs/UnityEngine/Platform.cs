// Stand-in for the Unity engine's device side, which cannot run here: input that the host sets,
// prefs in a text file, printed URLs and logs, and a stand-in phone for Android's Java calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, P = 112 }

    public static class Input
    {
        /// <summary>Set by the host; keysDown holds for the next frame only.</summary>
        public static Vector3 acceleration;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    /// <summary>Kept in the text file that PLAYERPREFS names, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static string bundleIdentifier = "";
        public static void OpenURL(string url) => Console.WriteLine("Open URL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>The stand-in phone's apps are those listed, comma-separated, in INSTALLED_PACKAGES.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className) => this.className = className;

        public T Call<T>(string methodName, params object[] args) => (T)(object)((className, methodName) switch
        {
            ("android.app.Activity", "getPackageManager") => new AndroidJavaObject("android.content.pm.PackageManager"),
            ("android.content.pm.PackageManager", "getLaunchIntentForPackage") =>
                (Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? "").Split(',').Contains((string)args[0])
                    ? new AndroidJavaObject("android.content.Intent") : null,
            _ => throw new MissingMethodException(className, methodName),
        });
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) : base(className) => this.className = className;

        public T GetStatic<T>(string fieldName) => className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity"
            ? (T)(object)new AndroidJavaObject("android.app.Activity")
            : throw new MissingFieldException(className, fieldName);
    }
}
