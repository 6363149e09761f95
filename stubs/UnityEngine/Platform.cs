// Stand-in for the rest of the Unity engine that the scripts call: Debug, Time, Resources,
// PlayerPrefs, Application (an Android phone), Screen, Input, SystemInfo, AudioSource,
// ParticleSystem, textures, Camera, UnityEngine.UI.Text and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Files = new Dictionary<string, Object>();

        /// <summary>A prefab registered under that path, else a file of that name under the Resources folder.</summary>
        public static Object Load(string path)
        {
            Object found;
            if (s_Prefabs.TryGetValue(path, out found) || s_Files.TryGetValue(path, out found))
                return found;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            // Only .txt, .csv and .json give text; any other file becomes an empty 1×1 Texture2D,
            // whereas Unity loads each asset as its own type, such as audio or a texture at its
            // real size.
            found = ext == ".txt" || ext == ".csv" || ext == ".json" ? new TextAsset(File.ReadAllText(file)) : (Object)new Texture2D(1, 1);
            found.name = Path.GetFileName(path);
            s_Files[path] = found;
            return found;
        }

        /// <summary>
        /// Does nothing here; Unity frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }

        /// <summary>
        /// Stand-in only: registers a prefab asset under a path. The objects made by build are
        /// assets: they never run Awake, Start or Update; their instances do.
        /// </summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Engine.BuildingAssets = true;
            try
            {
                GameObject prefab = build();
                prefab.name = Path.GetFileName(path);
                s_Prefabs[path] = prefab;
            }
            finally
            {
                Engine.BuildingAssets = false;
            }
        }

        internal static void Clear()
        {
            s_Prefabs.Clear();
        }
    }

    /// <summary>A key=value file in the working folder, or where PLAYERPREFS points.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0)
                                s_Values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android, BlackBerryPlayer }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Vietnamese, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>From the LANG environment variable; English when it is not set.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG");
                if (string.IsNullOrEmpty(lang) || lang.StartsWith("C") || lang.StartsWith("en"))
                    return SystemLanguage.English;
                string[] codes = { "zh", "en", "fr", "de", "it", "ja", "ko", "pt", "ru", "es", "vi" };
                int i = Array.IndexOf(codes, lang.Substring(0, Math.Min(2, lang.Length)));
                return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address; Unity opens it.
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>Saves the prefs and ends the frame loop.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>Settable in the stand-in only.</summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public enum KeyCode { None, Escape }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static Gyroscope gyro { get; } = new Gyroscope();

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        /// <summary>Stand-in only: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { s_Pressed.Add(key); }

        internal static void BeginFrame()
        {
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }

        internal static void EndFrame() { s_Down.Clear(); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The host computer's name, not a device model as in Unity.
        /// </summary>
        public static string deviceModel { get { return Environment.MachineName; } }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;

        /// <summary>
        /// Stays true until Stop; in Unity it turns false once a clip that does not loop has played
        /// to its end.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public readonly int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 1;

        /// <summary>The first camera in the scene.</summary>
        public static Camera main { get { return Engine.FindFirst<Camera>(); } }

        /// <summary>For an orthographic camera looking down z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            Vector3 d = p - transform.position;
            float vx = d.x / (2 * orthographicSize * w / h) + 0.5f, vy = d.y / (2 * orthographicSize) + 0.5f;
            return new Vector3(rect.x * Screen.width + vx * w, rect.y * Screen.height + vy * h, d.z);
        }
    }

    public class SerializeField : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class ExecuteInEditMode : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
