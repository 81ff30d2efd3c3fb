// Stand-in for the engine: Component, Behaviour and MonoBehaviour with coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectValue;
		[NonSerialized] internal bool awoken, enabledNotified, started, pending;

		public GameObject gameObject { get { Engine.Check(this); return gameObjectValue; } }
		public Transform transform { get { Engine.Check(this); return gameObjectValue.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		/// <summary>
		/// Compares the strings directly, so an undefined tag just gives false here, while Unity
		/// reports that the tag is not defined.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }

		// The shortcut properties; a missing component reads as a fake null whose use throws
		// MissingComponentException.
		T Shortcut<T>() where T : Component
		{
			T c = gameObject.GetComponent<T>();
			if (c != null) return c;
			var missing = (T)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(T));
			missing.destroyed = true;
			missing.missing = true;
			return missing;
		}
		public Animation animation { get { return Shortcut<Animation>(); } }
		public AudioSource audio { get { return Shortcut<AudioSource>(); } }
		public Renderer renderer { get { return Shortcut<Renderer>(); } }
		public Collider collider { get { return Shortcut<Collider>(); } }
		public Rigidbody rigidbody { get { return Shortcut<Rigidbody>(); } }
		public Camera camera { get { return Shortcut<Camera>(); } }
		public ParticleSystem particleSystem { get { return Shortcut<ParticleSystem>(); } }
		[NonSerialized] internal bool missing;

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }

		// The engine's own per-frame work for a component (animation sampling and the like).
		internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set { if (enabledValue == value) return; enabledValue = value; Engine.Refresh(this); }
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
		internal bool enabledField { get { return enabledValue; } set { enabledValue = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			// A missing method throws MissingMethodException out of Engine.Call here, where Unity
			// logs that the coroutine couldn't be started.
			var routine = (IEnumerator)Engine.Call(this, methodName, value);
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.owner == this && c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeTime;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Jumps from 0 to 1 when the load finishes, without the values in between that Unity
		/// reports.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority;
		/// <summary>
		/// The scene loader never reads this, so a load always activates when done. Unity holds a
		/// load at progress 0.9 while this is false.
		/// </summary>
		public bool allowSceneActivation = true;
	}

	public class MissingComponentException : Exception { public MissingComponentException(string message) : base(message) { } }
	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
	public class UnassignedReferenceException : Exception { public UnassignedReferenceException(string message) : base(message) { } }
}
