/*
 * Stops and hides every child Animation at start, then, once accumulated frame time exceeds
 * emitTime, activates and plays them all.
 */
using UnityEngine;

public class AnimationDelay : MonoBehaviour
{
	public float emitTime = 0.0f;
	Animation[] anims;
	float delta = 0.0f;
		
	// Use this for initialization
	void Start ()
	{
		anims = gameObject.GetComponentsInChildren<Animation>();
		foreach (Animation a in anims)
		{
			a.Stop();
			a.gameObject.active = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	   	delta += Time.deltaTime;
		if (delta > emitTime)
		{
			foreach (Animation a in anims)
			{
				a.gameObject.active = true;
				a.Play();
			}
			delta = 0.0f;

			// Removing this component ends Update, so playback starts only once.
			Destroy(this);
		}
	}

}
