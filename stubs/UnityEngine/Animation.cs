// Stand-in for the engine: legacy Animation (clips, curves, events) and the Animator with its controller data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Has no PingPong member, unlike Unity's WrapMode. Step treats every mode except Loop and
	/// ClampForever as play once and stop, and that includes a Default left after falling back to
	/// the clip and the component.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, ClampForever = 8 }

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
		// Linear between keys, held before the first and after the last.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				// Blends in a straight line, so keys (0,0) and (2,10) give 5 at time 1. Unity's
				// curves follow each key's tangents instead, so eased curves sample differently
				// here.
				if (time < b.time) return time <= a.time ? a.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationEvent
	{
		public float time, floatParameter;
		public int intParameter;
		public string functionName, stringParameter;
		/// <summary>
		/// Passes the string if one is set, else a nonzero float, else a nonzero int, else null.
		/// Unity instead passes the parameter that matches the receiving method's parameter type.
		/// </summary>
		object Arg { get { return stringParameter != null ? stringParameter : floatParameter != 0 ? floatParameter : intParameter != 0 ? (object)intParameter : null; } }
		// Adds the events whose time lies in (from, to], scaled by 1/length when normalising.
		internal static void Passed(IEnumerable<AnimationEvent> events, float from, float to, float offset, float scale, List<AnimationEvent> into)
		{
			foreach (AnimationEvent e in events)
			{
				float t = offset + e.time * scale;
				if (t > from && t <= to) into.Add(e);
			}
		}
		internal static void Send(GameObject go, List<AnimationEvent> events)
		{
			// Uses DontRequireReceiver, so an event with no matching method is dropped silently,
			// while Unity logs an error that the event has no receiver.
			foreach (AnimationEvent e in events) go.SendMessage(e.functionName, e.Arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class AnimationClip : Object
	{
		internal class Curve { public string path, property; public Type type; public AnimationCurve curve; }
		internal List<Curve> curves = new List<Curve>();
		List<AnimationEvent> eventList = new List<AnimationEvent>();
		float lengthValue = -1;
		public WrapMode wrapMode;
		public bool legacy;
		// Set by the scene, or else the last key of its curves.
		public float length
		{
			get { return lengthValue >= 0 ? lengthValue : curves.Select(c => c.curve.keys.Length == 0 ? 0 : c.curve.keys[c.curve.keys.Length - 1].time).DefaultIfEmpty(0).Max(); }
			set { lengthValue = value; }
		}
		public AnimationEvent[] events { get { return eventList.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
			if (curve != null) curves.Add(new Curve { path = relativePath, type = type, property = propertyName, curve = curve });
		}
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public WrapMode wrapMode;
		[NonSerialized] public bool enabled;
		[NonSerialized] float timeValue;
		[NonSerialized] internal float last;
		// Setting the time skips the events before it.
		public float time { get { return timeValue; } set { timeValue = last = value; } }
		public float length { get { return clip == null ? 0 : clip.length; } }
		public float normalizedTime { get { return length == 0 ? 0 : time / length; } set { time = value * length; } }
		internal void Rewind() { timeValue = 0; last = -1; }
		public static implicit operator bool(AnimationState s) { return s != null; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> S { get { Engine.Check(this); return states; } }

		public AnimationState this[string name] { get { return S.Find(s => s.name == name); } }
		public bool isPlaying { get { return S.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}
		public bool Play()
		{
			Engine.Check(this);
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}
		// Stops the other clips; a clip already playing goes on without rewinding.
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			// Stops every other state, because states here have no layers. Unity's default
			// PlayMode.StopSameLayer stops only the states on the same layer.
			foreach (AnimationState o in states) if (o != s) { o.enabled = false; o.Rewind(); }
			if (!s.enabled) { s.enabled = true; s.Rewind(); }
			return true;
		}
		public void Stop() { foreach (AnimationState s in S) { s.enabled = false; s.Rewind(); } }

		void OnEnable() { if (playAutomatically && clip != null) { Stop(); Play(); } }

		internal override void EngineUpdate()
		{
			foreach (AnimationState s in states.ToArray()) if (s.enabled && s.clip != null) Step(s);
		}

		// Advances a playing clip, samples it, stops it at the end of a non-looping clip and fires the events passed.
		void Step(AnimationState s)
		{
			float len = s.length, from = s.last, t = s.time + Time.deltaTime * s.speed;
			WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
			var fired = new List<AnimationEvent>();
			bool end = false;
			if (w == WrapMode.Loop) { for (; len > 0 && t >= len; t -= len, from = -1) AnimationEvent.Passed(s.clip.events, from, len, 0, 1, fired); }
			else if (t >= len) { t = len; end = w != WrapMode.ClampForever; }
			AnimationEvent.Passed(s.clip.events, from, t, 0, 1, fired);
			s.time = t;
			Sample(s.clip, t);
			if (end) { s.enabled = false; s.Rewind(); }
			AnimationEvent.Send(gameObject, fired);
		}

		// Curves on Transform set local position, rotation, euler angles or scale; others set a field of that component.
		void Sample(AnimationClip c, float time)
		{
			var vectors = new Dictionary<KeyValuePair<Transform, string>, Quaternion>();
			foreach (AnimationClip.Curve k in c.curves)
			{
				Transform t = k.path == "" ? transform : transform.Find(k.path);
				if (t == null) continue;
				float v = k.curve.Evaluate(time);
				if (k.type == typeof(Transform))
				{
					string[] p = k.property.Replace("m_", "").Split('.');
					var key = new KeyValuePair<Transform, string>(t, p[0].ToLowerInvariant());
					Quaternion q;
					if (!vectors.TryGetValue(key, out q)) q = Read(t, key.Value);
					if (p[1] == "x") q.x = v; else if (p[1] == "y") q.y = v; else if (p[1] == "z") q.z = v; else q.w = v;
					vectors[key] = q;
					continue;
				}
				Component target = t.GetComponent(k.type);
				FieldInfo f = target == null ? null : target.GetType().GetField(k.property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) f.SetValue(target, f.FieldType == typeof(bool) ? v > 0.5f : f.FieldType == typeof(int) ? (object)Mathf.RoundToInt(v) : v);
			}
			foreach (var e in vectors)
			{
				Transform t = e.Key.Key;
				Quaternion q = e.Value;
				var v = new Vector3(q.x, q.y, q.z);
				switch (e.Key.Value)
				{
					case "localposition": t.localPosition = v; break;
					case "localscale": t.localScale = v; break;
					case "localrotation": t.localRotation = q; break;
					default: t.localEulerAngles = v; break;
				}
			}
		}
		static Quaternion Read(Transform t, string group)
		{
			if (group == "localrotation") return t.localRotation;
			Vector3 v = group == "localposition" ? t.localPosition : group == "localscale" ? t.localScale : t.localEulerAngles;
			return new Quaternion(v.x, v.y, v.z, 0);
		}
	}

	public enum AnimatorConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

	public class AnimatorCondition { public string parameter; public AnimatorConditionMode mode; public float threshold; }
	// A way into a state: from any state (from == null) or from the named one, when all conditions hold.
	public class AnimatorTransition { public string from; public List<AnimatorCondition> conditions = new List<AnimatorCondition>(); }

	// A controller state, written by the scenes, e.g. c.State("Jump", 0.6f).When("Jump").Then("Run").Event(0.6f, "StateJumpToNone").
	public class AnimatorState
	{
		public string name;
		public float length = 1;
		public bool loop;
		public int layer;
		public string next;
		public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
		public List<AnimationEvent> events = new List<AnimationEvent>();
		string Path { get { return (layer == 0 ? "Base Layer" : "Layer " + layer) + "." + name; } }
		internal bool Is(int hash) { return Animator.StringToHash(name) == hash || Animator.StringToHash(Path) == hash; }

		// Adds a transition in on one condition (If: a set trigger or a true bool); And adds a condition to it.
		public AnimatorState When(string parameter, AnimatorConditionMode mode = AnimatorConditionMode.If, float threshold = 0)
		{
			transitions.Add(new AnimatorTransition());
			return And(parameter, mode, threshold);
		}
		public AnimatorState And(string parameter, AnimatorConditionMode mode = AnimatorConditionMode.If, float threshold = 0)
		{
			transitions[transitions.Count - 1].conditions.Add(new AnimatorCondition { parameter = parameter, mode = mode, threshold = threshold });
			return this;
		}
		public AnimatorState From(string state) { transitions[transitions.Count - 1].from = state; return this; }
		// The state entered at the end of this one when it does not loop.
		public AnimatorState Then(string state) { next = state; return this; }
		public AnimatorState Event(float time, string functionName, string stringParameter = null)
		{
			events.Add(new AnimationEvent { time = time, functionName = functionName, stringParameter = stringParameter });
			return this;
		}
	}

	// The first state added on a layer is that layer's default state.
	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorState> states = new List<AnimatorState>();
		// Parameters of the trigger type: SetBool sets or resets them like a trigger.
		public List<string> triggers = new List<string>();
		public AnimatorState State(string name, float length = 1, bool loop = false, int layer = 0)
		{
			var s = new AnimatorState { name = name, length = length, loop = loop, layer = layer };
			states.Add(s);
			return s;
		}
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorState state;
		public float normalizedTime;
		public float length { get { return state == null ? 0 : state.length; } }
		public bool IsName(string name) { return state != null && state.Is(Animator.StringToHash(name)); }
	}

	// Transitions are instant here, so no transition is ever in progress.
	public struct AnimatorTransitionInfo
	{
		public float normalizedTime;
		public bool IsName(string name) { return false; }
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class Animator : Behaviour
	{
		class Slot { public AnimatorState state; public float t, from; }
		RuntimeAnimatorController controller;
		public float speed = 1;
		public AnimatorUpdateMode updateMode;
		[NonSerialized] Dictionary<int, Slot> slots = new Dictionary<int, Slot>();
		[NonSerialized] Dictionary<int, float> values = new Dictionary<int, float>();
		[NonSerialized] HashSet<int> triggers = new HashSet<int>();
		// Look-at and layer weights are only recorded.
		[NonSerialized] internal Vector3 lookAtPosition;
		[NonSerialized] internal float lookAtWeight;
		[NonSerialized] internal Dictionary<int, float> layerWeights = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; slots.Clear(); } }

		public static int StringToHash(string name)
		{
			int h = unchecked((int)2166136261);
			foreach (char c in name) h = unchecked((h ^ c) * 16777619);
			return h;
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value)
		{
			values[id] = value ? 1 : 0;
			if (controller == null || !controller.triggers.Any(t => StringToHash(t) == id)) return;
			if (value) triggers.Add(id); else triggers.Remove(id);
		}
		public bool GetBool(int id) { return GetFloat(id) != 0; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { values[id] = value; }
		public float GetFloat(int id) { float v; return values.TryGetValue(id, out v) ? v : 0; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { values[id] = value; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { values[id] = 1; triggers.Add(id); }

		public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
		/// <summary>
		/// Keeps only weight and drops the body, head, eyes and clamp weights that Unity uses for
		/// IK.
		/// </summary>
		public void SetLookAtWeight(float weight, float bodyWeight = 0, float headWeight = 1, float eyesWeight = 0, float clampWeight = 0.5f) { lookAtWeight = weight; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		/// <summary>
		/// Does nothing here, while Unity's ends the animator's playback mode for recorded frames.
		/// </summary>
		public void StopPlayback() { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Slot s = SlotOf(layerIndex); return new AnimatorStateInfo { state = s.state, normalizedTime = s.t }; }
		/// <summary>
		/// Always empty, since a transition here completes at once. In Unity it names the state
		/// being blended into during a transition.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

		/// <summary>
		/// Ignores transitionDuration and enters the state at once, unlike Unity, which blends over
		/// that duration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration, int layer = -1) { Play(stateName, layer); }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		// Jumps to the state; without a normalizedTime the current state goes on from where it is.
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			AnimatorState s = controller == null ? null : controller.states.FirstOrDefault(x => (layer < 0 || x.layer == layer) && x.Is(stateNameHash));
			if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
			Slot slot = SlotOf(s.layer);
			bool keep = float.IsNegativeInfinity(normalizedTime);
			if (slot.state != s || !keep) Enter(slot, s, keep ? 0 : normalizedTime);
		}

		Slot SlotOf(int layer)
		{
			Slot s;
			if (!slots.TryGetValue(layer, out s))
				slots[layer] = s = new Slot { state = controller == null ? null : controller.states.FirstOrDefault(x => x.layer == layer), from = -1 };
			return s;
		}
		static void Enter(Slot slot, AnimatorState s, float normalizedTime) { slot.state = s; slot.t = normalizedTime; slot.from = normalizedTime - 1e-6f; }

		void OnEnable() { slots.Clear(); }

		bool Holds(AnimatorCondition c)
		{
			float v = GetFloat(StringToHash(c.parameter));
			switch (c.mode)
			{
				case AnimatorConditionMode.If: return v != 0;
				case AnimatorConditionMode.IfNot: return v == 0;
				case AnimatorConditionMode.Greater: return v > c.threshold;
				case AnimatorConditionMode.Less: return v < c.threshold;
				case AnimatorConditionMode.Equals: return v == c.threshold;
				default: return v != c.threshold;
			}
		}
		// A transition may lead back into the current state only through a trigger.
		bool Open(AnimatorTransition tr, AnimatorState to, AnimatorState current)
		{
			bool self = to == current && !tr.conditions.Any(c => c.mode == AnimatorConditionMode.If && triggers.Contains(StringToHash(c.parameter)));
			return !self && (tr.from == null || (current != null && current.name == tr.from)) && tr.conditions.All(Holds);
		}

		// Takes the transitions whose conditions hold (consuming their triggers), advances each layer's state,
		// fires its events, leaves an ended non-looping state for its next one, then sends OnAnimatorIK to the enabled behaviours.
		internal override void EngineUpdate()
		{
			if (controller == null) return;
			var entered = new List<KeyValuePair<Slot, AnimatorState>>();
			var used = new List<AnimatorTransition>();
			foreach (int layer in controller.states.Select(s => s.layer).Distinct().ToArray())
			{
				Slot slot = SlotOf(layer);
				foreach (AnimatorState to in controller.states.Where(s => s.layer == layer))
				{
					AnimatorTransition tr = to.transitions.FirstOrDefault(x => Open(x, to, slot.state));
					if (tr == null) continue;
					used.Add(tr);
					entered.Add(new KeyValuePair<Slot, AnimatorState>(slot, to));
					break;
				}
			}
			foreach (AnimatorCondition c in used.SelectMany(tr => tr.conditions))
				if (c.mode == AnimatorConditionMode.If && triggers.Remove(StringToHash(c.parameter))) values[StringToHash(c.parameter)] = 0;
			foreach (var e in entered) Enter(e.Key, e.Value, 0);
			var fired = new List<AnimationEvent>();
			foreach (Slot slot in slots.Values.ToArray())
			{
				AnimatorState s = slot.state;
				if (s == null) continue;
				// AnimatePhysics still advances here, once per rendered frame with scaled time,
				// while Unity steps such an animator in the physics loop.
				slot.t += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed / Math.Max(s.length, 1e-4f);
				for (int k = Math.Max(0, (int)Math.Floor(slot.from)); k <= (s.loop ? (int)slot.t : 0); k++)
					AnimationEvent.Passed(s.events, slot.from, slot.t, k, 1 / Math.Max(s.length, 1e-4f), fired);
				slot.from = slot.t;
				AnimatorState next = !s.loop && slot.t >= 1 && s.next != null ? controller.states.FirstOrDefault(x => x.layer == s.layer && x.name == s.next) : null;
				if (next != null) Enter(slot, next, 0);
			}
			AnimationEvent.Send(gameObject, fired);
			// Sends OnAnimatorIK with layer 0 to each enabled behaviour every frame. Unity sends
			// it only for layers whose IK pass is on, with that layer's index.
			foreach (Component c in gameObject.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed) Engine.Invoke(c, "OnAnimatorIK", 0, true);
		}
	}
}
