// Stand-in for the rest of the UnityEngine namespace the game calls: values, input types, random
// numbers, logging, the screen, the application, saved preferences, sound, animation and assets.
// Missing art is a blank Sprite, AudioClip or Font.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum KeyCode { Escape, G, LeftArrow, RightArrow, DownArrow }
    public enum TouchPhase { Began, Moved, Ended }
    public enum TextAnchor { MiddleCenter }
    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, OSXPlayer }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>min inclusive, max exclusive.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>A fixed portrait screen.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        /// <summary>
        /// Unlike Unity, which closes the player, this only sets Player.Quit, which ends the host's
        /// read loop.
        /// </summary>
        public static void Quit() => Player.Quit = true;
    }

    /// <summary>Saved preferences, held in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void Save() { }
        public static void DeleteAll() => values.Clear();
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Unlike Unity, camera, pivot and anchors are ignored. position is taken as the centre and
        /// sizeDelta as the full size, with edges included.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            Math.Abs(screenPoint.x - rect.position.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - rect.position.y) <= rect.sizeDelta.y / 2;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// In Unity, isPlaying turns false when a clip that does not loop ends. Here it stays true
        /// until Stop, and no sound is made.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set, the state the animation goes to.</summary>
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public int fontSize;
        public TextAnchor anchor;
        public Color32 color;
    }
}
