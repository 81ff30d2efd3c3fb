// Stand-in for the engine: the frame loop, messages, coroutines, destruction and scene loading that the
// host drives in place of the engine's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int deferDepth;
		static List<Component> deferred = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static SortedDictionary<int, KeyValuePair<string, Action>> scenes = new SortedDictionary<int, KeyValuePair<string, Action>>();
		static List<Load> loads = new List<Load>();
		static bool inFrame;
		static float fixedTime;
		// Exceptions the game's code threw and the engine caught, as the engine logs them.
		public static readonly List<Exception> Errors = new List<Exception>();

		class Load { public int index; public bool additive, async; public int frame; public AsyncOperation op; }

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		internal static int SceneCount { get { return scenes.Count; } }
		internal static int SceneIndex(string name) { return scenes.Where(s => s.Value.Key == name).Select(s => s.Key).DefaultIfEmpty(-1).First(); }
		internal static string SceneName(int index) { return scenes.ContainsKey(index) ? scenes[index].Key : ""; }

		// Forgets every object and timer, for a fresh start in the same process (tests).
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); deferred.Clear(); posted.Clear(); coroutines.Clear(); toDestroy.Clear(); loads.Clear(); Errors.Clear();
			deferDepth = 0; fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			PlayerPrefs.Reload();
			Application.loadedLevel = -1;
		}

		internal static void Check(Object o)
		{
			if (o.destroyed)
			{
				if (o is Component && ((Component)o).missing) throw new MissingComponentException("There is no '" + o.GetType().Name + "' attached to this game object.");
				throw new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
			}
		}

		internal static void Added(Component c)
		{
			if (deferDepth > 0) { c.pending = true; deferred.Add(c); }
			else Refresh(c);
		}
		internal static void FlushDeferred()
		{
			if (deferDepth > 0) return;
			Component[] list = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in list) c.pending = false;
			foreach (Component c in list) Refresh(c);
		}

		// Runs Awake, OnEnable and OnDisable as the component's active and enabled state now asks.
		internal static void Refresh(Component c)
		{
			if (c.destroyed || c.pending) return;
			bool active = c.gameObjectValue.activeInHierarchy;
			if (active && !c.awoken) { c.awoken = true; Invoke(c, "Awake", null, false); }
			if (c.destroyed) return;
			bool enable = c.gameObjectValue.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabledField);
			if (enable && !c.enabledNotified) { c.enabledNotified = true; Invoke(c, "OnEnable", null, false); }
			else if (!enable && c.enabledNotified) { c.enabledNotified = false; Invoke(c, "OnDisable", null, false); }
			if (!c.gameObjectValue.activeInHierarchy) StopCoroutines(r => r.owner == c);
		}
		internal static void RefreshHierarchy(GameObject go)
		{
			if (go == null || go.transform == null) return;
			foreach (GameObject g in go.Descendants(true).ToArray())
				foreach (Component c in g.components.ToArray()) Refresh(c);
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static MethodInfo Method(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
			return methods[key] = m;
		}
		internal static bool HasMethod(Component c, string name) { return Method(c.GetType(), name) != null; }

		// Calls a message on a component; an IEnumerator result runs as a coroutine.
		internal static bool Invoke(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { Arg(m, arg) });
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, null);
			}
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			return true;
		}
		static object Arg(MethodInfo m, object arg)
		{
			Type p = m.GetParameters()[0].ParameterType;
			if (arg == null) return p.IsValueType ? Activator.CreateInstance(p) : null;
			if (!p.IsInstanceOfType(arg) && arg is IConvertible && !p.IsEnum && typeof(IConvertible).IsAssignableFrom(p)) return Convert.ChangeType(arg, p);
			return arg;
		}
		internal static object Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) throw new MissingMethodException(c.GetType().Name, name);
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { Arg(m, arg) }); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}
		internal static void Fail(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObjectValue.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.Where(x => match(x)).ToArray()) { c.done = true; coroutines.Remove(c); }
		}
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Fail(e); more = false; c.stack.Clear(); }
				if (c.done) return;
				if (!more)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitFor = y;
				c.resumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : Time.frameCount;
				return;
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
				object w = c.waitFor;
				// WaitForFixedUpdate has no case and falls to the last one, so it resumes after
				// the next frame's Update like yield null. Unity resumes it after the next
				// FixedUpdate.
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= c.resumeTime;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = Time.frameCount > c.resumeTime;
				if (ready) Step(c);
			}
		}

		internal static void ScheduleDestroy(Object o, float time) { toDestroy.Add(new KeyValuePair<Object, float>(o, time)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			if (go != null)
			{
				foreach (GameObject g in go.Descendants(true).Reverse().ToArray())
				{
					foreach (Component c in g.components.ToArray()) DestroyComponent(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				Transform parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
			}
			else if (o is Component) { DestroyComponent((Component)o); ((Component)o).gameObjectValue.components.Remove((Component)o); }
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enabledNotified) { c.enabledNotified = false; Invoke(c, "OnDisable", null, false); }
			if (c.awoken) Invoke(c, "OnDestroy", null, false);
			c.destroyed = true;
			StopCoroutines(r => r.owner == c);
		}

		internal static AsyncOperation RequestLoad(int index, bool additive, bool async)
		{
			var load = new Load { index = index, additive = additive, async = async, frame = Time.frameCount, op = new AsyncOperation() };
			if (!inFrame && !async) LoadNow(load);
			else loads.Add(load);
			return load.op;
		}
		static void LoadNow(Load load)
		{
			KeyValuePair<string, Action> scene;
			if (!scenes.TryGetValue(load.index, out scene))
			{
				Debug.LogError("Level " + load.index + " couldn't be loaded because it has not been added to the build settings.");
				load.op.isDone = true;
				return;
			}
			if (!load.additive)
			{
				foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(g);
				Application.loadedLevel = load.index;
				Time.levelStart = Time.time;
				GUI.Drawn.Clear();
			}
			deferDepth++;
			try { scene.Value(); }
			finally { deferDepth--; }
			FlushDeferred();
			load.op.isDone = true;
		}

		static IEnumerable<Component> Live()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) yield return c;
		}
		static void Send(string message)
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.enabledNotified && !c.destroyed) Invoke(c, message, null, false);
		}
		// Sends a message such as OnApplicationPause to every active behaviour.
		public static void Broadcast(string message, object arg)
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.enabledNotified && !c.destroyed) Invoke(c, message, arg, true);
		}

		public static void Frame()
		{
			inFrame = true;
			Time.Advance();
			Input.BeginFrame();
			while (fixedTime + Time.fixedDeltaTime <= Time.time) { fixedTime += Time.fixedDeltaTime; Send("FixedUpdate"); }
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.enabledNotified && !c.started && !c.destroyed) { c.started = true; Invoke(c, "Start", null, false); }
			foreach (Action a in posted.ToArray()) { posted.Remove(a); try { a(); } catch (Exception e) { Fail(e); } }
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.enabledNotified && c.started && !c.destroyed) Invoke(c, "Update", null, false);
			RunCoroutines(false);
			foreach (Component c in Live())
				if (!c.destroyed && (!(c is Behaviour) || c.enabledNotified))
					try { c.EngineUpdate(); } catch (Exception e) { Fail(e); }
			foreach (Component c in Live())
				if (c is MonoBehaviour && c.enabledNotified && c.started && !c.destroyed) Invoke(c, "LateUpdate", null, false);
			GUI.BeginFrame();
			// Runs OnGUI once per frame here, while Unity calls it several times a frame, once per
			// GUI event such as layout and repaint.
			Send("OnGUI");
			RunCoroutines(true);
			foreach (var d in toDestroy.ToArray())
				if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
			// An async load waits for the frame after its request, then loads in full at that
			// frame's end. Unity loads in the background over several frames.
			foreach (Load load in loads.ToArray())
				if (!load.async || Time.frameCount > load.frame) { loads.Remove(load); LoadNow(load); }
			inFrame = false;
		}
		// Runs an action in the next frame, after Start and before Update, as the engine delivers clicks.
		public static void Post(Action action) { posted.Add(action); }
		static List<Action> posted = new List<Action>();
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		// A scale outside 0..100 (or NaN) is refused with an error, as the engine does.
		static float scale = 1f;
		public static float timeScale { get { return scale; } set { if (value >= 0 && value <= 100) scale = value; else Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); } }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		internal static float levelStart;
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		// One frame is 1/60 s of real time.
		internal const float Frame = 1f / 60f;
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Frame;
			// Advances real time by the fixed 1/60 s per frame, not by the wall clock as Unity
			// does, so equal frame counts give equal values.
			realtimeSinceStartup += Frame;
			deltaTime = Frame * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = levelStart = 0; timeScale = 1; frameCount = 0; }
	}

	public enum RuntimePlatform { Android, IPhonePlayer, OSXEditor, WindowsEditor }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Engine.SceneName(loadedLevel); } }
		public static int levelCount { get { return Engine.SceneCount; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always Android here, whatever the host runs on, and isEditor is always false.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Neither this nor backgroundLoadingPriority is read here, and every frame is 1/60 s,
		/// while Unity paces frames by targetFrameRate.
		/// </summary>
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		static string dataPath;
		// The host may set it; by default a folder under the working folder.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = System.IO.Path.GetFullPath("persistent");
				System.IO.Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			// Unity's path is read-only. Setting it here also makes the next prefs access read the
			// file in the new folder.
			set { dataPath = value; PlayerPrefs.Reload(); }
		}
		public static void LoadLevel(int index) { Engine.RequestLoad(index, false, false); }
		public static void LoadLevel(string name) { LoadLevel(Engine.SceneIndex(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index, false, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Engine.SceneIndex(name)); }
		public static void LoadLevelAdditive(int index) { Engine.RequestLoad(index, true, false); }
		public static void LoadLevelAdditive(string name) { LoadLevelAdditive(Engine.SceneIndex(name)); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestLoad(index, true, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadLevelAdditiveAsync(Engine.SceneIndex(name)); }
		/// <summary>
		/// Only prints the address, while Unity opens it in the system browser or a matching app.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		/// <summary>
		/// Saves prefs and raises quitRequested, but nothing here stops the frame loop, while Unity
		/// ends the application.
		/// </summary>
		public static void Quit() { PlayerPrefs.Save(); quitRequested = true; }
		public static bool quitRequested { get; private set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
		/// <summary>
		/// Break and the Draw methods do nothing here, while Unity pauses the editor or draws the
		/// lines in the Scene view.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// Kept in one file under persistentDataPath: a line per key, "type<TAB>key<TAB>value".
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		/// <summary>
		/// Drops every value without writing it, so changes since the last Save are lost.
		/// Engine.Reset and setting persistentDataPath both call it.
		/// </summary>
		internal static void Reload() { values = null; }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (System.IO.File.Exists(FilePath))
					foreach (string line in System.IO.File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string v = Unescape(p[2]), key = Unescape(p[1]);
						var inv = System.Globalization.CultureInfo.InvariantCulture;
						values[key] = p[0] == "i" ? (object)int.Parse(v, inv) : p[0] == "f" ? (object)float.Parse(v, inv) : v;
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
		public static void Save()
		{
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			System.IO.File.WriteAllLines(FilePath, Values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" + Escape(Convert.ToString(kv.Value, inv))));
		}
		static T Get<T>(string key, T def) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}

	public static class Resources
	{
		/// <summary>
		/// Returns an operation that is already done and unloads nothing, unlike Unity, which frees
		/// unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 with dpi 320 until SetResolution, unlike Unity, which reports the
		/// actual display.
		/// </summary>
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get { return 320f; } }
		/// <summary>
		/// Ignores the fullscreen argument.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}
}
