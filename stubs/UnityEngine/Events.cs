// Stand-in for the engine: UnityEvent, the inspector-wired events of UI controls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A call the scene wires in the inspector; Instantiate points its target at the copy.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		List<PersistentCall> persistent = new List<PersistentCall>();
		// Calls target's method (private too) on Invoke, or a GameObject target's SetActive; a non-null argument is passed in place of the event's.
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}
		protected void InvokePersistent(object arg, bool withArg)
		{
			foreach (PersistentCall c in persistent.ToArray())
				if (c.target is GameObject && c.target) ((GameObject)c.target).SetActive((bool)(c.argument ?? arg));
				else if (c.target != null && !Engine.Invoke((Component)c.target, c.methodName, c.argument ?? arg, withArg || c.argument != null))
					Debug.LogError("UnityEvent: no method " + c.methodName + " on " + c.target);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke()
		{
			InvokePersistent(null, false);
			foreach (UnityAction a in calls.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0, true);
			foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
		}
	}
}
