// Stand-in for the Unity engine (it cannot run here): the immediate-mode GUI. What the repaint pass
// draws is kept as the screen (Engine.Screen); clicks and typed keys come in as events.
using System;

namespace UnityEngine
{
    public static class GUI
    {
        internal static Rect? focus;

        static bool Same(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }

        public static void Label(Rect position, string text) { Engine.Record("label", text, position, Color.white); }

        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent { text = text }, style); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            if (string.IsNullOrEmpty(content.text) && style.normal.background != null)
                Engine.Record("image", style.normal.background.name, position, Color.white);
            else Engine.Record("label", content.text, position, style.normal.textColor);
        }

        /// <summary>True once, in the pass of a click inside the button; the click is then used up.</summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Engine.Record("button", content.text, position, style.normal.textColor);
            Event e = Event.current;
            // Reacts to the mouse press, while Unity's button returns true on the release inside
            // it.
            if (e == null || e.type != EventType.MouseDown || !position.Contains(e.mousePosition)) return false;
            e.Use();
            return true;
        }

        /// <summary>A click gives the field the focus; typed characters then land in it.</summary>
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            Event e = Event.current;
            if (e != null && e.type == EventType.MouseDown && position.Contains(e.mousePosition))
            {
                focus = position;
                e.Use();
            }
            else if (e != null && e.type == EventType.KeyDown && focus.HasValue && Same(focus.Value, position))
            {
                if (e.keyCode == KeyCode.Backspace && text.Length > 0) text = text.Substring(0, text.Length - 1);
                else if (e.character >= ' ') text += e.character;
                if (e.character != '\0' || e.keyCode == KeyCode.Backspace) e.Use();
            }
            Engine.Record("field", text, position, style.normal.textColor);
            return text;
        }

        public static void DrawTexture(Rect position, Texture2D image) { Engine.Record("image", image.name, position, Color.white); }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public sealed class GUIContent
    {
        public string text = string.Empty;
    }

    public sealed class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.white;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public TextAnchor alignment;

        /// <summary>8 pixels a character of the longest line, 20 a line.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            // Ignores the style's font and padding, unlike Unity, which measures with them.
            string[] lines = (content.text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * 8, lines.Length * 20);
        }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public class Font : Object
    {
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    /// <summary>Keeps its pixels, row by row from the bottom.</summary>
    public class Texture2D : Object
    {
        readonly int w;
        readonly int h;
        Color[] pixels;

        /// <summary>
        /// Format and mipmap are ignored: one level of pixels is kept, unlike Unity, which adds mip
        /// levels when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public int width { get { return w; } }
        public int height { get { return h; } }

        public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors, int miplevel) { pixels = (Color[])colors.Clone(); }

        /// <summary>
        /// Does nothing here, since GetPixels reads the same array; Unity uploads the pixels to the
        /// graphics card.
        /// </summary>
        public void Apply() { }
    }
}
