/*
 * Scores rhythm input against shrinking ring sprites. playNode and playLongPressNode take a ring
 * from an idle pool, cloning the original when the pool is empty, start its TweenScale and queue
 * it. A tap is scored by how close the oldest ring's x scale is to the centre sprite's, and then
 * that ring is recycled. For long presses, a good or perfect press starts a cutoff animation on
 * cooldownPlane, and release scores the hold time against cooldownTime. Each result spawns a
 * fading label that is destroyed when its fade ends.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class DanceUIHandler : MonoBehaviour {

	public enum ActionScore : int {
		miss = 0,
		good,
		prefect
	};
	
	public float cooldownTime = 5f;

	/// <summary>
	/// At most four idle rings are pooled; surplus rings are destroyed on recycle.
	/// </summary>
	private const int mostAllowedSprite = 4;
	private const float cutOffMax = 0.8f;
	private const float cutOffMin = 0.4f;

	public static float musicBPS = 1f;
	public UISprite background;
	public UISprite centra;
	public UILabel PercentageLabel;
	public GameObject cooldownPlane;

	public GameObject originalScalingSprite;
	public GameObject OriginalScoreLabel;

	private List<GameObject> idledScalingSprites;
	private Queue<TweenScale> runningTs;

	private float centraSpriteScale;
	//for animation cutoff
	private float currentCutOff;
	private bool pressed;
	private float longPressTime = 0;
	private float delta;

	protected UIButtonMessage danceFiredSender, dancePressedSender, danceReleasedSender;

	private void Start() {
		// Three UIButtonMessage components route taps, presses and releases to danceFired,
		// dancePressed and danceReleased. All start disabled, and _playNodeWithLongPress enables
		// either the tap sender or the press and release pair.
		danceFiredSender = gameObject.AddComponent<UIButtonMessage>();
		danceFiredSender.target = gameObject;
		danceFiredSender.functionName = "danceFired";
		danceFiredSender.enabled = false;

		dancePressedSender = gameObject.AddComponent<UIButtonMessage>();
		dancePressedSender.target = gameObject;
		dancePressedSender.functionName = "dancePressed";
		dancePressedSender.trigger = UIButtonMessage.Trigger.OnPress;
		dancePressedSender.enabled = false;

		danceReleasedSender = gameObject.AddComponent<UIButtonMessage>();
		danceReleasedSender.target = gameObject;
		danceReleasedSender.functionName = "danceReleased";
		danceReleasedSender.trigger = UIButtonMessage.Trigger.OnRelease;
		danceReleasedSender.enabled = false;


		idledScalingSprites = new List<GameObject>();
		idledScalingSprites.Add(originalScalingSprite);	

		runningTs = new Queue<TweenScale>();

		// The reference x scale for scoring. A ring within 5 of it counts as perfect, and one
		// within 20 counts as good.
		centraSpriteScale = centra.gameObject.transform.localScale.x;

		musicBPS = 1;
	}

	private void dancePressed(GameObject sender){
		Debug.Log("dance pressed...");
		// A press is first scored like a tap against the oldest ring. Hold timing starts only on a
		// hit.
		ActionScore ret = danceFired(sender);
		if (ret == ActionScore.good || ret == ActionScore.prefect)
		{
			cooldownPlane.active = true;
			pressed = true;	
			currentCutOff = cutOffMax;	
		}
	}

	private void danceReleased(GameObject sender){
		Debug.Log("dance released...time: " + longPressTime + ", cutoff: " + currentCutOff);
		string inputResponse = string.Empty;
		Debug.Log("longPressTime-cooldownTime: " + (longPressTime - cooldownTime));
		// With cooldownTime 5, a hold that is off by more than about 0.208 s misses. One off by
		// between 0.104 and 0.208 s is good, and one under 0.104 s is perfect. A difference
		// exactly on a threshold matches no branch and leaves the label text empty.
		if (Mathf.Abs(longPressTime - cooldownTime) > cooldownTime / 24)
		{
			inputResponse = "Miss!";
		}
		else if (Mathf.Abs(longPressTime - cooldownTime) < cooldownTime / 24
		            && Mathf.Abs(longPressTime - cooldownTime) > cooldownTime / 48)
		{
			inputResponse = "Good!";
		}
		else if (Mathf.Abs(longPressTime - cooldownTime) < cooldownTime / 48)
		{
			inputResponse = "Perfect!";
		}
		Debug.Log(inputResponse);
		longPressTime = 0;
		pressed = false;
		showInteract(inputResponse);
		deactivePlane();
	}

	private void deactivePlane(){
		cooldownPlane.active = false;
		// Restores the plane to scale 14 for the next press.
		cooldownPlane.transform.localScale = new Vector3(14, 14, 14);
	}

	public void playNode(){
		_playNodeWithLongPress(false);
	}

	public void playLongPressNode(float time){
		// Overwriting cooldownTime sets both the release window and the cutoff speed in Update for
		// this node.
		cooldownTime = time;
		_playNodeWithLongPress(true);
	}

	private void _playNodeWithLongPress(bool longPress){
		if (longPress)
		{
			danceFiredSender.enabled = false;
			dancePressedSender.enabled = true;
			danceReleasedSender.enabled = true;
		}
		else
		{
			danceFiredSender.enabled = true;
			dancePressedSender.enabled = false;
			danceReleasedSender.enabled = false;
		}
		GameObject currentScalingSprite = null;
		TweenScale ts = null;
		// When the pool is empty, a clone of the original is parented here and given the
		// original's local transform. It is then taken below like any idle ring.
		if (idledScalingSprites.Count == 0)
		{
			currentScalingSprite = Instantiate(originalScalingSprite) as GameObject;
			currentScalingSprite.transform.parent = transform;
			currentScalingSprite.transform.localScale = originalScalingSprite.transform.localScale;
			currentScalingSprite.transform.localPosition = originalScalingSprite.transform.localPosition;
			idledScalingSprites.Add(currentScalingSprite);
		}

		currentScalingSprite = idledScalingSprites[0];
		idledScalingSprites.RemoveAt(0);
		currentScalingSprite.active = true;
		
		ts = currentScalingSprite.GetComponent<TweenScale>();
		// musicBPS is used directly as the shrink duration in seconds.
		ts.duration = musicBPS;
		ts.Reset();
		ts.enabled = true;

		// The queue keeps start order, so danceFired always scores the oldest running ring.
		runningTs.Enqueue(ts);
	}


	private void recycleUse(TweenScale ts){
		// recycleUse is only called with the ring just peeked from the head, so this Dequeue
		// removes that same ring.
		runningTs.Dequeue();
		ts.enabled = false;
		ts.gameObject.active = false;
		// When four rings are already idle, the ring is dropped. The original is only deactivated
		// and left out of the pool, while clones are destroyed.
		if (idledScalingSprites.Count >= mostAllowedSprite)
		{
			if (ts.gameObject == originalScalingSprite)
			{
				Debug.Log("original sprite, no need to delete.");
			}
			else
			{
				Destroy(ts.gameObject);	
			}
		}
		else
		{
			idledScalingSprites.Add(ts.gameObject);
		}
	}

	private ActionScore danceFired(GameObject sender){
		string inputResponse = string.Empty;
		ActionScore score = ActionScore.miss;
		if (runningTs.Count > 0)
		{
			TweenScale ts = runningTs.Peek();
			Vector3 currentScale = ts.gameObject.transform.localScale;
			// With centraSpriteScale 100, x 125 misses, x 110 or 95 is good, and x 103 is perfect.
			if (currentScale.x > centraSpriteScale + 20 || currentScale.x < centraSpriteScale - 20)
			{
				inputResponse = "Miss!";
				score = ActionScore.miss;
			}
			else if ((currentScale.x <= centraSpriteScale + 20 && currentScale.x > centraSpriteScale + 5) 
			         || (currentScale.x <= centraSpriteScale - 5 && currentScale.x >= centraSpriteScale - 20))
			{
				inputResponse = "Good!";
				score = ActionScore.good;
			}
			else if (currentScale.x <= centraSpriteScale + 5 && currentScale.x > centraSpriteScale - 5)
			{
				inputResponse = "Perfect!";
				score = ActionScore.prefect;
			}
			Debug.Log(inputResponse);
			recycleUse(ts);
		}
		else
		{
			// A tap with no running ring always misses and recycles nothing.
			inputResponse = "Miss!";
			score = ActionScore.miss;
		}

		showInteract(inputResponse);
		return score;
	}

	private void showInteract(string score){
		// Clones the template label at the template's local position and scale. It fades the
		// label's alpha to 0 over 1 second, and TweenColor then calls destroyLabel on this object.
		GameObject result = Instantiate(OriginalScoreLabel) as GameObject;
		result.transform.parent = this.transform;
		result.transform.localPosition = OriginalScoreLabel.transform.localPosition;
		result.transform.localScale = OriginalScoreLabel.transform.localScale;
		UILabel cachedLabel = result.GetComponent<UILabel>();
		cachedLabel.enabled = true;
		cachedLabel.text = score;
		TweenColor tc = result.AddComponent<TweenColor>();
		tc.duration = 1;
		tc.from = cachedLabel.color;
		tc.to = new Color(cachedLabel.color.r, cachedLabel.color.g, cachedLabel.color.b, 0);
		tc.eventReceiver = gameObject;
		tc.callWhenFinished = "destroyLabel";
		tc.Play(true);
	}

	private void destroyLabel(TweenColor obj){
		Destroy(obj.gameObject);
	}

	private void Update() {
		if (cooldownPlane != null && pressed)
		{
			longPressTime += Time.deltaTime;
			if (currentCutOff > cutOffMin)
			{
				// Cutoff falls from 0.8 to 0.4, a drop of 0.4, at 1/(2.5·cooldownTime) per second.
				// That takes 0.4·2.5·cooldownTime, so the animation lasts exactly one
				// cooldownTime, for example 5 s when cooldownTime is 5.
				float addedCutoff = Time.deltaTime / (cooldownTime * 2.5f);
				currentCutOff -= addedCutoff;
				cooldownPlane.renderer.material.SetFloat("_Cutoff", currentCutOff);
			}
		}
	}
}
