// Stands in for the engine's scene files: helpers that build the objects a scene holds, with blank placeholder art.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Parts
{
	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	// A new object holding one component, set up by set.
	public static T Make<T>(string name, Transform parent = null, Action<T> set = null) where T : Component
	{
		return Go(name, parent).Add(set);
	}

	// A prefab: active itself, kept under an inactive holder so that only its copies run; like the
	// engine's assets, prefabs outlive scene loads.
	static GameObject prefabs;
	public static GameObject Prefab(string name)
	{
		if (prefabs == null) { prefabs = Go("Prefabs", null, false); UnityEngine.Object.DontDestroyOnLoad(prefabs); }
		return Go(name, prefabs.transform);
	}

	public static AudioClip Clip(string name, float seconds = 0.5f) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
	public static Sprite Sprite(string name)
	{
		Sprite s = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		s.name = name;
		return s;
	}
	public static Material Material(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

	// A legacy clip; each event is "time:Function" or "time:Function:argument".
	public static AnimationClip Clip(string name, float length, WrapMode mode, params string[] events)
	{
		var clip = new AnimationClip { name = name, legacy = true, wrapMode = mode, length = length };
		foreach (string e in events)
		{
			string[] p = e.Split(':');
			clip.AddEvent(new AnimationEvent { time = float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), functionName = p[1], stringParameter = p.Length > 2 ? p[2] : null });
		}
		return clip;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		return Go(name, parent).Add<Text>(t => t.text = text);
	}

	// A button whose onClick calls method on target, as a scene's persistent listener does.
	public static Button Button(string name, Transform parent, Component target, string method, object argument = null)
	{
		Button b = Go(name, parent).Add<Button>();
		if (target != null) b.onClick.AddPersistentListener(target, method, argument);
		return b;
	}
}
