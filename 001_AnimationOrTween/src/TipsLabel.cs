/*
 * Adds two exits for a GUIText tip. One is a fade that slides it left and destroys it at zero
 * alpha. The others are clip animations started by AnimationMoveToLeft or AnimationFromUp. In
 * Update the fade takes priority over the inherited corner move, which here also fades the text
 * while moving.
 */
using UnityEngine;

public class TipsLabel : TipAnimationHelper
{
	public AnimationClip _waveTipsMoveAnimation;
	public AnimationClip _topToCenterAnimation;

	bool _isTextAlphaDisAppeared;
	float _alphaSpeed = 0.5f;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update () {
		if(_isTextAlphaDisAppeared)
		{
			Color textAlpha = this.guiText.material.color;
			float disappearValue = _alphaSpeed * Time.deltaTime;
			// Alpha falls by 2 × 0.5 = 1 per second, so an opaque label vanishes in about one
			// second while sliding left 0.25 units per second.
			textAlpha[3] -= disappearValue * 2;
			this.guiText.material.color = textAlpha;
			this.transform.Translate(-disappearValue*0.5f, 0, 0);
			if(textAlpha[3] <= 0)
			{
				DestroyTipsLabel();
			}
		}
		else if(_isMoveToLeftUpper)
		{
			_hasStayTime += Time.deltaTime;
			if(_hasStayTime >= _stayTime)
			{
				Color textAlpha = this.guiText.material.color;
				// During the corner move alpha drops 0.8 per second, so an opaque label is fully
				// faded after 1.25 s of movement.
				float disappearValue = 0.8F * Time.deltaTime;
				textAlpha[3] -= disappearValue;
				this.guiText.material.color = textAlpha;
		
				float aSpeed = 0;
				float bSpeed = 0;
				if(this.transform.position.x >= _leftUpperPos.x)
				{
					aSpeed = _xSpeed * Time.deltaTime;
				}
				if(this.transform.position.y <= _leftUpperPos.y)
				{
					bSpeed =  _ySpeed * Time.deltaTime;
				}
				this.transform.Translate(aSpeed, bSpeed, 0);
				if(this.transform.position.x < _leftUpperPos.x)
				{
					if( this.transform.position.y > _leftUpperPos.y)
					{
						DestroyTipsLabel();
					}
					
				}
			}
		}
	}
	
	public void AnimationMoveToLeft()
	{
		this.gameObject.AddComponent<Animation>();
		this.animation.AddClip((AnimationClip)Instantiate(_waveTipsMoveAnimation), "WaveTipsMoveAnimation");
		AnimationEvent Endevent = new AnimationEvent();
		// The end event sits at the clip's length, so DestroyTipsLabel runs when the move
		// finishes, and no error is raised if no receiver is found.
		Endevent.time = this.animation["WaveTipsMoveAnimation"].clip.length;
		Endevent.functionName = "DestroyTipsLabel";
		Endevent.messageOptions = SendMessageOptions.DontRequireReceiver;
		// AddEvent changes the clip, so the label adds it to its own copy (AddClip above), not to the shared asset.
		this.animation["WaveTipsMoveAnimation"].clip.AddEvent(Endevent);
		this.animation.Play("WaveTipsMoveAnimation");
	}

	public void AnimationFromUp()
	{
		this.gameObject.AddComponent<Animation>();
		this.animation.AddClip(_topToCenterAnimation, "TopToCenterAnimation");
		this.animation.Play("TopToCenterAnimation");
	}

	public void AnimationAlphaDisAppeared()
	{
		_isTextAlphaDisAppeared = true;
	}


}
