/*
 * Plays the clip at 0.2 volume every half second from Start.
 */
using UnityEngine;

public class PGameBackgroundSound : MonoBehaviour {

	public AudioClip clip;
	// Use this for initialization
	void Start () {
		InvokeRepeating("PlayClip", 0f, 0.5f);
	}

	void PlayClip()
	{
		NGUITools.PlaySound(clip, 0.2f);
	}

}
