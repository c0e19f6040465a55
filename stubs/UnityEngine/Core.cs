// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a file, Resources (files under
// Resources/, assets the host registered, blank art and sound placeholders), Application, Screen,
// Input fed by the host, Debug, JsonUtility, TextAsset and the asset types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine("[log] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("[exception] " + e);
        /// <summary>
        /// Nothing is drawn, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
    }

    /// <summary>Kept in memory and written to a file on Save (path: $PLAYERPREFS_PATH, else beside the program).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, (string type, string value)> prefs;

        public static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != ""
            ? p : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, (string type, string value)> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, (string, string)>();
                if (File.Exists(path))
                    foreach (var e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
                        prefs[e.Key] = (e.Value[0], e.Value[1]);
                return prefs;
            }
        }

        static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v.type == type ? v.value : null;

        public static void SetInt(string key, int value) => Prefs[key] = ("int", value.ToString());
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s) : defaultValue;
        public static void SetFloat(string key, float value) => Prefs[key] = ("float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, "float") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = ("string", value ?? "");
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();

        public static void Save()
        {
            string dir = Path.GetDirectoryName(path);
            if (dir != "") Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(Prefs.ToDictionary(e => e.Key, e => new[] { e.Value.type, e.Value.value })));
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file (a new run).</summary>
        public static void Reload() => prefs = null;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public TextAsset() : this("") { }
        public override string ToString() => text;
    }

    /// <summary>Blank placeholders for the game's art and sound: they carry a name only.</summary>
    public class Texture : Object { public int width, height; public TextureWrapMode wrapMode; }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// No pixels are copied, whereas Unity reads them from the active render target into the
        /// texture; Apply below likewise uploads nothing.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }
    public class Sprite : Object { public Texture2D texture; }
    public class AudioClip : Object { public float length; }
    public class Material : Object { public Color color = Color.white; public Vector2 mainTextureScale = Vector2.one, mainTextureOffset; }
    public class Mesh : Object { }
    public class PhysicsMaterial2D : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Type[] placeholders = { typeof(Sprite), typeof(AudioClip), typeof(AnimationClip), typeof(Texture), typeof(Texture2D), typeof(Material), typeof(PhysicsMaterial2D) };

        /// <summary>The project's Resources folder: $RESOURCES_PATH, else the nearest "Resources" above the program.</summary>
        public static string root
        {
            get
            {
                if (Environment.GetEnvironmentVariable("RESOURCES_PATH") is string p && p != "") return p;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
                return Path.Combine(AppContext.BaseDirectory, "Resources");
            }
        }

        internal static void Register(string path, Object asset) => assets[path] = asset;
        internal static void Clear() => assets.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (!assets.TryGetValue(path, out Object asset)) asset = LoadFile(path, type);
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object LoadFile(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file != null) return assets[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            string assetFile = Path.Combine(root, path + ".asset");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(assetFile)) return assets[path] = LoadAsset(assetFile, type);
            // If no file backs one of these art, sound or material types, a blank named
            // placeholder is returned and cached, whereas Unity's Resources.Load returns null for
            // a path that holds no asset.
            if (placeholders.Contains(type))
            {
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = path.Substring(path.LastIndexOf('/') + 1);
                return assets[path] = blank;
            }
            return null;
        }

        /// <summary>A ScriptableObject asset: a JSON file naming its class in "m_Script", a reference to another asset given as its Resources path.</summary>
        static Object LoadAsset(string file, Type type)
        {
            string json = File.ReadAllText(file);
            string script = JsonDocument.Parse(json).RootElement.GetProperty("m_Script").GetString();
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(x => x != null);
            if (t == null || !type.IsAssignableFrom(t)) return null;
            var asset = ScriptableObject.CreateInstance(t);
            asset.name = Path.GetFileNameWithoutExtension(file);
            JsonUtility.FromJsonOverwrite(json, asset);
            return asset;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) =>
            assets.Values.Concat(Engine.AllObjects()).Concat(Engine.AllObjects().SelectMany(g => g.components))
                .Where(type.IsInstanceOfType).Distinct().ToArray();

        /// <summary>
        /// Nothing is unloaded, and the operation returned carries no progress or completion state,
        /// unlike Unity's.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AsyncOperation : YieldInstruction { }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public static class Application
    {
        /// <summary>
        /// This is a fixed string, whereas Unity reports the version of the engine that is running.
        /// </summary>
        public static string unityVersion => "2019.4.0f1";
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// This is the folder of the PlayerPrefs file, so it follows $PLAYERPREFS_PATH, rather than
        /// Unity's per-platform persistent data folder.
        /// </summary>
        public static string persistentDataPath => Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.path));

        /// <summary>The addresses the game asked the device to open, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// No browser or app is opened here; the address is only recorded in openedURLs and logged,
        /// whereas Unity hands it to the device.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static event Action quitting;
        /// <summary>
        /// The program keeps running after this call: prefs are saved and quitting is raised.
        /// Unity's player shuts down instead, and the Editor ignores the call.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable here so the host can choose a size; in Unity, width and height are
        /// read-only and come from the window or display.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Input as the host feeds it: keys and mouse buttons pressed this frame, the pointer; no touches.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly bool[] buttonDown = new bool[3], buttonUp = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonDown[button];
        public static bool GetMouseButtonUp(int button) => buttonUp[button];
        public static Touch[] touches => new Touch[0];

        // ---- what the host feeds ----
        public static void PressKey(KeyCode key) => down.Add(key);
        public static void PressMouse(Vector3 position, int button = 0) { mousePosition = position; buttonDown[button] = true; }
        public static void ReleaseMouse(Vector3 position, int button = 0) { mousePosition = position; buttonUp[button] = true; }

        internal static void EndFrame()
        {
            down.Clear();
            Array.Clear(buttonDown, 0, 3);
            Array.Clear(buttonUp, 0, 3);
        }

        internal static void Clear()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Unity's JSON rules: public and [SerializeField] fields of [Serializable] types, arrays and lists.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            if (obj is Array) return "{}";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(w, obj);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (var f in Object.SerializedFields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type type)
        {
            switch (v)
            {
                case null when type == typeof(string): w.WriteStringValue(""); break;
                case null when typeof(IList).IsAssignableFrom(type): w.WriteStartArray(); w.WriteEndArray(); break;
                case null: w.WriteStartObject(); w.WriteEndObject(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); break;
                case IList list:
                    w.WriteStartArray();
                    Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    foreach (object item in list) WriteValue(w, item, et);
                    w.WriteEndArray();
                    break;
                default:
                    if (v.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
                    else WriteObject(w, v);
                    break;
            }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type.IsArray || type.IsPrimitive || type == typeof(string)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object obj)
        {
            if (string.IsNullOrEmpty(json)) return;
            using var doc = JsonDocument.Parse(json);
            ReadObject(doc.RootElement, obj);
        }

        static void ReadObject(JsonElement e, object obj)
        {
            foreach (var f in Object.SerializedFields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
        }

        static object ReadValue(JsonElement e, Type type, object existing)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            // An asset reference is read from a string holding its Resources path and loaded from
            // there, whereas Unity's JsonUtility reads references as instance IDs; an instanceID
            // object, as ToJson above writes, leaves the existing value in place here.
            if (typeof(Object).IsAssignableFrom(type)) return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), type) : existing;
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => ReadValue(x, et, null)).ToArray();
                if (type.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Length);
                    for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(type);
                foreach (object item in items) l.Add(item);
                return l;
            }
            object o = existing ?? Activator.CreateInstance(type, true);
            ReadObject(e, o);
            return o;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public float scaleFactor { get; set; } = 1;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}
