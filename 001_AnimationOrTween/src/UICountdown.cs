/*
 * Drives a three-second countdown on screen. PlayCountdown shows the first number sprite and
 * starts a rotating sprite, and Update advances a timer each frame, calling NextTimePoint whenever
 * the whole-second count changes. Seconds 1 and 2 swap to the next number sprite with a shrink-in
 * tween. Second 3 stops the rotation and starts the final animation, which chains through iTween
 * oncomplete callbacks to ScaleTagStart and then CountdownFinish. CountdownFinish hides the
 * sprites, notifies startReceiver by SendMessage and destroys the object.
 */
using UnityEngine;

public class UICountdown : MonoBehaviour {
	private UISprite uispriteNum;
	private UISprite uispriteRotate;
	public GameObject startReceiver;
	public string callStartMothed;
	
	/// <summary>
	/// Gates all per-frame work in Update; PlayCountdown sets it and StopCountdown clears it.
	/// </summary>
	private bool isPlayRotate;	
	private float runTime;
	/// <summary>
	/// Starts at 0, so the first change Update sees is to 1; the sprite for second 0 is therefore
	/// set up in PlayCountdown rather than in NextTimePoint.
	/// </summary>
	private int lastTimeIndex;
	/// <summary>
	/// Scale read after MakePixelPerfect for the current sprite; the scale tweens work relative to
	/// this value.
	/// </summary>
	private Vector3 v3spriteNumScale;
	public MusicController musicCtrl;

	void Awake(){
		Init();
	}

	private void Init(){
		// Needs children named SpriteNum and SpriteRotate, each with a UISprite; CountdownFinish
		// calls Init again only to hide both.
		uispriteNum = this.transform.FindChild("SpriteNum").GetComponent<UISprite>();
		uispriteRotate = this.transform.FindChild("SpriteRotate").GetComponent<UISprite>();
		uispriteNum.enabled = false;
		uispriteRotate.enabled = false;
	}

	void Update(){
		if(isPlayRotate){
			this.runTime += Time.deltaTime;
			// One full turn per second, clockwise because the angle is negative; runTime 0.25
			// gives -90 degrees.
			uispriteRotate.gameObject.transform.localEulerAngles = new Vector3(0, 0, -this.runTime * 360);

			// Truncates elapsed seconds, so 1.4 gives 1; if one frame spans more than a second, an
			// index is passed over and its branch in NextTimePoint does not run.
			int curTimeIndex = (int)(this.runTime / 1  );
			if(curTimeIndex != this.lastTimeIndex){
				lastTimeIndex = curTimeIndex;
				this.NextTimePoint(curTimeIndex);
			}
		}
	}

	public void PlayCountdown(){
		runTime = 0;
		lastTimeIndex = 0;

		this.uispriteNum.spriteName = "Game_start_3@2x";
		this.uispriteNum.MakePixelPerfect();

		v3spriteNumScale = uispriteNum.gameObject.transform.localScale;
		AnimScaleNum();

		uispriteNum.enabled = true;
		uispriteRotate.enabled = true;
		isPlayRotate = true;
	}

	public void StopCountdown(){
		isPlayRotate = false;
		uispriteRotate.enabled = false;
	}

	private void NextTimePoint(int timePoint){
		Debug.Log("current time point:" + timePoint, this.gameObject);
		if(timePoint == 1){
			this.uispriteNum.spriteName = "Game_start_2@2x";
			this.uispriteNum.MakePixelPerfect();
			v3spriteNumScale = uispriteNum.gameObject.transform.localScale;
			AnimScaleNum();
			if(musicCtrl != null){
				this.musicCtrl.PlaySFX("Ready");
			}
		}else if(timePoint == 2){
			this.uispriteNum.spriteName = "Game_start_1@2x";
			this.uispriteNum.MakePixelPerfect();
			v3spriteNumScale = uispriteNum.gameObject.transform.localScale;
			AnimScaleNum();
		}else if(timePoint == 3){
			// Clearing isPlayRotate here means Update never reaches index 4 or later.
			StopCountdown();
			this.uispriteNum.spriteName = "Game_start_0@2x";
			this.uispriteNum.MakePixelPerfect();
			v3spriteNumScale = uispriteNum.gameObject.transform.localScale;
			AnimScaleStart();
		}
	}

	private void AnimScaleNum(){
		// Jumps to 1.7 times the base scale and animates back down to it over 0.7 s.
		iTween.ScaleFrom(this.uispriteNum.gameObject, v3spriteNumScale * 1.7f, 0.7f);
	}

	private void AnimScaleStart(){
		// The resting scale is set to 0.8 of the base first, so ScaleFrom animates from 1.5, 1.3
		// and 1.3 of the base down to this smaller size before calling ScaleTagStart.
		uispriteNum.transform.localScale = v3spriteNumScale * 0.8f;
		iTween.ScaleFrom(this.uispriteNum.gameObject, 
		                 iTween.Hash("x", this.v3spriteNumScale.x * 1.5f,
		            				 "y", this.v3spriteNumScale.y * 1.3f,
		           					 "z", this.v3spriteNumScale.z * 1.3f,
		            				 "time", 0.45f, 
		                             "oncomplete", "ScaleTagStart", "oncompletetarget", this.gameObject));
		// Needs a TweenAlpha on the number sprite; it fades the sprite from 1 to 0 over 1.2 s
		// while the scale tweens run.
		TweenAlpha ta = this.uispriteNum.GetComponent<TweenAlpha>();
		ta.Reset();
		ta.style = UITweener.Style.Once;
		ta.delay = 0;
		ta.duration = 1.2f;
		ta.from = 1;
		ta.to = 0;
		ta.Play(true);
		
		if(musicCtrl != null){
			this.musicCtrl.PlaySFX("Start");
		}
	}

	private void InvokeScaleTagStart(){
		this.Invoke("ScaleTagStart", 0.15f);
	}

	private void ScaleTagStart(){
		// After a 0.1 s delay, stretches to 1.3 of the base width and 0.9 of its height, leaves z
		// unchanged, then calls CountdownFinish.
		iTween.ScaleTo(this.uispriteNum.gameObject, 
		               iTween.Hash("x", this.v3spriteNumScale.x * 1.3f, 
		            			   "y", this.v3spriteNumScale.y * 0.9f, 
		           				   "time", 0.45f, 
		           				   "delay", 0.1f, 
		           				   "oncomplete", "CountdownFinish", "oncompletetarget", this.gameObject
		           				   ));
	}

	public void CountdownFinish(){
		this.Init();
		if(startReceiver != null && !string.IsNullOrEmpty(callStartMothed)){
			// With DontRequireReceiver, a receiver that lacks the named method is ignored; the
			// countdown component is passed as the argument.
			this.startReceiver.SendMessage(this.callStartMothed, this, SendMessageOptions.DontRequireReceiver);
		}

        Destroy(this.gameObject);
	}
}
