// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Application,
// PlayerPrefs, Debug, Resources, ScreenCapture and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    public static class Input
    {
        internal static Touch? tap;
        static Vector3 lastPosition;
        internal static void Tap(Vector2 p)
        {
            tap = new Touch { position = p, phase = TouchPhase.Began };
            lastPosition = p;
        }
        internal static void EndFrame() { tap = null; }
        internal static void Reset() { tap = null; lastPosition = Vector3.zero; }
        public static int touchCount { get { return tap.HasValue ? 1 : 0; } }
        public static Touch[] touches { get { return tap.HasValue ? new[] { tap.Value } : new Touch[0]; } }
        public static Touch GetTouch(int index)
        {
            if (!tap.HasValue || index != 0) throw new ArgumentException("Index out of bounds.");
            return tap.Value;
        }
        public static bool GetMouseButtonDown(int button) { return button == 0 && tap.HasValue; }
        public static Vector3 mousePosition { get { return lastPosition; } }
    }

    public static class Screen
    {
        public static int width = 1136;
        public static int height = 640;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Taken from the LANG environment variable, with only Chinese, Japanese and English told
        /// apart, unlike Unity, which reads the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage = FromLocale(Environment.GetEnvironmentVariable("LANG"));
        /// <summary>
        /// Always NotReachable here, whereas Unity reports the device's current connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static bool isQuitting { get; internal set; }
        public static List<string> openedUrls = new List<string>();
        internal static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                string p = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TapStory");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// Only sets isQuitting and logs; a Unity player closes the application.
        /// </summary>
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// The URL is only recorded and logged; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }

        internal static SystemLanguage FromLocale(string lang)
        {
            lang = (lang ?? "").Replace('-', '_');
            if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK") || lang.StartsWith("zh_Hant")) return SystemLanguage.ChineseTraditional;
            if (lang.StartsWith("zh_CN") || lang.StartsWith("zh_Hans") || lang.StartsWith("zh_SG")) return SystemLanguage.ChineseSimplified;
            if (lang.StartsWith("zh")) return SystemLanguage.Chinese;
            if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
            if (lang.StartsWith("en") || lang == "" || lang == "C" || lang.StartsWith("C.") || lang == "POSIX") return SystemLanguage.English;
            return SystemLanguage.Unknown;
        }
    }

    // A key/value store kept in a file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File() { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        internal static void Reset() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File()))
                        foreach (string line in System.IO.File.ReadAllLines(File()))
                        {
                            int i = line.IndexOf('\t');
                            if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
        public static void Save() { System.IO.File.WriteAllLines(File(), Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value))); }
        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// or a normal quit.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
    }

    public static class Debug
    {
        public static List<string> log = new List<string>();
        public static void Log(object message) { log.Add(message?.ToString() ?? "Null"); Console.WriteLine(message); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return World.resources.TryGetValue(path, out Object o) ? o : null; }
    }

    public static class ScreenCapture
    {
        // A 1x1 blank PNG: there is no renderer here.
        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
        /// <summary>
        /// Writes a blank image immediately, whereas Unity captures the rendered frame once it is
        /// drawn.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), blankPng);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
        public static Scene GetActiveScene() { return new Scene { name = World.activeScene }; }
    }
}
