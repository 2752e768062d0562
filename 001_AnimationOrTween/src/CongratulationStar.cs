/*
 * When a star's rotation ends, swaps its sprite to the highlighted one and resizes it. If an
 * explosion prefab is assigned, it spawns that prefab just in front of the star and tints part of
 * its colour animation yellow.
 */
using UnityEngine;

public class CongratulationStar : MonoBehaviour
{
	public GameObject	_starExplosion_particlePref;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void StarDidFinishedRotationAnimation()
	{
		UISprite sprite = this.gameObject.GetComponent<UISprite>();
		sprite.spriteName = "HighlightStarSprite";
		sprite.MakePixelPerfect();
		if(_starExplosion_particlePref)
		{
			Vector3 pos = sprite.transform.position;
			pos.z -= 1f;
			GameObject s = Instantiate(_starExplosion_particlePref, pos, Quaternion.Euler(Vector3.zero)) as GameObject;
			ParticleAnimator anim = s.GetComponent<ParticleAnimator>();
			Color[] colors = anim.colorAnimation;
			Color startColor  = new Color(252f/255f, 216f/255f, 0, 0.8f);
			// Only entries 2 and 3 take the tint, so the particle colour animation must hold at
			// least four entries.
			for(int i = 2; i < 4; i++)
			{
				colors[i] = startColor;
			}
			anim.colorAnimation = colors;
		}
	}
}
