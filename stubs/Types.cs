// Stand-in for the Unity engine's value types, attributes and small services (Vector3,
// Quaternion, Color, Rect, Camera, Screen, Input, Application, Random, Debug, PlayerPrefs,
// Resources, TextAsset, Texture2D), written from what the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => FormattableString.Invariant($"({x + 0f:0.00}, {y + 0f:0.00}, {z + 0f:0.00})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color Lerp(Color from, Color to, float t) =>
            new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);

        public override string ToString() => FormattableString.Invariant($"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})");
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        public static bool operator !=(Rect a, Rect b) => !(a == b);

        public override bool Equals(object other) => other is Rect r && this == r;
        public override int GetHashCode() => (x, y, width, height).GetHashCode();
        public override string ToString() => FormattableString.Invariant($"(x:{x:0.00}, y:{y:0.00}, width:{width:0.00}, height:{height:0.00})");
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum KeyCode { None = 0, Escape = 27 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredType;

        public RequireComponent(Type requiredType) { this.requiredType = requiredType; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>An orthographic camera looking down the z axis.</summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;

        /// <summary>The enabled camera on the active object tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c is not null && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float width = rect.width * Screen.width, height = rect.height * Screen.height;
            Vector3 offset = position - transform.position;
            return new Vector3(rect.x * Screen.width + (0.5f + offset.x / (2f * orthographicSize * width / height)) * width,
                               rect.y * Screen.height + (0.5f + offset.y / (2f * orthographicSize)) * height, offset.z);
        }

        internal override string Describe() => "Camera rect " + rect + " size " + orthographicSize.ToString(CultureInfo.InvariantCulture);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 960×640 in this stub, unlike Unity, which reports the real screen
        /// or window size.
        /// </summary>
        public static int width => 960;
        public static int height => 640;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);

        /// <summary>A key pressed now is down for the next frame and up in the one after.</summary>
        internal static void NextFrame()
        {
            _up.Clear();
            _up.UnionWith(released);
            released.Clear();
            released.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            released.Clear();
            _up.Clear();
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // In this stub, Quit only logs and sets QuitRequested, and the program keeps running;
            // Unity closes the player.
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// This stub logs only the exception's type name and message, while Unity logs the full
        /// exception with its stack trace.
        /// </summary>
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
    }

    /// <summary>Kept in a text file, one key=value a line, written on each change.</summary>
    public static class PlayerPrefs
    {
        internal static string file = "PlayerPrefs.txt";
        private static Dictionary<string, string> _values;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            if (file != null) File.WriteAllLines(file, _values.Select(pair => pair.Key + "=" + pair.Value));
        }

        private static Dictionary<string, string> Values => _values ??= (file != null && File.Exists(file)
            ? File.ReadAllLines(file).Where(line => line.Contains('=')).ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1))
            : new Dictionary<string, string>());

        /// <summary>Empty prefs kept in memory only.</summary>
        internal static void Reset()
        {
            file = null;
            _values = null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    /// <summary>
    /// Loads from the Resources folder beside the program: a text file as a TextAsset, an image as
    /// a Texture2D, a .prefab file (see Prefab) as a GameObject asset. Loaded assets are cached.
    /// </summary>
    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (_loaded.TryGetValue(path, out Object asset)) return asset;
            string directory = Path.GetDirectoryName(Path.Combine(folder, path));
            string file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            switch (Path.GetExtension(file))
            {
                // An image loads as an empty Texture2D with no pixels in this stub, unlike Unity,
                // which loads the image data.
                case ".png": case ".jpg": asset = new Texture2D(); break;
                case ".prefab": asset = Prefab.Load(file); break;
                default: asset = new TextAsset { text = File.ReadAllText(file) }; break;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return _loaded[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        internal static void Reset()
        {
            folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            _loaded.Clear();
        }
    }
}
