/*
 * Runs a results-panel animation as a chain of tween finish messages sent to this object. Start
 * sets the sprites and labels to alpha 0 and moves the boards and crowd to off-screen start
 * positions; StartAnimation then raises the panel and enables both boards. The head board's finish
 * starts the score and combo counters, the detail board's finish runs StartAnimationPhase3, and
 * the result zoom's finish starts the shake. SetValues supplies the numbers and result sprites
 * that these phases show.
 */
using UnityEngine;
using Cyvatro.Common;

public class ScorePanelAnimationController : MonoBehaviour {
	
	public UIPanel scorePanel;
	public UISprite background;
	public UISprite goodSprite;
	public UISprite missSprite;
	public UISprite perfectSprite;
	
	public FastChangedNumber goodValue;
	public FastChangedNumber missValue;
	public FastChangedNumber perfectValue;
	public FastChangedNumber score;
	public FastChangedNumber combo;
	
	public UISprite finalResultSprite;
	public UISprite finalResultSprite2;
	
	public TweenPosition headBoard;
	public TweenPosition detailBoard;
	
	public UISprite frsEffect;
	public TweenPosition crowd;
	
	public GameObject returnButton;
	
	// Use this for initialization
	void Start () {
		goodSprite.color = new Color(1,1,1,0); 
		missSprite.color = new Color(1,1,1,0);
		perfectSprite.color = new Color(1,1,1,0);
		finalResultSprite.color = new Color(1,1,1,0);
		finalResultSprite2.color = new Color(1,1,1,0);
		
		goodValue.label.color = new Color(1,1,1,0);
		perfectValue.label.color = new Color(1,1,1,0);
		missValue.label.color = new Color(1,1,1,0);
		
		frsEffect.color = new Color(1,1,1,0);
		background.color = new Color(1,1,1,0);
		
		// Parks the return button off screen; CheckShakeTime brings it back to the centre.
		returnButton.transform.localPosition = new Vector3(-9999, 0, 0);
		
		//給板子做偉大的設置 =w=
		headBoard.enabled = false;
		headBoard.delay = 1f;
		// Each board starts 1000 units to one side (head right, detail left) and slides back to
		// its placed position; the two delays make the head board arrive first.
		headBoard.from = headBoard.transform.localPosition + new Vector3(1000,0,0);
		headBoard.to = headBoard.transform.localPosition;
		headBoard.transform.localPosition = headBoard.from;
		headBoard.eventReceiver = gameObject;
		headBoard.callWhenFinished = "StartAnimationPhase2";
		
		detailBoard.enabled = false;
		detailBoard.delay = 2f;
		detailBoard.from = detailBoard.transform.localPosition + new Vector3(-1000,0,0);
		detailBoard.to = detailBoard.transform.localPosition;
		detailBoard.transform.localPosition = detailBoard.from;
		detailBoard.eventReceiver = gameObject;
		detailBoard.callWhenFinished = "StartAnimationPhase3";
		
		// The crowd waits 500 units below its place and is only enabled in CheckShakeTime.
		crowd.from = crowd.transform.localPosition + new Vector3(0,-500,0);
		crowd.to = crowd.transform.localPosition;
		crowd.transform.localPosition = crowd.from;
	}
	
	public void StartAnimation() {
		scorePanel.enabled = true;
		
		TweenPosition tp = scorePanel.GetComponent<TweenPosition>();
		// The panel rises 100 units into its current place.
		tp.from = tp.transform.localPosition + new Vector3(0,-100,0);
		tp.to = tp.transform.localPosition;
		tp.enabled = true;
		
		background.GetComponent<TweenColor>().enabled = true;
		
		headBoard.enabled = true;
		detailBoard.enabled = true;
	}
	
	void StartAnimationPhase2() {
		score.StartLabelAnimation();
		combo.StartLabelAnimation();
	}
	
