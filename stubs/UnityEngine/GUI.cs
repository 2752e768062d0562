// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, Event), GUIText and ScriptableObject; shown texts are recorded, clicks and typing come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static int depth;

		static readonly List<string> shown = new List<string>();
		static int shownFrame = -1;
		static readonly Dictionary<string, int> clicks = new Dictionary<string, int>();
		static string typed;

		/// <summary>The texts that labels, boxes, buttons and windows showed in the current frame.</summary>
		public static List<string> texts { get { return shownFrame == Time.frameCount ? new List<string>(shown) : new List<string>(); } }

		/// <summary>The host clicks the button with this text: the next frame's Button(text) returns true once.</summary>
		public static void Click(string text) { clicks[text] = Time.frameCount; }

		/// <summary>The host types this text: the next TextField returns it once.</summary>
		public static void Type(string text) { typed = text; }

		internal static void Reset() { shown.Clear(); shownFrame = -1; clicks.Clear(); typed = null; }

		internal static void Show(string text)
		{
			if (shownFrame != Time.frameCount) { shown.Clear(); shownFrame = Time.frameCount; }
			shown.Add(text);
		}

		internal static bool Clicked(string text)
		{
			Show(text);
			int frame;
			if (!clicks.TryGetValue(text, out frame)) return false;
			clicks.Remove(text);
			return Time.frameCount <= frame + 1;
		}

		internal static string Typed(string text)
		{
			if (typed == null) return text;
			string result = typed;
			typed = null;
			return result;
		}

		public static void Label(Rect position, string text) { Show(text); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Show(text);
			func(id);
			return clientRect;
		}

		public static void DragWindow() { }
	}

	public class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Show(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public enum EventType { KeyDown = 4, KeyUp = 5, Layout = 8 }

	public class Event
	{
		public EventType type = EventType.Layout;
		public KeyCode keyCode = KeyCode.None;

		/// <summary>The event being handled; the host may set a key event.</summary>
		public static Event current = new Event();

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		[SerializeField] Material m_Material;

		public Material material
		{
			get { if (m_Material == null) m_Material = new Material(Shader.Find("GUI/Text Shader")); return m_Material; }
			set { m_Material = value; }
		}
	}

	// Data assets of the game's own classes (asset bundles hold them).
	public class ScriptableObject : Object
	{
	}
}
