/*
 * Drives a hold-style node. When the press handler judges a good or perfect hit, it shows a
 * cooldown plane whose shader `_Cutoff` is tweened from 0.8 down to 0.4 over the tune's cooldown
 * time, while a second plane turns once. Update counts the hold time and keeps the turning plane
 * shown only while pressed. Release scores the node as good and runs the shared score display. It
 * then pops the cooldown plane to 1.2 times its scale, after which deactivePlane hides both planes
 * and resets cutoff and scale.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// long press node 
/// </summary>
public class DWLongPressNode: DWNormalNode
{
	public UnityEngine.GameObject cooldownPlane;
	public UnityEngine.GameObject rotatePlane;
	
	const float cutOffMax = 0.8f;
	const float cutOffMin = 0.4f;
	public float cooldownTime = 5;
	private float currentCutOff;
	
	private bool pressed = false;
	private bool temp = true;
	
	private float longPressTime = 0;
	
	protected UIButtonMessage dancePressedSender;
	protected UIButtonMessage danceReleasedSender;
	
	protected override void Awake(){
		
		base.Awake();
		// Starts the cutoff at 1.0, above the 0.8 to 0.4 range that a press tweens through.
		cooldownPlane.renderer.material.SetFloat("_Cutoff",1.0f);
		rotatePlane.active = false;	
	}
	
	void dancePressed(UnityEngine.GameObject sender){
		Debug.Log("dance pressed...show~");
		recycleByScale = false;
		// When judging by the music clock, checkByTime dequeues this node's tune and sets
		// finalResult before the good/perfect test below.
		if(MusicTimeLineController.isCheckByTime){
			checkByTime();
		}
		if(finalResult == JudgedResult.good || finalResult == JudgedResult.prefect){
			cooldownPlane.active = true;
			rotatePlane.active = true;
			pressed = true;
			currentCutOff = cutOffMax;
			// ValueTo calls onupdate each frame with the interpolated value; with a 2 s cooldown
			// time, the cutoff is 0.6 after 1 s.
			iTween.ValueTo(gameObject, iTween.Hash("from", cutOffMax, "to", cutOffMin, "easetype", iTween.EaseType.linear, "time", currentTune.CooldownTime,"onupdate","onupdate"));
			iTween.RotateAdd(rotatePlane, iTween.Hash("z",-360,"time",currentTune.CooldownTime,"easetype", iTween.EaseType.linear));
		}
		
	}
	
	public override void displayAnimEffect ()
	{
	}
	
	void onupdate(float f){
		currentCutOff = f;
		cooldownPlane.renderer.material.SetFloat("_Cutoff",currentCutOff);
	}
	
	void danceReleased(UnityEngine.GameObject sender){
		Debug.Log("dance released..." + "time: " + longPressTime + ", cutoff: " + currentCutOff);
		// Set before showInteract, so the score, sound and sprite shown on release are always
		// those for good.
		finalResult = JudgedResult.good;
		longPressTime = 0;
		pressed = false;
		showInteract();
		Hashtable ht = new Hashtable();
		ht.Add("time",.2f);
		ht.Add("scale",cooldownPlane.transform.localScale*1.2f);
		// Runs deactivePlane on this object once the 0.2 s pop ends.
		ht.Add("oncomplete","deactivePlane");
		ht.Add("oncompleteTarget",gameObject);
		ht.Add("easetype", iTween.EaseType.easeOutExpo);
		iTween.ScaleTo(cooldownPlane, ht);
	}
	
	void deactivePlane(){
		cooldownPlane.renderer.material.SetFloat("_Cutoff",cutOffMax);
		cooldownPlane.active = false;
		rotatePlane.active = false;
		// Sets a fixed scale of 14, so repeated pops do not compound the 1.2x growth.
		cooldownPlane.transform.localScale = new Vector3(14,14,14);
	}
	
	protected override void showInteractFinished(){
		base.showInteractFinished();
	}
	
	protected override void afterInteract(TweenColor obj){
		Destroy(obj.gameObject);
		// The sprite's parent is this node, since showInteract reparents the copied sprite under
		// it, so a released node in climax mode removes itself.
		if(!pressed&&climaxMode){
			Destroy(obj.gameObject.transform.parent.gameObject);
		}
	}
	
	private void Update(){
		if(cooldownPlane != null && pressed){
			longPressTime += Time.deltaTime;
			rotatePlane.active = true;
		}else{
			rotatePlane.active = false;	
		}
	}
}
