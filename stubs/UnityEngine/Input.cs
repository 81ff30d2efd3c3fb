// Stand-in for the engine: keys, mouse and touches, which the host sets for the frames to come.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode
	{
		None, A, B, D, E, F, G, H, J, M, N, Q, R, S, T, U, W, X, Y, Z, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
		BackQuote, Delete, Escape, Space, Tab, Return, F3, F4, F5, F11, F12, Keypad1, Keypad2, Keypad3, LeftAlt, LeftControl, LeftShift
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	// What the player does during one frame.
	public sealed class InputFrame
	{
		public KeyCode[] keys = new KeyCode[0];
		public bool mouse;
		public Vector3 mousePosition;
		public Touch[] touches = new Touch[0];
	}

	public static class Input
	{
		static readonly Queue<InputFrame> queue = new Queue<InputFrame>();
		static InputFrame previous = new InputFrame(), current = new InputFrame();

		public static void Enqueue(InputFrame frame) { queue.Enqueue(frame); }
		internal static void Reset() { queue.Clear(); previous = current = new InputFrame(); }
		internal static void BeginFrame()
		{
			previous = current;
			current = queue.Count > 0 ? queue.Dequeue() : new InputFrame { mousePosition = previous.mousePosition };
		}

		public static bool GetKey(KeyCode key) { return current.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !previous.keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && previous.keys.Contains(key); }
		/// <summary>
		/// In this stub only button 0 is tracked, so buttons 1 and 2 always read false, unlike
		/// Unity, which reports right and middle clicks.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && current.mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && current.mouse && !previous.mouse; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !current.mouse && previous.mouse; }
		public static Vector3 mousePosition { get { return current.mousePosition; } }
		public static Touch[] touches { get { return current.touches; } }
		public static int touchCount { get { return current.touches.Length; } }
		public static Touch GetTouch(int index) { return current.touches[index]; }
	}
}
