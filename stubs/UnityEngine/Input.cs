// Stand-in for the Unity engine: Input (keys, mouse, touches queued by the host), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only some keys exist here, with Unity's numbers, while Unity's KeyCode also has the
		/// remaining letters, digits, arrows and other keys.
		/// </summary>
		None = 0, Return = 13, Space = 32,
		A = 97, B = 98, C = 99, D = 100, F = 102, G = 103, H = 104, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, W = 119,
		Delete = 127, Mouse0 = 323
	}

	// The host's setters take effect at the next Engine.Step; Down/Up edges last that one frame.
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextHeld = new HashSet<KeyCode>(), nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static Vector3 mouse, nextMouse;
		static Touch[] touchList = new Touch[0], nextTouches;

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return mouse; } }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		// ---- host side ----
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) { if (nextHeld.Add(key)) nextDown.Add(key); }
			else if (nextHeld.Remove(key)) nextUp.Add(key);
		}
		public static void SetMouse(Vector3 position, bool button0)
		{
			nextMouse = position;
			SetKey(KeyCode.Mouse0, button0);
		}
		// The touches of the next frame only (none afterwards unless set again).
		public static void SetTouches(params Touch[] touches) { nextTouches = touches ?? new Touch[0]; }

		internal static void NextFrame()
		{
			held = new HashSet<KeyCode>(nextHeld);
			down = nextDown;
			up = nextUp;
			nextDown = new HashSet<KeyCode>();
			nextUp = new HashSet<KeyCode>();
			mouse = nextMouse;
			touchList = nextTouches ?? new Touch[0];
			nextTouches = null;
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); nextHeld.Clear(); nextDown.Clear(); nextUp.Clear();
			mouse = nextMouse = Vector3.zero;
			touchList = new Touch[0];
			nextTouches = null;
		}
	}
}
