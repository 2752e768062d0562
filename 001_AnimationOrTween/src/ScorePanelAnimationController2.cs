/*
 * Drives a second results screen. Start hides the groups, labels and buttons, and SetValues fills
 * the per-category labels, the total counter and the grade sprite. StartAnimation enables the
 * panel and the background scale tween. ShowAnim2 reveals the score groups in a staggered slide
 * and fade, then schedules the total counter and the buttons by name with Invoke.
 */
using UnityEngine;

public class ScorePanelAnimationController2 : MonoBehaviour {
	
	public TweenScale background;
	
	public GameObject[] scoreGroups;
	
	public UILabel[] scoreLabels;
	
	public UILabel[] finalScoreLabels;
	public GameObject buttonGroups;
	public GameObject finalCommentLabel;
	
	public UITexture cdCoverTexture;
	public UITexture cdTitleTexture;
	
	public GameObject backgroundGroup;
	public FastChangedNumber finalScoreLabel;

	// Use this for initialization
	void Start () {
		
		background.enabled = false;
		for (int i = 0; i < scoreGroups.Length; i++) {
			scoreGroups[i].SetActiveRecursively(false);
		}
		foreach(var item in finalScoreLabels) {
			item.enabled = false;
		}
		buttonGroups.SetActiveRecursively(false);
		backgroundGroup.SetActiveRecursively(false);
		finalCommentLabel.SetActiveRecursively(false);
		finalScoreLabel.gameObject.SetActiveRecursively(false);
	}
	
	public void SetValues(int[] scoreArray, int totalScore, string result) {
		
		for (int i = 0; i < scoreLabels.Length; i++) {
			// scoreArray is read by the labels' index, so it needs at least scoreLabels.Length
			// entries; ScoreRecorder passes perfect, good, miss and max combo.
			scoreLabels[i].text = string.Empty + scoreArray[i];
		}
		
		finalScoreLabel.numberValue = totalScore;
		
		UISprite finalCommentSprite = finalCommentLabel.GetComponent<UISprite>();
		finalCommentSprite.spriteName = "GameScore_assess_" + result.ToUpper() + "1@2x";
		// Resizes the comment sprite to the native size of the newly chosen sprite.
		finalCommentSprite.MakePixelPerfect();
	}

	public void StartAnimation() {
		gameObject.GetComponent<UIPanel>().enabled = true;
		
		background.enabled = true;
	}
	void ShowAnim2() {
		backgroundGroup.SetActiveRecursively(true);
		// Recursively activating the first group's parent turns on the groups under it.
		scoreGroups[0].transform.parent.gameObject.SetActiveRecursively(true);
		
		for (int i = 0; i < scoreGroups.Length; i++) {
			TweenPosition tp = scoreGroups[i].AddComponent<TweenPosition>();
			// Each group slides in from 150 units to the right, 0.2 s apart: group 2 starts at 0.4
			// s and its label fades in at 0.9 s.
			tp.from = scoreGroups[i].transform.localPosition + new Vector3(150, 0, 0);
			tp.to = scoreGroups[i].transform.localPosition;
			scoreGroups[i].transform.localPosition = tp.from;
			tp.method = UITweener.Method.EaseIn;
			tp.delay = i * 0.2f;
			tp.duration = 0.3f;
			tp.Reset();
			
			UISprite[] sprites = scoreGroups[i].GetComponentsInChildren<UISprite>();
			foreach (var item in sprites) {
				TweenColor tc2 = item.gameObject.AddComponent<TweenColor>();
				tc2.from = new Color(1,1,1,0);
				tc2.to = new Color(1,1,1,1);
				// Alpha is zeroed so the sprite stays hidden during its delay; Reset then restarts
				// the tween with the new settings.
				item.color = new Color(1,1,1,0);
				tc2.method = UITweener.Method.EaseIn;
				tc2.delay = i * 0.2f;
				tc2.duration = 0.3f;
				tc2.Reset();
			}
			
			UILabel label = scoreGroups[i].GetComponentInChildren<UILabel>();
			label.enabled = true;
			TweenColor tc = label.gameObject.AddComponent<TweenColor>();
			tc.from = new Color(1,1,1,0);
			tc.to = new Color(1,1,1,1);
			label.color = new Color(1,1,1,0);
			tc.method = UITweener.Method.EaseIn;
			tc.delay = i * 0.2f + 0.5f;
			tc.duration = 0.3f;
			tc.Reset();
		}	
		
		finalCommentLabel.SetActiveRecursively(true);
		finalCommentLabel.GetComponent<TweenColor>().enabled = true;
		TweenScale ts = finalCommentLabel.GetComponent<TweenScale>();
		// The comment sprite zooms in from three times its size.
		ts.from = 3 * finalCommentLabel.transform.localScale;
		ts.to = finalCommentLabel.transform.localScale;
		ts.enabled = true;
		
		// The total counter starts 1 s after this call and the buttons appear at 2 s.
		Invoke("showLabelAnim", 1);
		Invoke("delayShowButtonGroup", 2);
	}
	
	void showLabelAnim() {
		finalScoreLabel.time = 1;
		
		finalScoreLabel.gameObject.SetActiveRecursively(true);
		finalScoreLabel.StartLabelAnimation();
	}
	
	void delayShowButtonGroup() {
		buttonGroups.SetActiveRecursively(true);
	}
}
