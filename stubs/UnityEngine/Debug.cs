// Stand-in for the Unity engine: Debug (lines go to Engine.Log and the registered log callback).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// A release build, as shipped; true in the editor.
		public static bool isDebugBuild { get { return Application.isEditor; } }

		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, "Warning: "); }
		public static void LogError(object message) { Write(message, LogType.Error, "Error: "); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception, "Exception: "); }

		// Engine.Log gets the text with a "Warning: ", "Error: " or "Exception: " prefix for those kinds.
		static void Write(object message, LogType type, string prefix)
		{
			string text = message == null ? "Null" : message.ToString(), stack = "";
			if (message is Exception e)
			{
				text = e.GetType().Name + ": " + e.Message;
				stack = e.StackTrace ?? "";
			}
			if (Engine.Log != null) Engine.Log(prefix + (message is Exception ? message.ToString() : text));
			Application.LogCallback h = Application.logHandler;
			if (h != null) h(text, stack, type);
		}
	}
}
