// Stands in for the Unity engine: UnityEngine.GUI and GUILayout (immediate-mode GUI, nothing drawn);
// a button reports a click when the host has pressed its label through GUIDriver.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUIDriver
    {
        private static readonly List<string> s_Pressed = new List<string>();

        // The next button (or selection grid entry) drawn with this label reports one click.
        public static void Press(string label)
        {
            lock (s_Pressed)
            {
                s_Pressed.Add(label);
            }
        }

        internal static bool Take(string label)
        {
            lock (s_Pressed)
            {
                return s_Pressed.Remove(label);
            }
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly float m_Value;

        internal GUILayoutOption(string kind, float value)
        {
            m_Kind = kind;
            m_Value = value;
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static bool Button(Rect position, string text) { return GUIDriver.Take(text); }

        // Draws a box: nothing to do here.
        public static void Box(Rect position, string text) { }
    }

    // Begin/End and Label only lay out and draw, so they do nothing here.
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUIDriver.Take(text); }

        public static string TextField(string text, params GUILayoutOption[] options) { return text; }

        // A pressed entry becomes the selection.
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (GUIDriver.Take(texts[i]))
                {
                    return i;
                }
            }
            return selected;
        }
    }
}
