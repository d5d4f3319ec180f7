// Stand-in for the rest of UnityEngine that the game calls: Time (simulated), Screen (1080x1920),
// Camera, Canvas, Input, Debug, Application, Resources (reads the Resources folder next to the
// program), assets, audio (no device: a source only records what it plays), ScriptableObject,
// attributes, yield instructions and the Android bridge (no Android here: calls do nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity's Screen.width and Screen.height give the size of the actual window or
        /// display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        /// <summary>Set by the player while it moves the pointer.</summary>
        public static Vector3 mousePosition;
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; internal set; }
        public bool orthographic;
        public float orthographicSize = 5;

        /// <summary>
        /// Each new camera becomes Camera.main here, whatever its tag; Unity's Camera.main is the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public Camera() { main = this; }

        // One screen pixel is this many world units; a canvas on this camera is scaled by it.
        internal float UnitsPerPixel => orthographicSize * 2 / Screen.height;

        /// <summary>
        /// Uses orthographicSize alone and ignores rotation and the orthographic flag; Unity's
        /// mapping follows the camera's rotation and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
    }

    /// <summary>A screen-space canvas: scales itself so its pixels meet the main camera's.</summary>
    public class Canvas : MonoBehaviour
    {
        void Awake()
        {
            if (Camera.main) transform.localScale = Vector3.one * Camera.main.UnitsPerPixel;
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class Debug
    {
        public static Action<string> Logger = s => Console.Error.WriteLine(s);
        public static void Log(object message) => Logger("[log] " + message);
        public static void LogException(Exception e) => Logger("[exception] " + e);
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IdiomGame");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// With no device, isPlaying stays true until Stop, even past the end of a non-looping
        /// clip; in Unity it turns false when playback ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Reads src/Resources, copied next to the program, by path without extension, case-insensitively.</summary>
    public static class Resources
    {
        static Dictionary<string, List<string>> sFiles;
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static List<string> Files(string path)
        {
            if (sFiles == null)
            {
                sFiles = new Dictionary<string, List<string>>();
                if (Directory.Exists(Root))
                    foreach (var f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                    {
                        var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                        var key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).ToLowerInvariant();
                        if (!sFiles.TryGetValue(key, out var list)) sFiles[key] = list = new List<string>();
                        list.Add(f);
                    }
            }
            return sFiles.TryGetValue(path.Replace('\\', '/').ToLowerInvariant(), out var found) ? found : new List<string>();
        }

        static Type KindOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": case ".txt": case ".csv": case ".bytes": return typeof(TextAsset);
                case ".prefab": return typeof(GameObject);
                case ".png": case ".jpg": return typeof(Sprite);
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                default: return null;
            }
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var file = Files(path).FirstOrDefault(f => KindOf(f) != null && type.IsAssignableFrom(KindOf(f)));
            if (file == null) return null;
            if (sCache.TryGetValue(file, out var cached)) return cached;
            var name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            var kind = KindOf(file);
            // A text asset is read anew and not cached, so each load gives a new object; Unity
            // returns the same loaded asset.
            if (kind == typeof(TextAsset)) asset = new TextAsset { text = File.ReadAllText(file) };
            else if (kind == typeof(GameObject)) asset = Prefab.Load(File.ReadAllText(file), name);
            else if (kind == typeof(AudioClip)) asset = new AudioClip { length = WavLength(file) };
            else asset = new Sprite();
            asset.name = name;
            if (kind != typeof(TextAsset)) sCache[file] = asset;
            return asset;
        }

        static float WavLength(string file)
        {
            var bytes = File.ReadAllBytes(file);
            if (bytes.Length < 44) return 0;
            int byteRate = BitConverter.ToInt32(bytes, 28);
            return byteRate == 0 ? 0 : (bytes.Length - 44) / (float)byteRate;
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// The game imports these two namespaces and uses nothing of them; the types only make them exist.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
