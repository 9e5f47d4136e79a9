// Stand-in for the Unity engine's services: Time, Screen, PlayerPrefs, the Input device, Debug
// and Gizmos, and the attributes that the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// One frame is one fixed step of 0.02 s, so deltaTime and fixedDeltaTime are equal.
    /// </summary>
    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;

        public static float time { get { return (float)(Engine.s_frame * (double)fixedDeltaTime); } }
        public static float deltaTime { get { return fixedDeltaTime; } }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed numbers here, where Unity reports the actual window size and display resolution.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    /// <summary>
    /// Kept in memory; Save writes them to the file that the environment variable PLAYERPREFS
    /// names, which is read back at the first use. Without the variable they live in memory only.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        if (parts[1] == "int") s_values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        else s_values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
            if (string.IsNullOrEmpty(path)) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> entry in Values)
                lines.Add(entry.Key + "\t" + (entry.Value is int ? "int" : "float") + "\t" + Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
            File.WriteAllLines(path, lines);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308
    }

    /// <summary>
    /// The device: the host presses and releases keys, and a press or release counts as "down" or
    /// "up" during the one frame after it. The virtual axes and buttons use the keys that the
    /// control settings show as defaults.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_downFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_upFrame = new Dictionary<KeyCode, int>();

        public static void Press(KeyCode key)
        {
            if (s_held.Add(key)) s_downFrame[key] = Engine.s_frame + 1;
        }

        public static void Release(KeyCode key)
        {
            if (s_held.Remove(key)) s_upFrame[key] = Engine.s_frame + 1;
        }

        internal static void Clear()
        {
            s_held.Clear();
            s_downFrame.Clear();
            s_upFrame.Clear();
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { int f; return s_downFrame.TryGetValue(key, out f) && f == Engine.s_frame; }
        public static bool GetKeyUp(KeyCode key) { int f; return s_upFrame.TryGetValue(key, out f) && f == Engine.s_frame; }

        static KeyCode ButtonKey(string name)
        {
            switch (name)
            {
                case "Attack": return KeyCode.LeftControl;
                case "Block": return KeyCode.LeftAlt;
                default: throw new ArgumentException("Input Button " + name + " is not setup.");
            }
        }

        public static float GetAxis(string name)
        {
            switch (name)
            {
                // Returns -1, 0 or 1 at once; Unity's default Horizontal and Vertical axes ramp
                // towards these values over several frames, and only its GetAxisRaw gives them at
                // once.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
                default: throw new ArgumentException("Input Axis " + name + " is not setup.");
            }
        }

        public static bool GetButton(string name) { return GetKey(ButtonKey(name)); }
        public static bool GetButtonDown(string name) { return GetKeyDown(ButtonKey(name)); }
        public static bool GetButtonUp(string name) { return GetKeyUp(ButtonKey(name)); }
    }

    /// <summary>
    /// Writes to the console; exceptions are also kept, so that a host or test can see them.
    /// Drawing does nothing.
    /// </summary>
    public static class Debug
    {
        public static readonly List<Exception> s_exceptions = new List<Exception>();

        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            s_exceptions.Add(exception);
            Console.Error.WriteLine(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Starts as a default struct, all zeros, whereas Unity starts Gizmos.matrix as the
        /// identity matrix.
        /// </summary>
        public static Matrix4x4 matrix;

        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}
