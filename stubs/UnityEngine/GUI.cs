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
		static void Item(string text)
		{
			if (s_row == null) { s_lines.Add(text); return; }
			if (s_row.Length > 0) s_row.Append(' ');
			s_row.Append(text);
		}
		static void Flush() { if (s_row.Length > 0) s_lines.Add(s_row.ToString()); s_row = null; }

		public static void Label(string text) { Item(text); }
		public static bool Button(string text) { Item("[" + text + "]"); return false; }
		public static void BeginHorizontal() { if (s_depth++ == 0) s_row = new StringBuilder(); }
		public static void EndHorizontal() { if (s_depth > 0 && --s_depth == 0 && s_row != null) Flush(); }
	}
}
