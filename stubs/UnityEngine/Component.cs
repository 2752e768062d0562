// Stand-in for the Unity engine: Component and Behaviour.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject go;
		internal int order;                     // creation order: lifecycle calls follow it
		internal bool awoken, enabledState, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return ReferenceEquals(go, null) ? null : go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return ReferenceEquals(go, null) ? base.GetName() : go.name; }
		internal override void SetName(string value) { if (ReferenceEquals(go, null)) base.SetName(value); else go.name = value; }

		// Per-frame work of the engine's own components (audio, animation...): see Engine.Step.
		protected internal virtual void EngineTick() { }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		// Enabling/disabling an awake behaviour of an active object calls OnEnable/OnDisable.
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.Refresh(this);
			}
		}
	}
}