	public void SetValues(int perfect, int good, int miss, int vScore, int vCombo, string result) {
		goodValue.numberValue = good;
		perfectValue.numberValue = perfect;
		missValue.numberValue = miss;
		
		score.numberValue = vScore;
		combo.numberValue = vCombo;
		
		// For result "ss" the names become GameScore_assess_SS2_hd and GameScore_assess_SS1_hd; a
		// null result throws here.
		finalResultSprite.spriteName = "GameScore_assess_" + result.ToUpper() +"2_hd";
		finalResultSprite2.spriteName = "GameScore_assess_" + result.ToUpper() +"1_hd";
		UIAtlas.Sprite ff = finalResultSprite2.atlas.GetSprite(finalResultSprite2.spriteName); //試圖調整成原圖大小 
		// Sets the sprite's scale to the atlas entry's outer width and height, which phase 3 reads
		// as the end point of its zoom.
		finalResultSprite2.transform.localScale = new Vector3(ff.outer.width, ff.outer.height, 1);
	}
	
	void StartAnimationPhase3() {
		TweenPosition tp = perfectSprite.GetComponent<TweenPosition>();
		tp.from = tp.transform.localPosition;
		// Each rating sprite slides 50 units left from where it stands while its colour tween
		// runs.
		tp.to = tp.transform.localPosition - new Vector3(50,0,0);
		tp.enabled = true;
		
		perfectSprite.GetComponent<TweenColor>().enabled = true;
		
		tp = goodSprite.GetComponent<TweenPosition>();
		tp.from = tp.transform.localPosition;
		tp.to = tp.transform.localPosition - new Vector3(50,0,0);
		tp.enabled = true;
		
		goodSprite.GetComponent<TweenColor>().enabled = true;
		
		tp = missSprite.GetComponent<TweenPosition>();
		tp.from = tp.transform.localPosition;
		tp.to = tp.transform.localPosition - new Vector3(50,0,0);
		tp.enabled = true;
		
		missSprite.GetComponent<TweenColor>().enabled = true;
		
		finalResultSprite.GetComponent<TweenColor>().enabled = true;
		finalResultSprite2.GetComponent<TweenColor>().enabled = true;
		
		
		TweenScale ts = finalResultSprite2.GetComponent<TweenScale>();
		// Zooms the big result sprite in from five times its current scale.
		ts.from = ts.transform.localScale * 5;
		ts.to = ts.transform.localScale;
		ts.enabled = true;
		ts.eventReceiver = gameObject;
		ts.callWhenFinished = "StartShake";
	}
	
	void StartShake() {
		frsEffect.GetComponent<TweenColor>().enabled = true;
		
		TweenPosition tp = finalResultSprite2.gameObject.AddComponent<TweenPosition>();
		// A fresh TweenPosition on each call bobs the sprite 5 units down and back every 0.1
		// seconds, ping-ponging until CheckShakeTime removes it.
		tp.from = tp.transform.localPosition + new Vector3(0,-5);
		tp.to = tp.transform.localPosition;
		tp.style = UITweener.Style.PingPong;
		tp.duration = 0.1f;
		
		TweenScale ts = frsEffect.GetComponent<TweenScale>();
		// The flash effect grows from half to 1.5 times its current scale.
		ts.from = ts.transform.localScale/2;
		ts.to = ts.transform.localScale*1.5f;
		ts.enabled = true;
	}
	
	void CheckShakeTime(TweenColor tc) {
		TweenPosition tp = finalResultSprite2.GetComponent<TweenPosition>();
		// Snaps to the rest position before destroying the shake tween, so the sprite does not
		// stay mid-bob.
		finalResultSprite2.transform.localPosition = tp.to;
		Destroy(tp);
		
		crowd.enabled = true;
		returnButton.transform.localPosition = Vector3.zero;
	}
	
	void ReturnHome() {
		// Looks up the scene controller by the MainScript tag on each call.
		GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>().ReturnHome(null);
	}
}
