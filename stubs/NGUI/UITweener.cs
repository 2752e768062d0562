// Replacement for NGUI: UITweener, the base of the tweens (timing, easing, styles, finish callback).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	// The game's own addition: while true the tween stands still (its delay included).
	public bool Pause;

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;
	float mStartTime = 0f;
	float mLastTime = 0f;
	bool mRestarted = false;

	// 0..1 position of the tween, before easing.
	public float tweenFactor { get { return mFactor; } }

	protected virtual void OnEnable ()
	{
		mLastTime = Time.realtimeSinceStartup;
	}

	// Tweens run on real time, so they move while Time.timeScale is 0.
	void Update ()
	{
		float now = Time.realtimeSinceStartup;
		float dt = now - mLastTime;
		mLastTime = now;

		if (Pause)
		{
			if (mStarted) mStartTime += dt;
			return;
		}
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
		}
		if (now < mStartTime) return;

		float step = Mathf.Min(dt, now - mStartTime);
		mFactor += (duration > 0f ? step / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor);

			// The receiver may restart this tween (Reset or Play); it then keeps running.
			mRestarted = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			if (!mRestarted) enabled = false;
			return;
		}
		Sample(mFactor);
	}

	void Sample (float factor)
	{
		float f = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) f = 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
		else if (method == Method.EaseOut) f = Mathf.Sin(f * Mathf.PI * 0.5f);
		else if (method == Method.EaseInOut) f = 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
		OnUpdate(f);
	}

	// Applies the eased factor (0 = from, 1 = to) to the target.
	protected abstract void OnUpdate (float factor);

	// Plays forward or in reverse from where the tween stands.
	public void Play (bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mRestarted = true;
		enabled = true;
	}

	// Back to the start (the delay runs again); the value is applied on the next update.
	public void Reset ()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		mRestarted = true;
	}

	// Adds the tween to the object or reuses the one it has, and restarts it forward.
	public static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.Play(true);
		comp.Reset();
		return comp;
	}
}
