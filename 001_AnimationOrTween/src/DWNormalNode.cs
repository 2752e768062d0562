/*
 * Runs a tap node that draws a ring shrinking onto a centre sprite. PlayTuneAnimation takes a ring
 * from an idle pool, cloning originalScalingSprite when the pool is empty, shrinks it from four
 * times the centre scale to the centre scale over one beat, and queues its tween in runningTs.
 * When the shrink ends, ScaleToZero holds the ring for half a second, then recycleUse pools or
 * destroys it and, unless a tap already handled it, dequeues the next tune and shows a miss.
 * danceFired handles a tap by recycling the oldest running ring early, and SetWidgetVisible
 * empties both queues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DWNormalNode : DanceWidget {
	
	/// <summary>
	/// Pool cap: recycleUse destroys rings once four sit idle, and the same count is the ring's
	/// starting scale multiple.
	/// </summary>
	private const int mostAllowedSprite = 4;
	
	//渐变中心图
	public UISprite centra;
	
	public UISprite typeSprite;
	//渐变扩散图
    public GameObject originalScalingSprite;
    public GameObject spriteGroup;
	public UIFilledSprite progressSprite;

	public GameObject explodeEffect;
	
	public GameObject burnEffect;
	
	private List<GameObject> idledScalingSprites;
	
	private Queue<TweenScale> runningTs;
	
	protected UIButtonMessage danceFiredSender;

    private float centraSpriteScale;
    
    protected bool recycleByScale = true;

    private void _autoPlay() {
        SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
    }
    public override void autoPlay(float time) {
        if (time < 0)
        {
            return;
        }
        Invoke("_autoPlay", DanceWidget.musicBPS - time);
    }
	public override void PlayTuneAnimation() {
        if (climaxMode)
        {
            centra.enabled = true;
            // In climax mode a NewComboType of 1 advances the combo and wraps after 9 (9 becomes
            // 1); any other type restarts it at 1.
            if (currentTune.NewComboType == 1)
            {
                DanceWidget.currentCombo++;
                DanceWidget.currentCombo = DanceWidget.currentCombo > 9 ? DanceWidget.currentCombo - 9 : DanceWidget.currentCombo;
            }
            else
            {
                DanceWidget.currentCombo = 1;
            }
        }
        GameObject tempObject = null;

        TweenScale ts = null;
        
        // An empty pool gets a fresh clone, which is taken straight back out below.
        if(idledScalingSprites.Count == 0) {
            tempObject = (GameObject)Object.Instantiate(originalScalingSprite);
            tempObject.transform.parent = transform;

            tempObject.transform.localPosition = originalScalingSprite.transform.localPosition;
            tempObject.transform.localRotation = transform.localRotation;

            idledScalingSprites.Add(tempObject);


        }
        tempObject = idledScalingSprites[0];
        tempObject.transform.localScale = centra.gameObject.transform.localScale * mostAllowedSprite;
        tempObject.GetComponent<UISprite>().enabled = true;
        idledScalingSprites.RemoveAt(0);
        tempObject.active = true;
        ts = tempObject.GetComponent<TweenScale>();
        ts.from = centra.gameObject.transform.localScale * 4;
        ts.to = centra.gameObject.transform.localScale;

        ts.duration = DanceWidget.musicBPS;
        ts.callWhenFinished = "ScaleToZero";
        ts.Reset();
        ts.enabled = true;


        // Rings finish in start order because each shrink lasts one beat, so recycleUse can
        // dequeue the head.
        runningTs.Enqueue(ts);

        Color temp = centra.color;
        temp.a = 1.0F;
        centra.color = temp;
		
	}
	
	public override void SetWidgetVisible(bool visible) {
        base.SetWidgetVisible(visible);
        centra.enabled = visible;
        if(burnEffect != null) {
        	burnEffect.SetActiveRecursively(false);
        }
        
        gameObject.active = visible;
        
        
        if(spriteGroup != null)
        	spriteGroup.SetActiveRecursively(visible);
		
		// Every running ring returns to the pool hidden, and pending tunes are dropped.
		while(runningTs.Count > 0) {
			TweenScale tsa = runningTs.Dequeue();
			tsa.gameObject.active = false;
			idledScalingSprites.Add(tsa.gameObject);
		}
		while(playQeuen.Count > 0) {
			playQeuen.Dequeue();
		}
    }
	private void ScaleToZero(TweenScale ts) {
		
		// From and to are both the centre scale, so this stage holds the ring at the centre size
		// for 0.5 seconds before recycleUse runs.
		ts.callWhenFinished = "recycleUse";
		
		ts.duration = 0.5f;
        ts.from = centra.gameObject.transform.localScale;
        ts.to = centra.gameObject.transform.localScale;
		ts.enabled = true;
		ts.Reset();
	}
	
	public override void displayAnimEffect() {
		
        UISpriteAnimation ua = explodeEffect.GetComponent<UISpriteAnimation>();
        ua.framesPerSecond = 20;
        ua.Reset();
        explodeEffect.SetActiveRecursively(true);

        if(climaxMode) {
            centra.enabled = false;
            if(spriteGroup != null)
                spriteGroup.SetActiveRecursively(false);
        }
    }
	
	protected void recycleUse(TweenScale ts) {
        // Removes the head of the running queue, taking ts to be that head.
        runningTs.Dequeue();
		ts.enabled = false;
		ts.gameObject.active = false;
		
		// With four rings idle this one is destroyed, except originalScalingSprite, which is kept;
		// otherwise it joins the pool once.
		if(idledScalingSprites.Count >= mostAllowedSprite) {
			if(ts.gameObject == originalScalingSprite) {
				UnityEngine.Debug.Log("original sprite, no need to delete.");
			} else {
				Destroy(ts.gameObject);
			}
		} else if(!idledScalingSprites.Contains(ts.gameObject)) {
			idledScalingSprites.Add(ts.gameObject);
		}
		
		// True means the ring ended untouched: the next tune is taken and judged a miss.
		// danceFired clears it so a tap does not count twice, and it is set again for the next
		// ring.
		if(recycleByScale) {
			
			currentTune = playQeuen.Dequeue();
			finalResult = JudgedResult.miss;
			showInteract();
		}
		recycleByScale = true;
	}
	
	protected void danceFired(GameObject sender) {
        // Taps with no running ring do nothing; in climax mode a handled tap also disables the
        // collider.
        if (runningTs.Count > 0)
        {
            recycleByScale = false;
            
            if(MusicTimeLineController.isCheckByTime) {
            	checkByTime();
            }
			recycleUse(runningTs.Peek());

            showInteract();
            if (climaxMode) {
                collider.enabled = false;
            }
            
        }
    }
	
	protected virtual void Awake () {
		if(explodeEffect != null) {
			explodeEffect.SetActiveRecursively(false);
	        explodeEffect.GetComponent<UISpriteAnimation>().OnAnimationFinished += delegate() {
	            explodeEffect.SetActiveRecursively(false);
	        };
		}
		
		// The tap area matches the centre sprite's scale.
		GetComponent<BoxCollider>().size = centra.transform.localScale;

        if (burnEffect != null)
        {
            burnEffect.SetActiveRecursively(false);
        }
		
		scorePosition = centra.transform.localPosition;
		
		idledScalingSprites = new List<GameObject>();
		
		// originalScalingSprite seeds the pool hidden; PlayTuneAnimation enables its sprite when
		// it is used.
		idledScalingSprites.Add(originalScalingSprite);
		
		runningTs = new Queue<TweenScale>();
		
        originalScalingSprite.GetComponent<UISprite>().enabled = false;
		
		if(!MusicTimeLineController.isCheckByTime) {
        	centraSpriteScale = centra.gameObject.transform.localScale.x;
        }
	}
	
	protected override void showInteractFinished() {
		base.showInteractFinished();
		MainGameSceneController msc = GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>();
		// Each climax row holds a start and an end tune time, matched exactly: climax begins at a
		// start time if this tune was not a miss and emotionProgress is at least 1, and ends at
		// the end time.
		foreach(float[] timePoint in msc.musicController.currentSong.climaxTimes) {
			
			if(!msc.musicController.ClimaxMode && currentTune.TuneTime == timePoint[0]) {
				if(finalResult != JudgedResult.miss && msc.scoreRecoder.emotionProgress >= 1) {
					msc.musicController.ClimaxMode = true;
				}
			} else if(msc.musicController.ClimaxMode && currentTune.TuneTime == timePoint[1]) {
				msc.musicController.ClimaxMode = false;
			}
			
        }
	}
	
	protected override void afterInteract(TweenColor obj) {
		
		base.afterInteract(obj);
		
		// In climax mode the feedback's parent is destroyed rather than the feedback object alone.
		if(climaxMode) {
			Destroy(obj.gameObject.transform.parent.gameObject);
		} else {
			Destroy(obj.gameObject);
		}
	}
}
