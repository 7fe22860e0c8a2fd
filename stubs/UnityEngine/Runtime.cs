// Stand-in for Time, Input, Screen, Application, Cursor, Debug, PlayerPrefs, JsonUtility, Resources
// and TextAsset: the host sets input and the frame step; data lives under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static float step = 1f / 60f;
        public static float deltaTime => step;
        public static float unscaledDeltaTime => step;
        public static float timeScale => 1f;
        internal static float fixedDeltaTime => 0.02f;
        internal static void Advance() => now += step;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mouse;
        internal static Touch[] touchList = new Touch[0];

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear();
            mouse = Vector3.zero; touchList = new Touch[0];
        }

        internal static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
        internal static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended)
                .Select(t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToArray();
        }

        /// <summary>One finger (id 0): Began puts it down, Moved moves it, Ended lifts it where it is.</summary>
        internal static void Finger(TouchPhase phase, Vector2 position)
        {
            Vector2 last = touchList.Length > 0 ? touchList[0].position : position;
            if (phase == TouchPhase.Ended) position = last;
            touchList = new[] { new Touch { phase = phase, position = position, deltaPosition = position - last } };
        }

        static KeyCode Named(string name) =>
            name == "up" ? KeyCode.UpArrow : name == "down" ? KeyCode.DownArrow : name == "left" ? KeyCode.LeftArrow
            : name == "right" ? KeyCode.RightArrow : Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKey(string name) => GetKey(Named(name));
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static Vector3 mousePosition => mouse;
        /// <summary>The wheel, as the host sets the axis "Mouse ScrollWheel".</summary>
        public static Vector2 mouseScrollDelta => new Vector2(0, GetAxis("Mouse ScrollWheel"));
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int i) => touchList[i];
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        static Resolution R(int w, int h) => new Resolution { width = w, height = h };
        public static Resolution[] resolutions => new[] { R(800, 600), R(1024, 768), R(1280, 720), R(1280, 800), R(1366, 768), R(1920, 1080) };
        public static Resolution currentResolution => R(1920, 1080);
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }
    }

    public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, Android = 11 }
    public enum SystemLanguage { English = 10, Russian = 30 }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else game_data under the user's local data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game_data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>The platform of this build: Android with UNITY_ANDROID, else the game's desktop (Windows) player.</summary>
#if UNITY_ANDROID
        public static RuntimePlatform platform => RuntimePlatform.Android;
#else
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
#endif
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
        internal static bool quitting;
        internal static string openedUrl;

        public static void Quit()
        {
            foreach (Component c in Engine.components.ToList())
                if (c is Behaviour b && b.awoken && !c.destroyed) Engine.Call(c, "OnApplicationQuit");
            quitting = true;
        }

        public static void OpenURL(string url)
        {
            openedUrl = url;
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    static class Debug
    {
        internal static void Log(object message) => Console.WriteLine(message);
        internal static void LogError(object message) => Console.Error.WriteLine(message);
        internal static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    /// <summary>Kept in persistentDataPath/playerprefs.json, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string loadedFrom;
        internal static void Reset() => data = null;

        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    data = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, JsonElement>();
                }
                return data;
            }
        }

        static void Set(string key, object value)
        {
            Data[key] = JsonSerializer.SerializeToElement(value);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(data));
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            if (Data.Remove(key)) System.IO.File.WriteAllText(File, JsonSerializer.Serialize(data));
        }
        public static int GetInt(string key) => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0;
        public static string GetString(string key) => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
    }

    public static class Resources
    {
        internal static Dictionary<string, List<Object>> registered = new Dictionary<string, List<Object>>();

        public static T[] LoadAll<T>(string path) where T : Object =>
            registered.TryGetValue(path, out List<Object> l) ? l.OfType<T>().ToArray() : new T[0];

        /// <summary>A TextAsset is read from Resources/&lt;path&gt;.bytes beside the build.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".bytes");
            return typeof(T) == typeof(TextAsset) && System.IO.File.Exists(file) ? (T)(Object)new TextAsset(System.IO.File.ReadAllBytes(file)) : null;
        }
    }
}
