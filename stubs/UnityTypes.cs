// Stand-in for Unity's value types, assets and services (maths, colours, textures, resources,
// PlayerPrefs, Application, Input, the inspector attributes). Not Unity: only what the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color green => new Color(0, 1, 0);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 min => new Vector2(x, y);
        public Vector2 max => new Vector2(x + width, y + height);
        public Vector2 size => new Vector2(width, height);
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Min(params float[] values) => values.Min();
        public static float Max(params float[] values) => values.Max();
        public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    public class ScriptableObject : Object { }
    public class Shader : Object { }
    public class TextAsset : Object { public string text; }
    public class Sprite : Object { public Texture2D texture; }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        /// <summary>
        /// The shader argument is ignored and none is kept, unlike Unity, where the material is
        /// created with that shader.
        /// </summary>
        public Material(Shader shader) { }
        public void SetColor(string name, Color color) => colors[name] = color;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
    }

    public class Texture : Object
    {
        protected Color[] pixels;
        public int width { get; }
        public int height { get; }
        protected Texture(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>Coordinates outside the texture are clamped to its edge.</summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
    }

    /// <summary>What a camera would draw into; no renderer draws here, so it stays blank.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height) : base(width, height) { }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Does nothing here, whereas Unity uploads the pixels set so far to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Reads only from RenderTexture.active and throws when it is null, unlike Unity, which
        /// then reads the screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < source.height && destY + y < height; y++)
                for (int x = 0; x < source.width && destX + x < width; x++)
                    SetPixel(destX + x, destY + y, RenderTexture.active.GetPixel((int)source.x + x, (int)source.y + y));
        }

        /// <summary>Rows are written top first, where Unity's textures start at the bottom.</summary>
        public byte[] EncodeToPNG()
        {
            var bytes = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                var c = pixels[(height - 1 - i / width) * width + i % width];
                bytes[i * 4] = Byte(c.r);
                bytes[i * 4 + 1] = Byte(c.g);
                bytes[i * 4 + 2] = Byte(c.b);
                bytes[i * 4 + 3] = Byte(c.a);
            }
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(bytes, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        static byte Byte(float value) => (byte)(Math.Clamp(value, 0, 1) * 255);
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever FindObjectOfType gives, with no check of a MainCamera tag, unlike
        /// Unity.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    /// <summary>Resources/ beside the program: TextAsset from a .json file, Sprite (blank) where a .png exists.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path, file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!loaded.TryGetValue(key, out var asset))
            {
                if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".json"))
                    asset = new TextAsset { name = path, text = File.ReadAllText(file + ".json") };
                else if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
                    asset = new Sprite { name = path, texture = new Texture2D(1, 1) };
                loaded[key] = asset;
            }
            return asset as T;
        }
    }

    /// <summary>Kept in a file in persistentDataPath, read back when a scene loads.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load() => values = File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        static string persistentPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        /// <summary>
        /// Settable here, and reading it creates the folder; in Unity this property is read-only.
        /// </summary>
        public static string persistentDataPath { get => Directory.CreateDirectory(persistentPath).FullName; set => persistentPath = value; }
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName;
        public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
        /// <summary>The browser stand-in: prints the address.</summary>
        public static void OpenURL(string url) => Console.WriteLine("browser: " + url);
    }

    /// <summary>The pointer; the example and the tests move it and hold it down.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        /// <summary>
        /// The button number is ignored, so every button reads as held together; Unity reports each
        /// button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the result is always true, unlike Unity, which returns false
        /// when the point cannot be projected onto the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
}
