// Stand-in for the Unity engine: AudioSource (nothing is heard; play state and time are kept).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		bool playing, paused;
		float position, lastReal;

		/// <summary>The last clip given to PlayOneShot (for the host and tests).</summary>
		public AudioClip lastOneShot { get; private set; }

		// Audio runs on real time, as the sound device does: timeScale does not slow it.
		void Advance()
		{
			float now = Time.realtimeSinceStartup;
			if (playing && !paused && now > lastReal)
			{
				position += now - lastReal;
				float length = clip != null ? clip.length : 0f;
				if (position >= length)
				{
					if (loop && length > 0f) position %= length;
					else { playing = false; position = 0f; }
				}
			}
			lastReal = now;
		}

		protected internal override void EngineTick() { Advance(); }

		public bool isPlaying { get { Advance(); return playing && !paused; } }

		public float time
		{
			get { Advance(); return position; }
			set { Advance(); position = value; }
		}

		public void Play()
		{
			Advance();
			if (playing && !paused) position = 0f;
			playing = clip != null;
			paused = false;
		}

		public void Stop() { Advance(); playing = false; paused = false; position = 0f; }

		public void Pause() { Advance(); paused = playing; }

		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }

		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

		// As Unity does: a temporary "One shot audio" object that plays the clip and goes when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip != null ? clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale) : 0f);
		}
	}
}
