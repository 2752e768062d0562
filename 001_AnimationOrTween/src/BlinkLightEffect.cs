/*
 * Flashes this object's child sprites in a repeating 0.8-second pattern once startBlink is set,
 * either in the inspector, through StartBlink or by StartBlinkEffect. Awake gathers every child
 * UISprite and hides them. Update then adds frame time to delta and shows or hides fixed groups of
 * sprites by their child index. Indexes go up to 5, so at least six child sprites are needed.
 */
using UnityEngine;

public class BlinkLightEffect : MonoBehaviour {

	private UISprite[] blinkLightSprites;
	
	[SerializeField]
	private bool startBlink = false;
	public bool StartBlink
	{
		get{
			return startBlink;
		}
		set{
			startBlink = value;
		}
	}

	public void StartBlinkEffect(){
		startBlink = true;
	}
	private void Awake() 
	{
		blinkLightSprites = GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in blinkLightSprites)
		{
			sprite.enabled = false;
		}
	}
	
	private Quaternion randomAngle(Quaternion quat){
		return Quaternion.Euler(quat.eulerAngles + new Vector3(0, 0, Random.Range(0, 360)));
	}

	private float delta = 0;
	
	private void blinkSprite(params int[] indexs)
	{
		foreach (int index in indexs)
		{
			blinkLightSprites[index].enabled = true;
		}
	}
	private void hideSprite(params int[] indexs)
	{
		foreach (int index in indexs)
		{
			blinkLightSprites[index].enabled = false;
		}
	}

	private void Update() {
		if (startBlink)
		{
			delta += Time.deltaTime;
			// Each window has strict bounds, so a frame that falls in a gap changes nothing. For
			// example, delta 0.32 sits between 0.3 and 0.35, and the sprites hidden at 0.2–0.3
			// stay hidden.
			if (delta > 0.1f && delta < 0.2f)
			{
				blinkSprite(0, 2, 3, 5);
			}
			else if (delta > 0.2f && delta < 0.3f)
			{
				hideSprite(0, 2, 3, 5);
			}
			else if (delta > 0.35f && delta < 0.45f)
			{
				blinkSprite(2, 3, 4);
			}
			else if (delta > 0.45f && delta < 0.55f)
			{
				hideSprite(2, 3, 4);
			}
			else if (delta > 0.6f && delta < 0.7f)
			{
				blinkSprite(1, 3, 5);
			}
			else if (delta > 0.7f && delta < 0.8f)
			{
				hideSprite(1, 3, 5);
			}
			else if (delta > 0.8f)
			{
				// Past 0.8 seconds the cycle restarts. The frame that resets delta shows or hides
				// nothing.
				delta = 0;
			}
		}
	}
}
