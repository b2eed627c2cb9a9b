// Stand-in for Unity's Application, Time, Debug, Input, Screen, Cursor, ScreenCapture, PlayerPrefs, Resources, SortingLayer, Gizmos (Unity is not to be had here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static string s_Persistent;

        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// A fixed string unless assigned, whereas Unity's version is read-only and comes from the
        /// project's player settings.
        /// </summary>
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Always true here, whereas Unity reports false when the editor is not in play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static RuntimePlatform platform { get; set; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get
            {
                if (s_Persistent == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    string product = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
                    s_Persistent = Path.Combine(root, "DefaultCompany", product);
                    Directory.CreateDirectory(s_Persistent);
                }
                return s_Persistent;
            }
            // Unity's persistentDataPath is read-only. Here it can be replaced, and a path set
            // this way is returned as given, without its directory being created.
            set { s_Persistent = value; }
        }

        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// Only logs the address, whereas Unity opens it with the system's default handler, such as
        /// the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void LoadLevel(string name) { Host.RequestScene(name); }

        public static void LoadLevel(int index)
        {
            string name = Host.SceneName(index);
            if (name == null) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            else Host.RequestScene(name);
        }

        public static string loadedLevelName { get { return Host.ActiveSceneName; } }
        public static int loadedLevel { get { return Host.SceneIndex(Host.ActiveSceneName); } }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : "Error: ";
            Console.WriteLine(prefix + message + (string.IsNullOrEmpty(stackTrace) ? "" : "\n" + stackTrace));
            logMessageReceived?.Invoke(message, stackTrace ?? "", type);
        }
    }

    public static class Time
    {
        internal static double s_Time, s_Unscaled;
        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// There is no timeScale here. deltaTime is the step the host passes, and time grows by it
        /// unscaled, whereas Unity scales both by Time.timeScale.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            s_Time += deltaTime;
            s_Unscaled += dt;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(Text(message), null, LogType.Log); }
        /// <summary>
        /// The context object is ignored, whereas Unity uses it to link the message to that object
        /// in the editor console.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Application.Log(Text(message), null, LogType.Error); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            var frames = new List<string>();
            foreach (string line in (exception.StackTrace ?? "").Split('\n'))
                if (!line.Contains(" System.Reflection.") && !line.Contains("InvokeStub_")) frames.Add(line.TrimEnd('\r'));
            Application.Log(exception.GetType().Name + ": " + exception.Message, string.Join("\n", frames), LogType.Exception);
        }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // Keys and the mouse position are set by the host; a key set down is down for the next frame only.
    public static class Input
    {
        static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static void SetKeyDown(KeyCode key) { s_Pending.Add(key); }

        internal static void NextFrame()
        {
            s_Down = s_Pending;
            s_Pending = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 800;
        public static bool fullScreen { get; set; }

        /// <summary>
        /// Always the same two sizes, whereas Unity lists the modes the current monitor supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 800 },
                    new Resolution { width = 1920, height = 1080 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() { SetResolution(1280, 800, false); }
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        /// <summary>
        /// Does nothing, whereas Unity replaces the mouse cursor with the texture at the given
        /// hotspot.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class ScreenCapture
    {
        // Writes a blank (black) PNG of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            try { File.WriteAllBytes(filename, Png.Encode(Screen.width, Screen.height, null)); }
            catch (Exception e) { Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message); }
        }
    }

    // key=value lines in persistentDataPath/PlayerPrefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                string path = FilePath;
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) s_Values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return s_Values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Reset() { s_Values = null; }
    }

    // Assets the host registered by path (a GameObject becomes a prefab kept across scene loads).
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
            {
                Host.Prefab(go);
                go.m_Persistent = true;
            }
            s_Assets[path.Replace('\\', '/')] = obj;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object obj;
            if (!s_Assets.TryGetValue(path.Replace('\\', '/'), out obj) || obj == null) return null;
            if (systemTypeInstance.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        internal static void Clear() { s_Assets.Clear(); }
    }

    public static class SortingLayer
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int> { { "Default", 0 } };

        // Layers come into being when named; an empty name is invalid.
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int id;
            if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count;
            return id;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing, whereas Unity draws a solid sphere in the editor's scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    internal static class Png
    {
        static readonly uint[] s_Crc = new uint[256];

        static Png()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                s_Crc[n] = c;
            }
        }

        internal static uint Crc32(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = s_Crc[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        // RGBA 8-bit; pixels bottom row first as Unity's, null = opaque black.
        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 p = pixels != null ? pixels[y * width + x] : new Color32(0, 0, 0, 255);
                        row[1 + x * 4] = p.r; row[2 + x * 4] = p.g; row[3 + x * 4] = p.b; row[4 + x * 4] = p.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            BigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, buf, 8, data.Length);
            BigEndian(buf, 8 + data.Length, Crc32(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        // Width and height from a PNG's IHDR, or false.
        internal static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }
}
