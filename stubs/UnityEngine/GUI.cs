// Stand-in for Unity's immediate-mode GUI and Gizmos: labels are kept as text, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static List<string> Labels { get; } = new List<string>();

        /// <summary>
        /// Only the text is kept: the rect and style are ignored and nothing is drawn, unlike
        /// Unity, which draws the label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.OnReset += Labels.Clear;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
