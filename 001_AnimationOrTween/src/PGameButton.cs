/*
 * Shows press feedback for one lane: each press clones a hidden template sprite that grows to five
 * times the background scale while fading out, then destroys itself. The verdict returned by
 * onButtonPressDelegate picks a wrong-hit sprite during the player's turn, and PlayNode plays a
 * note and, for computer-played notes, shows the same feedback.
 */
using UnityEngine;

public class PGameButton : MonoBehaviour {
	
	public UISprite scalingSprite = null;
	public UISprite background = null;
	public UISprite checkSprite = null;
	
	public delegate bool OnButtonPressDelegate(int index);
	public event OnButtonPressDelegate onButtonPressDelegate;
	
	/// <summary>
	/// The template keeps its tweens and its sprite disabled; clones copy these components, so only
	/// a clone animates, and DestroySelf removes that clone when its fade ends.
	/// </summary>
	void Awake() {
		
		TweenColor tweenColor = scalingSprite.gameObject.AddComponent<TweenColor>();
		tweenColor.from = new Color(1f,1f,1f,1f);
        tweenColor.to = new Color(1f, 1f, 1f, 0f);
        tweenColor.eventReceiver = gameObject;
        tweenColor.callWhenFinished = "DestroySelf";
        tweenColor.enabled = false;
		
		scalingSprite.MakePixelPerfect();
		TweenScale tweenScale = scalingSprite.gameObject.AddComponent<TweenScale>();
		tweenScale.from = background.transform.localScale;
		tweenScale.to = background.transform.localScale * 5f;
		
        tweenScale.enabled = false;
        scalingSprite.enabled = false;
        checkSprite.enabled = false;
	}
    private void DestroySelf(UITweener tweener) {
		GameObject.Destroy(tweener.gameObject);
	}
	
	private void OnButtonPressed() {
		// fire a copy of sprite
		UISprite scalingSpriteClone = (UISprite) UISprite.Instantiate(scalingSprite);
        scalingSpriteClone.enabled = true;
		scalingSpriteClone.transform.parent = scalingSprite.transform.parent;
		scalingSpriteClone.transform.localPosition = scalingSprite.transform.localPosition;
		scalingSpriteClone.transform.localRotation = scalingSprite.transform.localRotation;
        TweenColor tc = scalingSpriteClone.GetComponent<TweenColor>();
        tc.enabled = true;
        TweenScale ts = scalingSpriteClone.GetComponent<TweenScale>();
        ts.enabled = true;
		// Stays true when nothing is subscribed, so the ripple keeps its normal look.
		bool isRight = true;
		if (onButtonPressDelegate != null) {
			// The lane number is the last character of the object's name, which must be a digit; a
			// name ending in 2 reports lane 2.
			isRight = onButtonPressDelegate(int.Parse(string.Empty + name[name.Length - 1]));
			if (!PianoMiniGameController.autoPlaying && !isRight) {
                scalingSpriteClone.spriteName = "little game music_circle_wrong_hd";
                tc.from = new Color(1f, 1f, 1f, 1f);
                tc.to = new Color(1f, 1f, 1f, 0f);
            }
			
		}
		checkSprite.spriteName = "little game music_btn_hit_correct_hd";
		blinkCheckSprite(1f, 1f, 1f, 0f);
	}
	
	/// <summary>
	/// The sprite starts at zero alpha so it stays invisible during the delay, then fades from full
	/// to zero over 0.3 s; the check sprite's object must already carry a TweenColor.
	/// </summary>
	public void blinkCheckSprite(float r, float g, float b, float delayTime) {
		
        checkSprite.enabled = true;
		checkSprite.color = new Color(r, g, b, 0f);
		TweenColor tweenColor = checkSprite.gameObject.GetComponent<TweenColor>();
        tweenColor.delay = delayTime;
        tweenColor.from = new Color(r, g, b, 1f);
        tweenColor.to = new Color(r, g, b, 0);
		tweenColor.enabled = true;
		tweenColor.duration = 0.3f;
		tweenColor.Reset();
       
		tweenColor.eventReceiver = gameObject;
        tweenColor.callWhenFinished = "hideGameObject";
	}
	private void hideGameObject(TweenColor tc) {
		tc.gameObject.GetComponent<UISprite>().enabled = false;	
	}
	private void resetCheckSprite() {
		checkSprite.enabled = false;
	}
	
	public void PlayNode(PianoSongNode node, bool fireByPlayer) {
        NGUITools.PlaySound(node.audioClip);
		
		// Computer-played notes show the press ripple; player-played notes are only marked as
		// fired, which the controller checks so a note cannot count twice.
		if (!fireByPlayer) {
			OnButtonPressed();
		} else {
			node.firedAlready = true;
		}
	}
}
