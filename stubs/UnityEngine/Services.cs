// Stand-in for the Unity engine (not Unity's code): Time, Debug, Application, Screen, Input,
// PlayerPrefs (a file in the save folder), Resources (blank placeholders named after their path),
// JsonUtility (public fields, through System.Text.Json), WWW (file:// and the shipped data's jar: URL),
// and the scene manager. Only the members src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime stays at a fixed 1/30 second here, while in Unity it is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float fixedTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.log(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.log("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// This is always false in this stub, unlike Unity, which returns true on mobile players.
        /// </summary>
        public static bool isMobilePlatform => false;
        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 2160;
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions => new[] { new Resolution { width = 1080, height = 2160 } };
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public enum KeyCode { A = 97, D = 100 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // set each frame by the start program
    public static class Input
    {
        internal static Vector3 _mousePosition;
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static Touch? touch;
        public static Vector3 mousePosition => _mousePosition;
        /// <summary>
        /// Only button 0 is ever reported as held or pressed, while Unity also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touch.HasValue) throw new ArgumentException("Index out of bounds.");
            return touch.Value;
        }
        public static bool GetKeyDown(KeyCode key) => false;          // the start program has no keyboard
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string File_ => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(File_))
                        values = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(File_)) ?? values;
                }
                return values;
            }
        }
        internal static void Reload() => values = null;
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? v : 0;
        /// <summary>
        /// Each SetInt writes the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(File_, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        // with no type asked, an image's path gives its texture (the game's images live under image/)
        public static Object Load(string path) => Load(path, path.StartsWith("image/") ? typeof(Texture) : typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// A load never gives null here, because any path yields a new blank object. Unity returns
        /// null when no asset exists at the path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
            {
                var go = new GameObject(path) { placeholder = true };
                go.SetActive(false);
                o = go;
            }
            else o = (Object)Activator.CreateInstance(systemTypeInstance, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            IgnoreReadOnlyProperties = true,
            WriteIndented = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        // Unity serializes public fields only (and no properties)
        static readonly JsonSerializerOptions fieldsOnly = new JsonSerializerOptions(options)
        {
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
            {
                Modifiers = { ti =>
                {
                    if (ti.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object) return;
                    foreach (var p in ti.Properties.ToArray())
                        if (!(p.AttributeProvider is System.Reflection.FieldInfo)) ti.Properties.Remove(p);
                } }
            }
        };
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";   // as Unity's does
            var s = JsonSerializer.Serialize(obj, obj.GetType(), fieldsOnly);
            return prettyPrint ? s : JsonNode.Parse(s).ToJsonString();
        }
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, fieldsOnly);
    }

    // file:// reads at once; jar:file://<dataPath>!/assets/<name> reads the shipped data file <name>
    public class WWW : IDisposable
    {
        /// <summary>
        /// The file is read synchronously in the constructor, so isDone is true at once. Unity's
        /// WWW fetches in the background over later frames.
        /// </summary>
        public WWW(string url)
        {
            string path = url;
            const string jar = "jar:file://";
            if (path.StartsWith(jar))
            {
                int bang = path.IndexOf("!/assets/", StringComparison.Ordinal);
                path = bang >= 0 ? Path.Combine(Application.dataPath, path.Substring(bang + "!/assets/".Length)) : path.Substring(jar.Length);
            }
            else if (path.StartsWith("file://")) path = path.Substring("file://".Length);
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else { bytes = new byte[0]; error = "Couldn't open file " + path; }
            text = System.Text.Encoding.UTF8.GetString(bytes);
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
        }
        public void Dispose() { }
        public bool isDone => true;
        public byte[] bytes { get; }
        public string error { get; }
        public string text { get; }
    }

    public class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        float _progress;
        bool finished;
        readonly string sceneName;
        readonly LoadSceneMode mode;
        internal AsyncOperation(string sceneName, LoadSceneMode mode) { this.sceneName = sceneName; this.mode = mode; }
        public bool allowSceneActivation { get; set; } = true;
        public float progress => finished ? 1f : _progress;
        internal bool isDone => finished;
        // loading goes on over a few frames; it holds at 0.9 until activation is allowed
        internal void Advance()
        {
            if (finished) return;
            _progress = Math.Min(0.9f, _progress + 0.3f);
            if (_progress >= 0.9f && allowSceneActivation)
            {
                Engine.asyncLoads.Remove(this);
                Engine.pendingLoads.Add((sceneName, mode, this));
            }
        }
        internal void Finish() { finished = true; _progress = 1f; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene { }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.pendingLoads.Add((sceneName, mode, null));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation(sceneName, mode);
            Engine.asyncLoads.Add(op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Engine.pendingUnloads.Add(sceneName);
            var op = new AsyncOperation(sceneName, LoadSceneMode.Additive);
            // The unload counts as finished at once, while in Unity the returned operation
            // completes over later frames.
            op.Finish();
            return op;
        }
    }
}
