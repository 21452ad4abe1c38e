// Stand-in for Unity's UnityEngine.Application, PlayerPrefs (kept in a file), Debug and Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// Always true here. Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always LinuxPlayer here, whatever machine runs the program. Unity reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.RequestLoad(name); }
        public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

        public static void OpenURL(string url) { EngineHost.WriteLog("[OpenURL] " + url); }

        public static void Quit() { EngineHost.Quit(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void UseMemory()
        {
            values = new Dictionary<string, string>();
            file = null;
        }

        /// <summary>Keeps the prefs in this file, read now and written on Save and on quit.</summary>
        public static void UseFile(string path)
        {
            UseMemory();
            file = path;
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void SetInt(string key, int value) { values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { values[key] = "s" + value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }

        public static void Save()
        {
            if (file == null)
                return;
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(file, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.WriteLog(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { EngineHost.WriteLog("Warning: " + (message == null ? "Null" : message.ToString())); }
        public static void LogError(object message) { EngineHost.WriteLog("Error: " + (message == null ? "Null" : message.ToString())); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Both draw calls do nothing. Unity draws gizmos only in the editor's Scene view, so a
        /// player build shows none either.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
