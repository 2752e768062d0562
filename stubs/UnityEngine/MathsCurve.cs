// Stand-in for the Unity engine: AnimationCurve and Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> k = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() { }

		public Keyframe[] keys
		{
			get { return k.ToArray(); }
			set { k = new List<Keyframe>(value ?? new Keyframe[0]); k.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length { get { return k.Count; } }
		public Keyframe this[int index] { get { return k[index]; } }

		// Index of the new key, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < k.Count && k[i].time < key.time) i++;
			if (i < k.Count && k[i].time == key.time) return -1;
			k.Insert(i, key);
			return i;
		}

		public int MoveKey(int index, Keyframe key)
		{
			k.RemoveAt(index);
			int i = 0;
			while (i < k.Count && k[i].time < key.time) i++;
			k.Insert(i, key);
			return i;
		}

		// Both tangents of the key get a blend of the slopes to its neighbours; weight 0 = their mean.
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= k.Count || k.Count < 2) return;
			Keyframe key = k[index];
			float t;
			if (index == 0) t = Slope(k[0], k[1]);
			else if (index == k.Count - 1) t = Slope(k[index - 1], key);
			else
			{
				float s1 = Slope(k[index - 1], key), s2 = Slope(key, k[index + 1]);
				t = (1f + weight) / 2f * s1 + (1f - weight) / 2f * s2;
			}
			key.inTangent = t;
			key.outTangent = t;
			k[index] = key;
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float dx = b.time - a.time;
			return dx != 0f ? (b.value - a.value) / dx : 0f;
		}

		// Hermite between the keys; clamped outside them.
		public float Evaluate(float time)
		{
			// This stub has no preWrapMode or postWrapMode, so times outside the keys always clamp
			// to the end values, whereas Unity's curves can also loop or ping-pong.
			if (k.Count == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Count - 1].time) return k[k.Count - 1].value;
			int i = 1;
			while (k[i].time < time) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			float h00 = 2 * s3 - 3 * s2 + 1, h10 = s3 - 2 * s2 + s, h01 = -2 * s3 + 3 * s2, h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}
