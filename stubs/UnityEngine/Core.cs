// Stand-in for the Unity engine (UnityEngine): time, input, application, log, PlayerPrefs, maths,
// audio and particles. No sound device: audio keeps its state only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Host.time;
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        /// <summary>True in the one frame after the key was delivered.</summary>
        public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
    }

    public static class Application
    {
        /// <summary>
        /// Unity reads the version from the player settings. Here it is the entry assembly's
        /// version cut to three parts, or null when there is no entry assembly.
        /// </summary>
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3);

        public static void Quit() => Host.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    }

    /// <summary>Kept in the JSON file that PLAYERPREFS_FILE names, read and written on each call.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is { Length: > 0 } path ? path
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Minesweeper", "PlayerPrefs.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static void Save(Action<Dictionary<string, string>> change)
        {
            Dictionary<string, string> prefs = Load();
            change(prefs);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        }

        public static string GetString(string key, string defaultValue) => Load().TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Save(prefs => prefs[key] = value);

        /// <summary>
        /// Ints are kept as strings, so GetInt also reads a number saved with SetString. Unity
        /// keeps the two types apart and returns the default there.
        /// </summary>
        public static int GetInt(string key, int defaultValue) => int.TryParse(GetString(key, null), out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void DeleteKey(string key) => Save(prefs => prefs.Remove(key));
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        public static void InitState(int seed) => random = new System.Random(seed);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 one => new Vector3 { x = 1, y = 1, z = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Prints hex: (1, 0.5, 0, 1) gives #FF8000FF, where Unity's Color.ToString gives an
        /// RGBA(...) list.
        /// </summary>
        public override string ToString() => $"#{Byte(r):X2}{Byte(g):X2}{Byte(b):X2}{Byte(a):X2}";

        static int Byte(float f) => (int)Math.Round(f * 255);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Rect
    {
        public float width, height;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class Texture : Object
    {
        internal readonly byte[] data;

        internal Texture(byte[] data)
        {
            this.data = data;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip;

        public void Stop() => isPlaying = false;

        internal override string Describe() => $"clip {clip?.name ?? "none"} {(isPlaying ? "playing" : "stopped")}";
    }

    /// <summary>Alive until its duration has passed since it woke.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        double woke;

        void Awake() => woke = Host.time;

        /// <summary>
        /// withChildren is ignored, and life is judged only by the time since Awake, not by whether
        /// particles remain as in Unity.
        /// </summary>
        public bool IsAlive(bool withChildren) => Host.time < woke + duration;

        internal override string Describe() => IsAlive(true) ? "particles alive" : "particles ended";
    }
}
