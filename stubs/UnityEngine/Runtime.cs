// Stand-in for the Unity engine (it cannot run here): time, application, preferences, keyboard and
// mouse input, GUI events, screen and debug output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time { get; internal set; }

        /// <summary>Scaled seconds of this frame.</summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        public static void LoadLevel(string name)
        {
            int i = Engine.SceneIndex(name);
            if (i < 0) Debug.LogError("Level '" + name + "' couldn't be loaded");
            else Engine.RequestLoad(i);
        }

        /// <summary>Runs script in the page that hosts the game: here the host prints it.</summary>
        public static void ExternalEval(string script) { Engine.AddLog("[browser] " + script); }
    }

    /// <summary>Typed like Unity's: a key keeps the type it was set with; a read of another type gives the default.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Reset()
        {
            values.Clear();
            file = null;
        }

        /// <summary>Keeps the preferences in this file, read now and written on each change.</summary>
        internal static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[0]), v = Unescape(p[2]);
                if (p[1] == "i") values[key] = int.Parse(v);
                else if (p[1] == "f") values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
                else values[key] = v;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }

        static void Save()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in values)
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string v = p.Value is float f ? f.ToString(System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
                lines.Add(Escape(p.Key) + "\t" + type + "\t" + Escape(v));
            }
            File.WriteAllLines(file, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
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
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323,
    }

    public enum EventType
    {
        MouseDown = 0,
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8,
        Used = 12,
    }

    public sealed class Event
    {
        public static Event current { get; internal set; }

        public EventType type;
        public KeyCode keyCode;
        internal char character;
        internal Vector2 mousePosition;

        internal Event(EventType type) { this.type = type; }

        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

        internal void Use() { type = EventType.Used; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<Event> queued = new List<Event>();
        static readonly List<Event> frameEvents = new List<Event>();
        static Vector2 guiMouse;
        static Vector2 pendingDelta;
        static Vector2 delta;
        static bool clickQueued;

        internal static bool clicked;

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            frameEvents.Clear();
            guiMouse = pendingDelta = delta = new Vector2(0, 0);
            clickQueued = clicked = false;
        }

        internal static void Queue(KeyCode key, bool isDown)
        {
            queued.Add(new Event(isDown ? EventType.KeyDown : EventType.KeyUp) { keyCode = key, mousePosition = guiMouse });
        }

        internal static void QueueChar(char c)
        {
            KeyCode k = c == '\b' ? KeyCode.Backspace : c == '\n' ? KeyCode.Return : KeyCode.None;
            queued.Add(new Event(EventType.KeyDown) { character = c, keyCode = k, mousePosition = guiMouse });
        }

        internal static void QueueClick()
        {
            clickQueued = true;
            queued.Add(new Event(EventType.MouseDown) { mousePosition = guiMouse });
        }

        internal static void MoveTo(Vector2 gui)
        {
            pendingDelta = new Vector2(pendingDelta.x + gui.x - guiMouse.x, pendingDelta.y - (gui.y - guiMouse.y));
            guiMouse = gui;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            frameEvents.Clear();
            foreach (Event e in queued)
            {
                if (e.type == EventType.KeyDown && e.keyCode != KeyCode.None && e.character == '\0')
                {
                    if (held.Add(e.keyCode)) down.Add(e.keyCode);
                }
                else if (e.type == EventType.KeyUp)
                {
                    if (held.Remove(e.keyCode)) up.Add(e.keyCode);
                }
                frameEvents.Add(e);
            }
            queued.Clear();
            delta = pendingDelta;
            pendingDelta = new Vector2(0, 0);
            clicked = clickQueued;
            clickQueued = false;
        }

        internal static List<Event> TakeEvents() { return new List<Event>(frameEvents); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>"Mouse X" and "Mouse Y": the mouse motion of this frame, a tenth per pixel.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return delta.x * 0.1f;
            if (axisName == "Mouse Y") return delta.y * 0.1f;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        /// <summary>In pixels from the bottom left of the screen.</summary>
        public static Vector3 mousePosition { get { return new Vector3(guiMouse.x, Screen.height - guiMouse.y, 0); } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 500, unlike Unity, which reports the real size of the game window.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 500; } }
        /// <summary>
        /// showCursor and lockCursor only store the value, unlike Unity, which hides or locks the
        /// system cursor.
        /// </summary>
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.AddLog(message == null ? "Null" : message.ToString()); }

        public static void LogError(object message) { Engine.AddLog("Error: " + (message == null ? "Null" : message.ToString())); }

        public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            // Only the end points are kept and the colour is dropped, unlike Unity, which draws
            // the line in the scene view in that colour.
            Engine.Lines.Add(new KeyValuePair<Vector3, Vector3>(start, end));
        }

        /// <summary>
        /// The duration is ignored, unlike Unity, which keeps the line drawn for that many seconds.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { DrawLine(start, end, color); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { DrawLine(start, start + dir, color); }

        /// <summary>Pauses the editor: here it is logged.</summary>
        public static void Break() { Engine.AddLog("Debug.Break"); }
    }
}
