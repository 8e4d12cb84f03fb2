// Stand-in for the Unity engine's application services: Application, PlayerPrefs (kept in a file),
// Resources (files under a Resources folder beside the program), Debug, scenes, settings and the
// analytics calls (logged, there is no analytics server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// Always false, as in a built player; Unity gives true when run inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                // Takes the first word of the culture's English name: "English (United States)"
                // gives English, any Chinese culture gives Chinese and never ChineseSimplified or
                // ChineseTraditional as Unity can, and the invariant culture gives Unknown.
                return Enum.TryParse(culture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and ends the world: its objects are destroyed and no frame runs after.</summary>
        public static void Quit()
        {
            if (World.HasQuit) return;
            World.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            World.End();
        }

        internal static void Reset()
        {
            XR.XRSettings.Reset();
            Screen.width = 1920; Screen.height = 1080;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps prefs in the platform's store, such as the Windows registry; here they sit
        /// in a text file beside the program, one escaped key, a tab and the escaped value per
        /// line.
        /// </summary>
        internal static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        internal static void Reset() { values = null; }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(path, lines);
        }

        public static void DeleteAll() { Values.Clear(); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any shader path gives a shader, even one with no such asset, where Unity would give
            // null.
            if (systemTypeInstance == typeof(Shader)) return new Shader { name = path };
            string folder = Path.GetDirectoryName(Path.Combine(AppContext.BaseDirectory, "Resources", path));
            if (!Directory.Exists(folder)) return null;
            // The first file in the folder named like the path, with any extension, becomes a
            // TextAsset, so Load<T> of any other type gives null.
            foreach (string file in Directory.GetFiles(folder))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { World.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { World.Log("Warning: " + message); }
        public static void LogError(object message) { World.Log("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get { return false; } }
    }

    /// <summary>There is no remote settings server: every value is the default it is asked with.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        public static int GetInt(string key, int defaultValue) { return defaultValue; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>The host builds a scene's content; LoadScene raises sceneLoaded with its build index.</summary>
    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(int sceneBuildIndex)
        {
            Events.UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            // Raised within the call; Unity finishes a scene load at the next frame.
            if (handler != null) handler(new Scene { buildIndex = sceneBuildIndex }, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static string loadedDeviceName { get; private set; } = "";
        public static bool enabled { get; set; }
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        /// <summary>
        /// Takes effect at once; Unity loads the device at the next frame.
        /// </summary>
        public static void LoadDeviceByName(string deviceName) { loadedDeviceName = deviceName == "none" ? "" : deviceName; }
        internal static void Reset() { loadedDeviceName = ""; enabled = false; eyeTextureResolutionScale = 1f; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    /// <summary>There is no analytics server: each call logs the event and answers Ok.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> values = new List<string>();
            if (eventData != null) foreach (KeyValuePair<string, object> kv in eventData) values.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", values));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("Analytics transaction " + productId + ": " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}
