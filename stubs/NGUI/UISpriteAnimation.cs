// Replacement for NGUI: UISpriteAnimation, plays the atlas sprites whose names start with namePrefix (sorted) on the object's UISprite.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	// Raised when a non-looping animation has shown its last frame, or at once when there are no frames.
	public event System.Action OnAnimationFinished;

	UISprite mSprite;
	List<string> mFrames = new List<string>();
	string mFramesPrefix;
	int mIndex = 0;
	float mDelta = 0f;
	bool mActive = true;

	// Runs on game time.
	void Update ()
	{
		if (!mActive) return;
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mFramesPrefix != namePrefix) RebuildFrames();
		else if (framesPerSecond > 0)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / framesPerSecond;
			while (mDelta >= rate)
			{
				mDelta -= rate;
				if (mIndex + 1 < mFrames.Count) mIndex++;
				else if (loop) mIndex = 0;
				else
				{
					Finish();
					return;
				}
			}
		}
		if (mFrames.Count == 0) Finish();
		else mSprite.spriteName = mFrames[mIndex];
	}

	void RebuildFrames ()
	{
		mFramesPrefix = namePrefix;
		mFrames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (UIAtlas.Sprite sp in mSprite.atlas.spriteList)
				if (sp.name != null && sp.name.StartsWith(namePrefix ?? "")) mFrames.Add(sp.name);
			mFrames.Sort(System.StringComparer.Ordinal);
		}
		mIndex = 0;
		mDelta = 0f;
	}

	void Finish ()
	{
		mActive = false;
		if (OnAnimationFinished != null) OnAnimationFinished();
	}

	// Starts again from the first frame.
	public void Reset ()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		mFramesPrefix = null;
	}
}
