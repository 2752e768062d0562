// Stand-in for the Unity engine: Input (keys, mouse, touches queued by the host), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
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
