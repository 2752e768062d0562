// Stand-in for the Unity engine: the JNI bridge (AndroidJavaClass/AndroidJavaObject), which calls the .NET class whose full name is the Java class name.
using System;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Wraps a .NET object (or, for a class, its static side). With no .NET class of the Java class's name there is no Java
	/// here: calls do nothing and return default values (null for objects).
	/// </summary>
	public class AndroidJavaObject
	{
		internal Type type;
		internal object instance;

		internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(Invoke(methodName, args, false)); }

		protected object Invoke(string methodName, object[] args, bool isStatic)
		{
			if (type == null) return null;
			if (args == null) args = new object[0];
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in type.GetMethods(flags))
			{
				if (m.Name != methodName) continue;
				object[] call = Arguments(m.GetParameters(), args);
				if (call != null) return m.Invoke(isStatic ? null : instance, call);
			}
			throw new MissingMethodException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName + " with " + args.Length + " argument(s)");
		}

		/// <summary>The arguments fitted to the parameters (numbers converted, wrapped objects unwrapped), or null when they do not fit.</summary>
		static object[] Arguments(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return null;
			var call = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				object a = args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).instance : args[i];
				Type p = ps[i].ParameterType;
				if (a == null) { if (p.IsValueType) return null; }
				else if (!p.IsInstanceOfType(a))
				{
					if (!p.IsPrimitive || !a.GetType().IsPrimitive || a is bool || p == typeof(bool)) return null;
					a = Convert.ChangeType(a, p);
				}
				call[i] = a;
			}
			return call;
		}

		static ReturnType Result<ReturnType>(object value)
		{
			if (value == null) return default(ReturnType);
			if (typeof(ReturnType) == typeof(AndroidJavaObject)) return (ReturnType)(object)new AndroidJavaObject(value.GetType(), value);
			if (value is ReturnType) return (ReturnType)value;
			return (ReturnType)Convert.ChangeType(value, typeof(ReturnType));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Result<ReturnType>(Invoke(methodName, args, true)); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null) { }

		// Only Android has Java: elsewhere no class is found, as where Unity has no Java.
		static Type FindClass(string className)
		{
			if (Application.platform != RuntimePlatform.Android) return null;
			foreach (Assembly a in AssetsJson.Assemblies())
			{
				Type t = a.GetType(className);
				if (t != null) return t;
			}
			return null;
		}
	}
}
