// Replacement for NGUI: NGUITools, the helpers the game calls (PlaySound, SetActive).
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// Plays the clip once on an AudioSource on the UI camera's object (else the main camera's, else a new object's).
	public static AudioSource PlaySound (AudioClip clip, float volume = 1f)
	{
		if (clip == null) return null;
		if (mSource == null)
		{
			GameObject go;
			if (UICamera.currentCamera != null) go = UICamera.currentCamera.gameObject;
			else if (Camera.main != null) go = Camera.main.gameObject;
			else go = new GameObject("NGUI Sound");
			mSource = go.GetComponent<AudioSource>();
			if (mSource == null) mSource = go.AddComponent<AudioSource>();
		}
		mSource.PlayOneShot(clip, volume);
		return mSource;
	}

	public static void SetActive (GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
