// Part of the stand-in for the Unity engine (UnityEngine): immediate-mode GUI, recorded instead
// of drawn. Each frame's OnGUI output goes to Host.GuiLines: a label is its text, a button is
// "[text]" (never clicked: Button returns false); the items of a horizontal group share one line.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public static class GUILayout
	{
		static readonly List<string> s_lines = new List<string>();
		static StringBuilder s_row;
		static int s_depth;

		internal static void BeginFrame() { s_lines.Clear(); s_row = null; s_depth = 0; }
		internal static void EndFrame()
		{
			if (s_row != null) Flush();
			Host.GuiLines.Clear();
			Host.GuiLines.AddRange(s_lines);
		}
		internal static void Item(string text)
		{
			if (s_row == null) { s_lines.Add(text); return; }
			if (s_row.Length > 0) s_row.Append(' ');
			s_row.Append(text);
		}
		static void Flush() { if (s_row.Length > 0) s_lines.Add(s_row.ToString()); s_row = null; }

		public static void Label(string text, params GUILayoutOption[] options) { Item(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Item(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { Item(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { Item("[" + text + "]"); return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { Item("[" + text + "]"); return false; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { if (s_depth++ == 0) s_row = new StringBuilder(); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(options); }
		public static void EndHorizontal() { if (s_depth > 0 && --s_depth == 0 && s_row != null) Flush(); }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { }

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
		public int fontSize { get; set; }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static void Label(Rect position, string text) { GUILayout.Item(text); }
		public static void Label(Rect position, string text, GUIStyle style) { GUILayout.Item(text); }
		public static void Box(Rect position, string text) { GUILayout.Item(text); }
		public static bool Button(Rect position, string text) { GUILayout.Item("[" + text + "]"); return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { GUILayout.Item("[" + text + "]"); return false; }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
