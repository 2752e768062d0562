// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip and AnimationEvent (states and times are kept; nothing moves).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Default, Once and Loop exist here; Unity's WrapMode also has Clamp, PingPong and
	/// ClampForever.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		internal bool playing;

		public float length { get { return clip.length; } }

		public bool enabled
		{
			get { return playing; }
			set { playing = value; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>The clips the object has (a prefab declares them, e.g. [{"name":"idle","length":1.0}]).</summary>
		public List<AnimationClip> clips = new List<AnimationClip>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> states;
		List<string> queue = new List<string>();

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					foreach (AnimationClip c in clips)
						if (c != null) states.Add(NewState(c, c.name));
				}
				return states;
			}
		}

		AnimationState NewState(AnimationClip c, string stateName)
		{
			return new AnimationState { name = stateName, clip = c, wrapMode = c.wrapMode };
		}

		AnimationState Find(string stateName)
		{
			foreach (AnimationState s in States) if (s.name == stateName) return s;
			return null;
		}

		// Missing art is a blank placeholder: an unknown name gets a blank clip of one second.
		AnimationState Get(string stateName)
		{
			AnimationState s = Find(stateName);
			if (s == null)
			{
				AnimationClip blank = new AnimationClip { name = stateName, length = 1f };
				AddClip(blank, stateName);
				s = Find(stateName);
			}
			return s;
		}

		/// <summary>
		/// An unknown name yields a new blank state here, where Unity returns null.
		/// </summary>
		public AnimationState this[string name] { get { return Get(name); } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = Find(newName);
			if (old != null) { States.Remove(old); clips.Remove(old.clip); }
			clips.Add(clip);
			States.Add(NewState(clip, newName));
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States) if (s.playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.playing;
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (Find(clip.name) == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// As in Unity: the others stop; a state already playing goes on without rewinding.
		public bool Play(string animation)
		{
			AnimationState target = Get(animation);
			// Every other playing state stops, since this stub has no layers; Unity by default
			// stops only those on the same layer.
			foreach (AnimationState s in States)
				if (s != target && s.playing) { s.playing = false; s.time = 0f; }
			target.playing = true;
			// This is always true here, even for a name that had no clip; Unity returns false when
			// the state isn't found.
			return true;
		}

		/// <summary>
		/// This switches at once with no blend, where Unity fades over 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState s = Get(animation);
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				s.time = 0f;
				Play(animation);
			}
			else this.queue.Add(animation);
			return s;
		}

		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }

		public void Stop()
		{
			queue.Clear();
			foreach (AnimationState s in States) { s.playing = false; s.time = 0f; }
		}

		// Called by the engine when the component wakes or is enabled, as Unity's playAutomatically does.
		void OnEnable()
		{
			if (playAutomatically && clip != null) Play();
		}

		protected internal override void EngineTick()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in new List<AnimationState>(States))
			{
				if (!s.playing) continue;
				float from = s.time;
				s.time += dt * s.speed;
				float length = s.clip.length;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop)
				{
					if (length > 0f && s.time >= length)
					{
						Fire(s.clip, from, length, true);
						s.time %= length;
						from = 0f;
					}
					Fire(s.clip, from, s.time, false);
				}
				else if (s.time >= length)
				{
					Fire(s.clip, from, length, true);
					s.playing = false;
					s.time = 0f;
				}
				else Fire(s.clip, from, s.time, false);
			}
			if (queue.Count > 0 && !isPlaying)
			{
				string next = queue[0];
				queue.RemoveAt(0);
				Get(next).time = 0f;
				Play(next);
			}
		}

		// Sends the clip's events whose time lies in [from, to) (to included at the clip's end).
		void Fire(AnimationClip c, float from, float to, bool endIncluded)
		{
			foreach (AnimationEvent e in c.events.ToArray())
				if (e.time >= from && (e.time < to || (endIncluded && e.time <= to)))
					gameObject.SendMessage(e.functionName, e.messageOptions);
		}
	}
}
