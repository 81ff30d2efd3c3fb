// Stands in for the engine's player: the typed commands that run frames and play as a player would.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
	// Starts the game at scene 0 with its saved data under dataPath (default: ./persistent).
	public static void Start(string dataPath)
	{
		Engine.Reset();
		if (dataPath != null) Application.persistentDataPath = dataPath;
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Frame();
	}

	public static void Quit() { PlayerPrefs.Save(); }

	static readonly Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);

	// Runs one command; returns what it prints, or null at quit.
	public static string Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string arg = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
		switch (w[0])
		{
			case "frames": Engine.Frames(int.Parse(arg)); return "";
			case "seconds": Engine.Frames((int)(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * 60)); return "";
			case "click": return Click(arg);
			case "tap": Touches(center, center); return "";
			case "swipe":
				Vector2 d = arg == "left" ? new Vector2(-80, 0) : arg == "right" ? new Vector2(80, 0) : arg == "up" ? new Vector2(0, 80) : new Vector2(0, -80);
				Touches(center, center + d);
				return "";
			case "key":
				Input.Enqueue(new InputFrame { keys = new[] { (KeyCode)Enum.Parse(typeof(KeyCode), arg, true) } });
				Engine.Frames(2);
				return "";
			case "type": GUI.Type(arg); Engine.Frame(); return "";
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) return "no object " + w[1];
				string[] m = w.Length > 2 ? w[2].Split(new[] { ' ' }, 2) : new string[0];
				target.SendMessage(m[0], m.Length > 1 ? m[1] : null, SendMessageOptions.DontRequireReceiver);
				Engine.Frame();
				return "";
			case "leave": Engine.Broadcast("OnApplicationPause", true); Engine.Frame(); return "";
			case "return": Engine.Broadcast("OnApplicationPause", false); Engine.Frame(); return "";
			case "screen": return ScreenText();
			case "quit": return null;
		}
		return "commands: frames N, seconds S, click NAME, tap, swipe left|right|up|down, key K, type TEXT, send OBJECT METHOD [ARG], leave, return, screen, quit";
	}

	// A UI button or toggle, an object with OnMouse handlers, or else a GUI button of that text.
	static string Click(string name)
	{
		Engine.Post(() =>
		{
			GameObject go = GameObject.Find(name);
			if (go == null) GUI.Click(name);
			else if (go.GetComponent<Button>() != null) go.GetComponent<Button>().Press();
			else if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn;
			else
			{
				go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
		});
		Engine.Frame();
		return "";
	}

	// A touch from one point to another over three frames; the same point is a tap.
	static void Touches(Vector2 from, Vector2 to)
	{
		Input.Enqueue(new InputFrame { mouse = true, mousePosition = from, touches = new[] { new Touch { phase = TouchPhase.Began, position = from } } });
		if (from != to) Input.Enqueue(new InputFrame { mouse = true, mousePosition = to, touches = new[] { new Touch { phase = TouchPhase.Moved, position = to, deltaPosition = to - from } } });
		Input.Enqueue(new InputFrame { mousePosition = to, touches = new[] { new Touch { phase = TouchPhase.Ended, position = to } } });
		Engine.Frames(from != to ? 3 : 2);
	}

	// The loaded scene's name and every active text, UI, 3D and GUI.
	static string ScreenText()
	{
		var s = new StringBuilder("scene " + Application.loadedLevel + ": " + Application.loadedLevelName);
		foreach (Text t in Object.FindObjectsOfType<Text>()) Line(s, t.name, t.text);
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>()) Line(s, t.name, t.text);
		foreach (GUIText t in Object.FindObjectsOfType<GUIText>()) Line(s, t.name, t.text);
		foreach (string t in GUI.Drawn) Line(s, "GUI", t);
		return s.ToString();
	}
	static void Line(StringBuilder s, string name, string text)
	{
		if (!string.IsNullOrEmpty(text)) s.Append("\n").Append(name).Append(": ").Append(text.Replace("\n", " / "));
	}
}
