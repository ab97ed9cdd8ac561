// Stand-in for Unity's runtime services: scenes, Time, Input, Screen, Debug, Application, SystemInfo,
// PlayerPrefs (a JSON file under persistentDataPath), JsonUtility (through Newtonsoft.Json), Resources
// (assets the host puts in, or JSON files in the game's Resources folder), Ping, WWW, attributes and the
// low-level PlayerLoop that UniTask hooks into.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(int buildIndex, string name) { handle = buildIndex; this.buildIndex = buildIndex; this.name = name; }
        public int handle { get; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.activeScene;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            EngineHost.pendingLoad = op;
            EngineHost.pendingLoadIndex = sceneBuildIndex;
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly int startFrame = Time.frameCount;
        bool finished;
        public bool allowSceneActivation { get; set; } = true;
        // Loading takes a few frames; without activation it holds at 0.9 as Unity's does.
        public float progress => finished ? 1 : Math.Min(0.9f, (Time.frameCount - startFrame) * 0.15f);
        public bool isDone => finished;
        internal void Finish() => finished = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// fixedTime is simply the frame time here, whereas in Unity it advances in whole
        /// fixed-timestep steps and can lag behind time.
        /// </summary>
        public static float fixedTime => time;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static readonly bool[] down = new bool[3], up = new bool[3];
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        /// <summary>Host side: the button goes down (or up) for the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) down[button] = true; else up[button] = true;
        }
        internal static void EndFrame() { Array.Clear(down, 0, 3); Array.Clear(up, 0, 3); }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogAssertion(object message) => LogError(message);
        public static void LogException(Exception exception)
        {
            // Besides printing, each logged exception is kept in EngineHost.Exceptions, which
            // Unity's Debug does not do.
            EngineHost.Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static event Action quitting;
        internal static void ClearQuitting() => quitting = null;
        public static bool isEditor => false;
        public static string dataPath => AppContext.BaseDirectory;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

        public static SystemLanguage systemLanguage
        {
            // Unity reads the operating system's language, but here it comes from the current UI
            // culture: zh-TW, zh-HK, zh-MO or a Hant name give ChineseTraditional and other
            // Chinese ChineseSimplified; otherwise the first English word of the neutral culture
            // is parsed as an enum name (fr-CA goes to its parent fr, "French", so French), and
            // the invariant culture, whose word "Invariant" does not parse, gives English.
            get
            {
                var c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                var english = (c.IsNeutralCulture || c.Parent == CultureInfo.InvariantCulture ? c : c.Parent).EnglishName.Split(' ')[0];
                return Enum.TryParse(english, out SystemLanguage l) ? l : c.Name == "" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            // Only the first call logs and raises quitting; unlike Unity, the process does not
            // exit, and only the IsQuitting flag on EngineHost is set.
            if (EngineHost.IsQuitting) return;
            Debug.Log("Application.Quit");
            EngineHost.IsQuitting = true;
            quitting?.Invoke();
        }

        /// <summary>
        /// The URL is only logged and nothing is opened, unlike Unity's OpenURL.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static class SystemInfo
    {
        // Stable for this machine: a hash of its machine id, or of its name where it has none.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        /// <summary>
        /// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting; the table is read again from disk whenever
        /// persistentDataPath points somewhere new.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public static class JsonUtility
    {
        // Unity's serializer: public fields and [SerializeField] private ones, in declaration order; no properties.
        internal sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, Settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);
        public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, Settings);
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Where the game's Resources folder is shipped beside the program.</summary>
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Host side: an asset the build would have held at that path (a prefab, a SceneInfo, a TipInfo, ...).</summary>
        public static void Add(string path, Object asset) => assets[path] = asset;
        internal static void Clear() => assets.Clear();

        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out var a)) return a as T;
            var json = Path.Combine(Folder, path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(json))
            {
                var so = ScriptableObject.CreateInstance(typeof(T));
                JsonUtility.FromJsonOverwrite(File.ReadAllText(json), so);
                so.name = Path.GetFileName(path);
                return (T)(Object)so;
            }
            var txt = Path.Combine(Folder, path + ".txt");
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(txt)) return (T)(Object)new TextAsset(File.ReadAllText(txt)) { name = Path.GetFileName(path) };
            return null;
        }

        static readonly Dictionary<string, Object> builtin = new Dictionary<string, Object>();
        /// <summary>The engine's own assets (its fonts): one for each path, named as the file.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            if (!builtin.TryGetValue(path, out var a))
            {
                builtin[path] = a = (T)Activator.CreateInstance(typeof(T));
                a.name = Path.GetFileNameWithoutExtension(path);
            }
            return (T)a;
        }

        /// <summary>
        /// LoadAll sees only assets put in through Add, so JSON or text files in the Resources
        /// folder, which Load can read, are never listed, unlike Unity, which loads everything
        /// under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.Where(p => p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")).Select(p => p.Value).OfType<T>().ToArray();
    }

    public sealed class Ping
    {
        public Ping(string address)
        {
            new System.Net.NetworkInformation.Ping().SendPingAsync(address, 1000).ContinueWith(t =>
            {
                time = t.Status == TaskStatus.RanToCompletion && t.Result.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)t.Result.RoundtripTime : -1;
                isDone = true;
            });
        }
        public bool isDone { get; private set; }
        public int time { get; private set; } = -1;
    }

    public sealed class WWWForm
    {
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();
        public byte[] data { get; } = new byte[0];
    }

    public sealed class AssetBundle : Object { }
    public struct Hash128 { }

    // WWW over HttpClient, done when the response has arrived.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            foreach (var h in headers ?? new Dictionary<string, string>()) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            client.SendAsync(req).ContinueWith(async t =>
            {
                try
                {
                    var resp = t.Result;
                    bytes = await resp.Content.ReadAsByteArrayAsync();
                    responseHeaders = resp.Headers.Concat(resp.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(",", h.Value));
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { error = (e.InnerException ?? e).Message; }
                isDone = true;
            });
        }
        /// <summary>
        /// Every overload ignores version, hash and crc and downloads again with no cache, and
        /// assetBundle below is always null, whereas Unity's call caches the bundle and exposes it.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url);
        public volatile bool isDone;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// progress jumps straight from 0 to 1 when the response arrives, with none of the
        /// intermediate values Unity reports.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public AssetBundle assetBundle => null;
        /// <summary>
        /// Dispose does nothing here, so the request keeps running, whereas Unity's Dispose aborts
        /// it.
        /// </summary>
        public void Dispose() { }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { types = new[] { type }; }
        internal Type[] types;
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;
        public delegate void UpdateFunction();
    }

    // The frame's phases; EngineHost runs the update delegates that a library inserted into them.
    public static class PlayerLoop
    {
        /// <summary>
        /// Each of the seven phases starts with an empty subSystemList, unlike Unity's default
        /// loop, whose phases hold the engine's own systems, so only what a library inserts is
        /// found here.
        /// </summary>
        internal static PlayerLoopSystem current = new PlayerLoopSystem
        {
            subSystemList = new[] { typeof(UnityEngine.PlayerLoop.Initialization), typeof(UnityEngine.PlayerLoop.EarlyUpdate), typeof(UnityEngine.PlayerLoop.FixedUpdate),
                typeof(UnityEngine.PlayerLoop.PreUpdate), typeof(UnityEngine.PlayerLoop.Update), typeof(UnityEngine.PlayerLoop.PreLateUpdate), typeof(UnityEngine.PlayerLoop.PostLateUpdate) }
                .Select(t => new PlayerLoopSystem { type = t, subSystemList = new PlayerLoopSystem[0] }).ToArray()
        };
        public static PlayerLoopSystem GetCurrentPlayerLoop() => current;
        public static void SetPlayerLoop(PlayerLoopSystem loop) => current = loop;
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization { }
    public struct EarlyUpdate { }
    public struct FixedUpdate { }
    public struct PreUpdate { }
    public struct Update { }
    public struct PreLateUpdate { }
    public struct PostLateUpdate { }
}
