/*
 * Base for on-screen dance targets. Play queues a tune, places the widget in climax mode unless
 * the tune is moveable, finds the main audio source and hands off to the subclass animation.
 * checkByTime dequeues the oldest tune and grades it by its distance from the music clock.
 * showInteract plays the feedback clip and adds to the combo score. It copies a result sprite that
 * fades and then calls afterInteract, raises OnFinished, and clones a score group whose tweens
 * lift it upward. Play must run before showInteract or playFeedbackMusic, because it sets the
 * audio source they use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// basic class for dance widget
/// </summary>
public abstract class DanceWidget : MonoBehaviour 
{
	public delegate void OnFinishedDelegate(JudgedResult result);
	public event OnFinishedDelegate OnFinished;
	
	public static float musicBPS = 1;
	protected bool climaxMode = false;
	protected Queue<MusicTune> playQeuen = new Queue<MusicTune>();
	
	protected JudgedResult finalResult;
	protected MusicTune currentTune;
	
	protected UISprite good;
	protected UISprite perfect;
	protected UISprite miss;
	
	protected GameObject scoreGroup;
	
	protected Vector3 scorePosition;
	
	public AudioClip audioMiss;
	public AudioClip audioSuccess;
	
	/// <summary>
	/// Static, so one value is shared by every widget.
	/// </summary>
	static protected int currentCombo = 0;
	
	private AudioSource audioSouce;
	
	public virtual void autoPlay(float missed){
		
	}
	
	public void Play(MusicTune tune,bool mode){
		climaxMode = mode;
		playQeuen.Enqueue(tune);
		currentTune = tune;
		if(climaxMode){
			gameObject.active = true;
			if(tune.Type != MusicTune.TuneType.moveableTune){
				gameObject.transform.localPosition = new Vector3(tune.Position.x,tune.Position.y,0);
			}
		}
		// Fetched again on every Play call; showInteract and playFeedbackMusic depend on it being
		// set.
		audioSouce = GameObject.FindGameObjectWithTag("MainScript").GetComponent<AudioSource>();
		PlayTuneAnimation ();
	}
	
	public abstract void PlayTuneAnimation();
	
	public virtual void SetWidgetVisible(bool visible){
		
	}
	
	/// <summary>
	/// A tune at 10.0 s with the clock at 10.3 s gives 0.3, which is good; 0.1 is perfect and 0.6
	/// is a miss. Exactly 0.5 and 0.2 both count as good. Dequeue on an empty queue throws, so each
	/// call needs a matching Play.
	/// </summary>
	public JudgedResult checkByTime(){
		currentTune = playQeuen.Dequeue();
		float timeDiff = Mathf.Abs(MusicTimeLineController.playingTime - currentTune.TuneTime);
		currentTune.userTime = timeDiff;
		if(timeDiff > .5){
			finalResult = JudgedResult.miss;
		}else if(timeDiff <= .5 && timeDiff >= .2){
			finalResult = JudgedResult.good;
		}else{
			finalResult = JudgedResult.prefect;
		}
		return finalResult;
	}
	
	public virtual void displayAnimEffect(){
		
	}
	
	public UISprite copySprite(UISprite originSprite){
		// The copy keeps the original's parent and local transform, so it appears in the same
		// place.
		UISprite result = (UISprite)UISprite.Instantiate(originSprite);
		result.transform.parent = originSprite.transform.parent;
		result.transform.localPosition = originSprite.transform.localPosition;
		result.transform.localRotation = originSprite.transform.localRotation;
		result.transform.localScale = originSprite.transform.localScale;
		
		return result;
	}
	
	public void spriteGradientScaleAndColor(UISprite sprite, float time, GameObject eventReceiver, string action){
		TweenColor result = sprite.gameObject.AddComponent<TweenColor>();
		result.duration = time;
		// The fade starts 0.5 s after the component is added and ends at transparent white.
		// callWhenFinished names a method invoked on eventReceiver when the fade ends.
		result.delay = 0.5f;
		result.to = new Color(1,1,1,0);
		result.eventReceiver = eventReceiver;
		result.callWhenFinished = action;
	}
	
	protected void playFeedbackMusic(){
		// Good and perfect share the success clip; any other value leaves the current clip
		// unchanged.
		switch(finalResult){
		case JudgedResult.good:
			audioSouce.clip = audioSuccess;
			break;
		case JudgedResult.prefect:
			audioSouce.clip = audioSuccess;
			break;
		case JudgedResult.miss:
			audioSouce.clip = audioMiss;
			break;
		}
		
			audioSouce.Play();
	}
	
	protected virtual void showInteract() {
		UISprite originSprite = null;
		string spriteName = string.Empty;
		
		// For a value outside these three cases, originSprite stays null when it is passed to
		// copySprite.
		switch(finalResult){
		case JudgedResult.good:
			spriteName = "main game score_good_hd";
			originSprite = GameObject.FindWithTag("result_good").GetComponent<UISprite>();
			displayAnimEffect();
			audioSouce.clip = audioSuccess;
			break;
		case JudgedResult.prefect:
			spriteName = "main game score_perfect_hd";
			originSprite = GameObject.FindWithTag("result_perfect").GetComponent<UISprite>();
			displayAnimEffect();
			audioSouce.clip = audioSuccess;
			break;
		case JudgedResult.miss:
			spriteName = "main game score_miss_hd";
			originSprite = GameObject.FindWithTag("result_miss").GetComponent<UISprite>();
			
			audioSouce.clip = audioMiss;
			// Only the first dancer generator is told to show the miss.
			if(GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>().danceCharactersGenerators != null){
			GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>().danceCharactersGenerators[0].ShowMiss();
			}
			break;
		}
		
		// The value returned by AddCombo is what the label later shows as "+score".
		int score = GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>().scoreRecoder.AddCombo(finalResult,climaxMode);
		audioSouce.Play ();
		UISprite newSprite = copySprite(originSprite);
		newSprite.depth = 99;
		newSprite.transform.parent = transform;
		newSprite.transform.localPosition = scorePosition; 
		// The copy stays hidden; its fade still runs and triggers afterInteract on this widget.
		newSprite.enabled = false;
		spriteGradientScaleAndColor(newSprite, .5f, gameObject, "afterInteract");
		// OnFinished fires before the score group below is built.
		showInteractFinished();
		
		scoreGroup = (GameObject)UnityEngine.Object.Instantiate(GameObject.FindGameObjectWithTag("ScoreGroup"));
		UISprite scoreNumber = scoreGroup.GetComponentInChildren<UISprite>();
		scoreNumber.spriteName = spriteName;
		scoreNumber.MakePixelPerfect();
		
		UILabel scoreLabel = scoreGroup.GetComponentInChildren<UILabel>();
		scoreLabel.text = "+" + score;
		// A miss shows only the result sprite, with no number.
		scoreLabel.enabled = (finalResult == JudgedResult.miss)? false : true;
		scoreGroup.transform.parent = gameObject.transform;
		scoreGroup.transform.localScale = new Vector3(1,1,1);
		scoreGroup.transform.localPosition = scorePosition;
		
		TweenPosition[] twPs = scoreGroup.GetComponents<TweenPosition>();

		// A tween with no event receiver moves from the score position to 90 units above it; one
		// with a receiver moves from 90 to 180 above, continuing where the other ends.
		foreach(TweenPosition twP in twPs){
			if(twP.eventReceiver == null){
				twP.from = scorePosition;
				twP.to = scorePosition + new Vector3(0,90,0);
			}else{
				twP.to = scorePosition + new Vector3(0,180,0);
				twP.from = scorePosition + new Vector3(0,90,0);
			}
			
		}
		
		// Activating the clone is followed by enabling every tweener in it, so they start from the
		// positions just set.
		scoreGroup.SetActiveRecursively(true);
		foreach(UITweener tw in scoreGroup.GetComponentsInChildren<UITweener>()){
			tw.enabled = true;
		}
	}
	
	private void destroyScoreGroup(){
		// scoreGroup holds only the clone from the latest showInteract call.
		Destroy(scoreGroup);
	}
	
	protected virtual void showInteractFinished(){
		if(OnFinished != null){
			OnFinished(finalResult);
		}
	}
	
	protected virtual void afterInteract(TweenColor obj){
		
	}
}
