// Unity エンジンの代役: Application・Debug・Resources・PlayerPrefs・Handheld・AndroidJava (端末や Java はなく、呼び出しを記録する)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { Japanese, English, Chinese, Korean, French, German, Spanish, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-stub-data");

        /// <summary>
        /// Platform, language and reachability are settable fixed values here, where Unity reads
        /// them from the device and lets no code set them.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Settable here and placed under the temp folder; Unity's path is read-only.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = Path.GetFullPath(value); }
        }

        public static void OpenURL(string url) => Debug.Log("[URL] " + url);

        // 画面はないので 1x1 の白い PNG を書く
        public static void CaptureScreenshot(string filename)
        {
            // Written immediately; Unity captures at the end of the frame.
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            Debug.Log("[Screenshot] " + filename);
        }
    }

    public static class Debug
    {
        static readonly List<string> lines = new List<string>();

        /// <summary>ホスト用: 記録された行を取り出して空にする</summary>
        public static List<string> Drain()
        {
            lock (lines)
            {
                List<string> copy = lines.ToList();
                lines.Clear();
                return copy;
            }
        }

        /// <summary>
        /// Lines are kept in memory until Drain rather than printed to a console.
        /// </summary>
        public static void Log(object message) { lock (lines) lines.Add(message?.ToString()); }
        public static void LogError(object message) => Log("Error: " + message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>ホスト用: プレハブはシーンと同じくホストが作って登録する</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            foreach (Transform t in prefab.transform.Tree()) t.gameObject.asset = true;
            prefabs[path] = prefab;
        }

        internal static void Clear() => prefabs.Clear();

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : Asset(file);
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).ToArray();
        }

        static Object Asset(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".wav": case ".ogg": case ".mp3": return new AudioClip(name);
                // Any file that is not audio becomes a TextAsset here, whereas Unity imports
                // images and other assets as their own types.
                default: return new TextAsset(name, File.ReadAllText(file));
            }
        }
    }

    public sealed class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string message) : base(message) { }
    }

    /// <summary>persistentDataPath の下のファイルに保存するので、プログラムを閉じても残る</summary>
    public static class PlayerPrefs
    {
        static string File_ => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read() =>
            File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static string GetString(string key) => Read().TryGetValue(key, out string v) ? v : string.Empty;
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            // Each set writes the file at once; Unity keeps changes in memory until Save or quit.
            File.WriteAllText(File_, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("[Movie] " + path);
            return true;
        }
    }

    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (GetType() == typeof(AndroidJavaObject)) Debug.Log("[Java] new " + className);
        }
        public void Call(string methodName, params object[] args) =>
            Debug.Log("[Java] " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a?.ToString() ?? "null")) + ")");
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("[Java] " + className + "." + fieldName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaClass(className + "." + fieldName) : default;
        }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
