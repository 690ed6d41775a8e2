// Stand-in for Unity's static services: Time, Input, Application, Random, Debug, PlayerPrefs, Resources, scenes, layers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float dt;
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)Engine.now;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Always 0.02 however long the frame ran, while Unity gives the real frame time.
        /// </summary>
        public static float unscaledDeltaTime => 0.02f;
    }

    public static class Input
    {
        internal static bool mouse;
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// Only the left button (0) can read as held, and other buttons always give false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97, B, C, D, E, F, G, H, I, J, K
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string data;
        /// <summary>
        /// Fixed to Android on every machine, while Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string productName { get; internal set; } = "Game";
        public static string companyName { get; internal set; } = "DefaultCompany";
        public static string version { get; internal set; } = "1.0";
        public static string persistentDataPath { get => data ?? Path.Combine(Path.GetTempPath(), companyName, productName); set => data = value; }
        /// <summary>
        /// Only writes the address to the output, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Host.Output("OpenURL: " + url);
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Random
    {
        static System.Random r = new System.Random();
        public static void InitState(int seed) => r = new System.Random(seed);
        public static int Range(int min, int max) => min >= max ? min : r.Next(min, max);
        public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Output(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors go out exactly like Log, with no level or stack trace, and DrawRay
        /// draws nothing.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> d;
        static readonly CultureInfo CI = CultureInfo.InvariantCulture;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        // One line a key: type letter, key and value, tab separated and escaped.
        static Dictionary<string, object> D
        {
            get
            {
                if (d != null)
                    return d;
                d = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                    {
                        var v = Uri.UnescapeDataString(p[2]);
                        d[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CI) : p[0] == "f" ? float.Parse(v, CI) : v;
                    }
                return d;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => D[key] = value;
        public static void SetFloat(string key, float value) => D[key] = value;
        public static void SetString(string key, string value) => D[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, D.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CI))));
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> map = new Dictionary<string, Object>();
        public static Object Load(string path) => map.TryGetValue(path, out var o) ? o : null;
    }

    public class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            var p = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            // Writes the same fixed image bytes whatever is on screen, while Unity saves the
            // rendered frame.
            File.WriteAllBytes(p, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        }
    }

    public struct LayerMask
    {
        internal static Dictionary<string, int> names;
        internal static void Reset() => names = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
        public static int NameToLayer(string layerName) => names.TryGetValue(layerName, out var i) ? i : -1;
        static LayerMask() => Reset();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public readonly int buildIndex;
        public readonly string name;

        internal Scene(int i, string n)
        {
            buildIndex = i;
            name = n;
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.active, Engine.active < Engine.scenes.Count ? Engine.scenes[Engine.active].name : null);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Engine.scenes.FindIndex(s => s.name == sceneName));

        // The load happens at the end of the frame; the operation is done once it has.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
            {
                Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: it is not in the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            Engine.load = sceneBuildIndex;
            Engine.ops.Add(op);
            return op;
        }
    }
}
