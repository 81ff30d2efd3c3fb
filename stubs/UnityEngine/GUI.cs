// Stand-in for the engine: the immediate-mode GUI drawn from OnGUI. It records what each frame draws and
// answers the host's clicks and typing.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// What the last OnGUI pass drew: box texts, "[button]" and "field: text".
		public static readonly List<string> Drawn = new List<string>();
		static string click, clicking, typed, typing;

		// The button with this text answers true in the next frame's OnGUI.
		public static void Click(string buttonText) { click = buttonText; }
		// The next frame's text field returns this text.
		public static void Type(string text) { typed = text; }

		internal static void BeginFrame()
		{
			Drawn.Clear();
			clicking = click; typing = typed;
			click = typed = null;
		}

		public static void Box(Rect position, string text) { Drawn.Add(text); }
		public static bool Button(Rect position, string text) { return Press(text); }
		internal static bool Press(string text)
		{
			Drawn.Add("[" + text + "]");
			if (clicking != text) return false;
			clicking = null;
			return true;
		}
		public static string TextField(Rect position, string text)
		{
			if (typing != null) { text = typing; typing = null; }
			Drawn.Add("field: " + text);
			return text;
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return GUI.Press(text); }
	}
}
