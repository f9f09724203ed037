// Stand-ins for Unity's static services: Time, Debug (to the console), PlayerPrefs (kept in a
// file under Application.persistentDataPath), Application, SystemInfo, Screen and Input (no keys).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        private static readonly object consoleLock = new object();

        private static void Write(string level, object message)
        {
            lock (consoleLock)
            {
                Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        /// <summary>
        /// The context object is ignored and the text goes to the console; in Unity it picks the
        /// object the Editor highlights for the entry.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }
    }

    /// <summary>Settings kept in one file under Application.persistentDataPath, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i" + value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith("i") ? int.Parse(v.Substring(1)) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s" + value;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Only this call writes the file: Application.Quit does not call it, whereas Unity also
        /// writes its preferences on quitting.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            }
            File.WriteAllLines(FilePath, lines.ToArray());
        }

        /// <summary>Forgets what is in memory, so the next read loads the file, as after a restart.</summary>
        public static void Reload()
        {
            values = null;
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>UNITY_PERSISTENT_DATA_PATH when set, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                    {
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "evrevex-player");
                    }
                }
                return dataPath;
            }
        }

        /// <summary>From the LANG environment variable: ru gives Russian, anything else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                return lang.StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }

        public static bool runInBackground { get; set; }

        public static string loadedLevelName { get; private set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.Broadcast("OnApplicationQuit");
            Engine.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logged: unlike Unity, no browser or other application is opened.
            Debug.Log("Application.OpenURL " + url);
        }

        /// <summary>Scenes are not rebuilt: the scene's objects not kept with DontDestroyOnLoad go, and the name is kept.</summary>
        public static void LoadLevel(string name)
        {
            Debug.Log("Application.LoadLevel " + name);
            GameObject.UnloadScene();
            loadedLevelName = name;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // Built from the machine and user names, not the hardware-based identifier Unity
            // reports.
            get { return Environment.MachineName + "-" + Environment.UserName; }
        }

        public static string deviceModel
        {
            // A fixed value, whereas Unity reports the actual device model.
            get { return "PC"; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width
        {
            // A fixed portrait size, whereas Unity reports the actual screen or window size.
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }

        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>A headless player: no key is ever down.</summary>
    public static class Input
    {
        public static bool multiTouchEnabled { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
