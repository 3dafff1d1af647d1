// Stand-in for Unity's application services: Time, Application, Screen, Input, Debug, PlayerPrefs,
// WWW, AssetBundle (blank placeholder assets), async operations and the attribute types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Time
    {
        static float s_time;
        public static float time { get { return s_time; } }
        /// <summary>
        /// Simulated time again, advancing by a fixed step each frame, while Unity reports real
        /// seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_time; } }
        /// <summary>
        /// Every frame is the same fixed step, whatever the real frame took.
        /// </summary>
        public static float deltaTime { get { return UnityPlayer.FRAME_TIME; } }
        public static int frameCount { get; private set; }
        internal static void Advance() { s_time += UnityPlayer.FRAME_TIME; frameCount++; }
    }

    public static class Application
    {
        internal static string s_loadedLevelName = "";
        public static RuntimePlatform platform = RuntimePlatform.WindowsWebPlayer;
        public static string absoluteURL = "";
        public static string dataPath = "";
        public static int targetFrameRate = 50;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get { return s_loadedLevelName; } }

        // The host page: takes the script text of ExternalEval/ExternalCall (set by the game centre stand-in).
        public static Action<string> ExternalHandler;

        public static void ExternalEval(string script)
        {
            if (ExternalHandler != null) ExternalHandler(script);
        }
        public static void ExternalCall(string functionName, params object[] args)
        {
            string call = functionName;
            if (args.Length > 0)
            {
                string[] parts = new string[args.Length];
                for (int i = 0; i < args.Length; i++) parts[i] = args[i] is string ? "'" + args[i] + "'" : Convert.ToString(args[i], System.Globalization.CultureInfo.InvariantCulture);
                call = functionName + "(" + string.Join(",", parts) + ")";
            }
            ExternalEval(call);
        }

        public static void Quit() { UnityPlayer.s_quitRequested = true; }
        public static void CancelQuit() { UnityPlayer.s_quitCancelled = true; }
        /// <summary>
        /// Only logs the file name; no image is written, unlike Unity.
        /// </summary>
        public static void CaptureScreenshot(string file) { UnityPlayer.Log("[log] screenshot ", file); }

        public static bool CanStreamedLevelBeLoaded(string name) { return UnityPlayer.HasScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return UnityPlayer.RequestLevel(name); }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable fields with a fixed starting size, where Unity's width and height are read-only
        /// and follow the window.
        /// </summary>
        public static int width = 1024;
        public static int height = 703;
        public static bool fullScreen;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static bool s_mouseDown;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode k) { return UnityPlayer.s_keysDown.Contains(k); }
        /// <summary>
        /// Only button 0 is tracked, and GetMouseButton gives the same answer, so a held button
        /// counts only in frames where the stub marks it pressed; Unity tracks every button, and
        /// held state apart from presses.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return b == 0 && s_mouseDown; }
        public static bool GetMouseButton(int b) { return GetMouseButtonDown(b); }
    }

    public static class Debug
    {
        public static void Log(object message) { UnityPlayer.Log("[log] ", message); }
        public static void LogError(object message) { UnityPlayer.Log("[error] ", message); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    // A key/value file; the Player sets its path.
    public static class PlayerPrefs
    {
        static string s_path;
        static Dictionary<string, string> s_values = new Dictionary<string, string>();

        public static string FilePath
        {
            get { return s_path; }
            set
            {
                s_path = value;
                s_values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) s_values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                }
            }
        }

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_values.Remove(key); }
        public static void DeleteAll() { s_values.Clear(); }
        public static void SetString(string key, string value) { s_values[key] = value ?? ""; }
        public static void SetInt(string key, int value) { s_values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { s_values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string def) { string v; return s_values.TryGetValue(key, out v) ? v : def; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int def) { int i; return s_values.ContainsKey(key) && int.TryParse(s_values[key], out i) ? i : def; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float def)
        {
            float f;
            return s_values.ContainsKey(key) && float.TryParse(s_values[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : def;
        }
        public static void Save()
        {
            if (s_path == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in s_values) lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(s_path, lines);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds, m_until;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority;
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    // A placeholder bundle: the file's first line names the main asset's type (and its name); for a
    // GameObject the next lines name its child objects ("path/name") and, after "+", the components
    // of the object or of the root ("+MeshRenderer", "hand +Animation"), whose serialized arrays and
    // lists are empty, as a prefab's are. The main asset is a blank asset of that type.
    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }

        /// <summary>
        /// The bundle is parsed at once and the request is already done, whereas Unity's request
        /// completes over later frames.
        /// </summary>
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            AssetBundleCreateRequest req = new AssetBundleCreateRequest();
            req.assetBundle = Parse(binary);
            req.isDone = true; req.progress = 1;
            return req;
        }

        internal static AssetBundle Parse(byte[] binary)
        {
            if (binary == null) return null;
            string[] lines = System.Text.Encoding.UTF8.GetString(binary).Replace("\r", "").Split('\n');
            string[] head = lines[0].Trim().Split(' ');
            Object asset = CreateAsset(head[0], lines);
            if (asset == null) return null;
            if (head.Length > 1) asset.name = head[1];
            AssetBundle b = new AssetBundle();
            b.mainAsset = asset;
            return b;
        }

        static Object CreateAsset(string type, string[] lines)
        {
            switch (type)
            {
                case "GUISkin": return new GUISkin();
                case "Texture2D": case "Texture": return new Texture2D(4, 4);
                case "AudioClip": return new AudioClip();
                case "Font": return new Font();
                case "Material": return new Material((Shader)null);
                case "TextAsset": return new TextAsset(string.Join("\n", lines, 1, lines.Length - 1));
                case "GameObject":
                    GameObject go = new GameObject("placeholder", false);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        string[] parts = lines[i].Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 0) continue;
                        GameObject target = go;
                        if (!parts[0].StartsWith("+"))
                        {
                            Transform parent = go.transform;
                            string child = parts[0];
                            int slash = child.LastIndexOf('/');
                            if (slash > 0) { parent = go.transform.Find(child.Substring(0, slash)) ?? go.transform; child = child.Substring(slash + 1); }
                            target = new GameObject(child, false);
                            target.transform.SetParentRaw(parent);
                        }
                        foreach (string p in parts)
                            if (p.StartsWith("+")) MonoBehaviour.EmptySerialized(target.AddComponent(ComponentType(p.Substring(1))));
                    }
                    return go;
            }
            return null;
        }

        static Type ComponentType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException) { continue; }
                foreach (Type t in types)
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            }
            throw new ArgumentException("no component type " + name);
        }

        /// <summary>
        /// Any name is reported as present, unlike Unity, which checks the bundle's contents.
        /// </summary>
        public bool Contains(string name) { return true; }
        /// <summary>
        /// Does nothing; Unity frees the bundle and, when asked, the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // Reads file:// URLs and plain paths from disk, http:// through HttpClient.
    public class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient();
        Task<byte[]> m_task;
        byte[] m_bytes;
        string m_error;
        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; }

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                m_task = s_http.GetByteArrayAsync(url);
                return;
            }
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { m_bytes = File.ReadAllBytes(path); }
            catch (Exception e) { m_error = e.Message; }
        }

        /// <summary>
        /// The version is ignored and nothing is cached: each call reads or downloads anew.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public bool isDone { get { return m_task == null || m_task.IsCompleted; } }
        /// <summary>
        /// Only 0 or 1, never a fraction as Unity gives during a download.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public string error
        {
            get
            {
                if (m_task != null && m_task.IsFaulted) return m_task.Exception.GetBaseException().Message;
                return m_error;
            }
        }
        public byte[] bytes
        {
            get
            {
                if (m_task != null && m_task.IsCompleted && !m_task.IsFaulted) return m_task.Result;
                return m_bytes ?? new byte[0];
            }
        }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { Texture2D t = new Texture2D(4, 4); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle { get { return AssetBundle.Parse(bytes); } }
        public void LoadUnityWeb() { UnityPlayer.LoadUnityWeb(); }
        public void Dispose() { }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        internal TextAsset(string t) { text = t; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    // Play makes isPlaying true for the clip's length (0 for a placeholder).
    public class AudioSource : Behaviour
    {
        float m_endTime = -1;
        bool m_paused;
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public float panLevel = 1;
        public float time;
        public bool isPlaying { get { return !m_paused && (loop && m_endTime >= 0 || Time.time < m_endTime); } }
        /// <summary>
        /// Pitch is ignored and time is not advanced: a 2 s clip at pitch 2 reports playing for 2 s
        /// here, where Unity's would end after about 1 s; a placeholder clip of length 0 never
        /// reports playing unless looped.
        /// </summary>
        public void Play() { m_paused = false; m_endTime = Time.time + (clip != null ? clip.length : 0); }
        public void Stop() { m_paused = false; m_endTime = -1; }
        public void Pause() { m_paused = true; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
