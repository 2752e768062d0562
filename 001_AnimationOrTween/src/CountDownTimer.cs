/*
 * Shows a 3-2-1-start countdown on a label sprite while spinning a background. The object
 * deactivates itself in Awake. StartTimer reactivates it and schedules UpdateTo2, UpdateTo1 and
 * UpdateToStart one second apart. Each of these swaps the sprite and retargets the one shared
 * TweenScale so the new image shrinks from double size. UpdateToStart raises onstart and schedules
 * dismiss, which fades the label out and stretches it sideways.
 */
using UnityEngine;

public class CountDownTimer : MonoBehaviour {
	float time;
	public bool start;
	public UISprite label;
	public UISprite background;
	private float countTime = 3;
	private TweenScale ts;
	public delegate void onstartDelegate();
	public event onstartDelegate onstart;
	public void StartTimer(){
		gameObject.SetActiveRecursively(true);
		// ts must be cached here before the Invoke calls fire, because all the update methods
		// write to it.
		ts = label.GetComponent<TweenScale>();
		Invoke("UpdateTo2", 1);
		Invoke("UpdateTo1", 2);
		Invoke("UpdateToStart", 3);
		background.enabled = true;
		// -1080 degrees over 3 seconds is three full turns, one for each count.
		iTween.RotateAdd(background.gameObject, iTween.Hash("z", -1080, "time", 3, "easetype", "linear"));
	}

	private void Awake() {
		gameObject.SetActiveRecursively(false);
	}
	private void UpdateTo2(){
		label.spriteName = "Game_start_2@2x";
		label.MakePixelPerfect();
		// from is read after MakePixelPerfect, so it is twice the new sprite's pixel-perfect
		// scale.
		ts.from = label.transform.localScale * 2;
		ts.to = label.transform.localScale;
	}

	private void UpdateTo1(){
		label.spriteName = "Game_start_1@2x";
		label.MakePixelPerfect();
		ts.from = label.transform.localScale * 2;
		ts.to = label.transform.localScale;
	}

	private void dismiss(){
		TweenColor tc = label.GetComponent<TweenColor>();
		tc.style = UITweener.Style.Once;
		tc.duration = 0.5f;
		tc.from = new Color(1, 1, 1, 1);
		tc.to = new Color(1, 1, 1, 0);
		tc.Reset();

		ts.from = label.transform.localScale;
		// Only x doubles, so the label widens as it fades over 0.5 seconds.
		ts.to = new Vector3(label.transform.localScale.x * 2, label.transform.localScale.y, label.transform.localScale.z);
		ts.duration = 0.3f;
		ts.style = UITweener.Style.Once;
		ts.Reset();
		ts.enabled = true;
	}

	private void UpdateToStart(){
		label.spriteName = "Game_start_0@2x";
		label.MakePixelPerfect();
		ts.from = label.transform.localScale * 2;
		ts.to = label.transform.localScale;
		ts.style = UITweener.Style.Once;
		ts.duration = 0.5f;
		ts.Reset();
		background.enabled = false;
		Invoke("dismiss", 0.8f);
		if (onstart != null)
		{
			onstart();
		}
	}
}
