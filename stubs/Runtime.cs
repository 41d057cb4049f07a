// Stand-in for the Unity engine's runtime services (not the engine): Time, Input set by the host,
// Screen, Application, Debug into the event log, and PlayerPrefs kept in a plain file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
            unscaledTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None,
        Space,
        E,
        F,
        Escape,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _before = new HashSet<KeyCode>();
        static float _horizontal;
        static float _vertical;

        /// <summary>Host side: where the pointer is, in screen pixels.</summary>
        public static Vector3 mousePosition;

        /// <summary>Host side: holds or releases a key or mouse button from the next frame on.</summary>
        public static void Set(KeyCode key, bool held)
        {
            if (held)
            {
                _held.Add(key);
            }
            else
            {
                _held.Remove(key);
            }
        }

        /// <summary>Host side: holds the movement axes at these raw values.</summary>
        public static void SetAxes(float horizontal, float vertical)
        {
            _horizontal = horizontal;
            _vertical = vertical;
        }

        /// <summary>
        /// An axis name other than the two the host sets gives 0 in this stub, unlike Unity, which
        /// throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? _horizontal : axisName == "Vertical" ? _vertical : 0;
        public static bool GetKeyDown(KeyCode key) => _held.Contains(key) && !_before.Contains(key);
        public static bool GetMouseButton(int button) => _held.Contains(Mouse(button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(Mouse(button));
        public static bool GetMouseButtonUp(int button) => !_held.Contains(Mouse(button)) && _before.Contains(Mouse(button));

        /// <summary>
        /// Every button number other than 0 maps to the right button here, unlike Unity, where 2 is
        /// the middle button.
        /// </summary>
        static KeyCode Mouse(int button) => button == 0 ? KeyCode.Mouse0 : KeyCode.Mouse1;

        internal static void EndFrame()
        {
            _before.Clear();
            _before.UnionWith(_held);
        }

        internal static void Reset()
        {
            _held.Clear();
            _before.Clear();
            SetAxes(0, 0);
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// This only logs the request and sets a flag for the host to read, unlike Unity, where a
        /// built player closes.
        /// </summary>
        public static void Quit()
        {
            Engine.Write("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write("log: " + message);
        public static void LogWarning(object message) => Engine.Write("warning: " + message);
        public static void LogError(object message) => Engine.Write("error: " + message);
    }

    public static class Gizmos
    {
        /// <summary>Gizmos are drawn only in an editor, so nothing is drawn here.</summary>
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    /// <summary>Kept in a plain file, one "key value" line each, rewritten on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "topdown-game", "playerprefs.txt");

        /// <summary>Host side: the file the preferences live in.</summary>
        public static string FilePath
        {
            get => _path;
            set
            {
                _path = value;
                _values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(_path)
                        ? File.ReadAllLines(_path).Select(l => l.Split(' ', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            if (Values.TryGetValue(key, out var old) && old == value)
            {
                return;
            }
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllLines(_path, Values.Select(p => p.Key + " " + p.Value));
        }
    }
}
