// Stand-in for Unity's immediate-mode GUI: a plain text renderer. What a frame draws is kept in
// GUI.drawn as text lines (textures and labels with their colour); a control is clicked in the
// next frame by adding its text to GUI.clicks. It is not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static int depth;
        public static List<string> drawn = new List<string>();
        public static HashSet<string> clicks = new HashSet<string>();

        public static void DrawTexture(Rect position, Texture image) { drawn.Add("Texture " + image.name + " " + color); }
        public static void DragWindow(Rect position) { }
    }

    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    public class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static bool Button(GUIContent content)
        {
            GUI.drawn.Add("[" + content.text + "]");
            return GUI.clicks.Contains(content.text);
        }

        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
        {
            GUI.drawn.Add((value ? "[x] " : "[ ] ") + content.text);
            return value != GUI.clicks.Contains(content.text);
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            GUI.drawn.Add("Window " + text);
            func(id);
            return screenRect;
        }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text + " " + GUI.contentColor); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.drawn.Add("(" + text + ")"); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
    }
}
