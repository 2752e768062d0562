/*
 * Tallies note judgements during play. AddCombo counts each result, grows the combo, adds points,
 * raises emotion progress and pops the combo labels. A miss resets the combo, lowers emotion and
 * shows missPlane, which Update hides after two seconds. ShowFinalResult turns the tallies into a
 * grade and hands everything to spac2.
 */
using UnityEngine;
using Cyvatro.Common;

public class ScoreRecorder : MonoBehaviour {
	public UILabel countLabel, scoreLabel;
	public UISprite comboLabel;
	public UISprite bonusBg;
	public UILabel bonusLabel;
	
	public int score;
	public int combo, maxCombo;
	public int good, miss, perfect;
	
	public GameObject missPlane;
	
	public ScorePanelAnimationController spac;
	
	public ScorePanelAnimationController2 spac2;
	

	private MainGameSceneController mainController;
	
	private float delta;
	private bool isMissed;
	
	public float emotionProgress;
	
	void Start(){
		mainController = GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>();
	}
	
    /// <summary>
    /// With this share, 0.8 of a phase's normal tunes, all hit, raise emotionProgress by a full
    /// 1.0.
    /// </summary>
    static float persent = 0.8f;
	
	public void ShowFinalResult() {
		
		// Weighted hit average: with 100 nodes, 80 perfect, 15 good and 5 miss gives
		// (30+240-25)/100 = 2.45, grade S; all perfect gives 3.0, grade SS. A NaN factor matches
		// no branch and leaves result empty.
		float factor = (float)(good*2 + perfect*3 - miss*5) / mainController.musicController.currentSong.nodesCount;
		string result = string.Empty;
		int uifx = 0;
		if(factor < 1.3f) {
			result = "C";
			uifx = 0;
		} else if(factor >= 1.3f && factor < 1.8f) {
			result = "B";
			uifx = 1;
		} else if(factor >= 1.8f && factor < 2.2f) {
			result = "A";
			uifx = 2;
		} else if(factor >= 2.2f && factor < 2.5f) {
			result = "S";
			uifx = 3;
		} else if(factor >= 2.5f) {
			result = "SS";
			uifx = 4;
		}
		
		spac2.SetValues(new int[]{perfect, good, miss, maxCombo}, score, result);
		spac2.StartAnimation();
		
		// Reports the score only on iPhone or Android builds with more than two levels.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			if(Application.levelCount>2) {
				UIKitAdapter.onMiniGameScore(score, uifx);
			}
		}
	}
	
	private void ComboMiss() {
		ResetCombo();
		updateEmotion(-getCurrentBaseEmotion());
		
		if(missPlane != null) {
			missPlane.SetActiveRecursively(true);
			missPlane.transform.LookAt(Camera.main.transform.position);
			missPlane.transform.rotation = Quaternion.Euler(missPlane.transform.rotation.eulerAngles + new Vector3(0,0,80));
		}
		isMissed = true;
		// Resetting delta restarts the two-second display on every miss.
		delta = 0;
	}
	
	void Update() {
		if(isMissed) {
			delta += Time.deltaTime;
			if(delta > 2) {
				if(missPlane != null)
					missPlane.SetActiveRecursively(false);
				isMissed = false;
			}
		}
	}
	
	private float getCurrentBaseEmotion() {
		if(mainController.musicController.ClimaxMode)
			return 0f;
		Song currentSong = mainController.musicController.currentSong;
		// The phase index is halved, so phases 0 and 1 read count 0 and phases 2 and 3 read count
		// 1; with 50 tunes each hit adds 100/(50*0.8) = 2.5, which updateEmotion turns into 0.025
		// of progress.
		int phaseTodo = currentSong.NormalTunesCount[currentSong.currentPhase/2];
		return (float)(100.0 / (phaseTodo*persent));
	}
	
	private void updateEmotion(float val) {
		emotionProgress += val / 100.0f;
		mainController.musicController.UpdateEmotionProgressBarValue(emotionProgress);
	}
	
	/// <summary>
	/// 回傳 Combo 點數
	/// </summary>
	/// <returns>
	/// The combo.
	/// </returns>
	public int AddCombo(JudgedResult result, bool climaxMode) {
		int ret = 0;
		// A miss breaks the combo and returns 0 without adding score.
		if(result == JudgedResult.miss) {
			miss ++;
			ComboMiss();
			
			return ret;
		} else if(result == JudgedResult.good) {
			good++;
		} else {
			perfect++;
		}
		
		combo ++;
		if(maxCombo < combo)
			maxCombo = combo;
		
		
		
		// Points grow with the combo: the third hit in a row is worth 130.
		ret = 100 + 10 * combo;
		
		bonusLabel.text = "+"+ret;
		ShowBonusAnimation();
		
		updateEmotion(getCurrentBaseEmotion());
		score += ret;
		scoreLabel.text = string.Empty + score;
		
		if(combo >= 2) {
			
			// Every 20 combo the counter changes colour: blue, green, white, cyan, then red from
			// 100 on.
			if(combo % 20 == 0) {
				switch(combo/20) {
				case 1:
					countLabel.color = Color.blue;
					break;
				case 2:
					countLabel.color = Color.green;
					break;
				case 3:
					countLabel.color = Color.white;
					break;
				case 4:
					countLabel.color = Color.cyan;
					break;
				default:
					countLabel.color = Color.red;
					break;
				}
			}
			
			countLabel.text = string.Empty + combo;
			
			comboLabel.enabled = true;
			countLabel.enabled = true;
			
			// Pops both labels to 1.6 times their scale cached in Awake and back, so quick repeats
			// do not compound the scale.
			iTween.ScaleTo(comboLabel.gameObject, iTween.Hash("time", 0.05f, "scale", comboLabelScale * 1.6f));
			iTween.ScaleTo(countLabel.gameObject, iTween.Hash("time", 0.05f, "scale", countLabelScale * 1.6f));
			
			iTween.ScaleTo(comboLabel.gameObject, iTween.Hash("delay", 0.1f, "time", 0.3f, "scale", comboLabelScale));
			iTween.ScaleTo(countLabel.gameObject, iTween.Hash("delay", 0.1f, "time", 0.3f, "scale", countLabelScale));
		}
		
		return ret;
	}
	
	public void ShowBonusAnimation() {
		bonusBg.color = new Color(1,1,1,1);
		TweenColor tc = bonusBg.GetComponent<TweenColor>();
		tc.enabled = true;
		tc.delay = 1f;
		tc.duration = 0.5f;
		// Reset restarts each fade, so a new bonus pushes the previous fade back by the full 1 s
		// delay.
		tc.Reset();
		
		bonusLabel.color = new Color(1,1,1,1);
		tc = bonusLabel.GetComponent<TweenColor>();
		tc.enabled = true;
		tc.delay = 1f;
		tc.duration = 0.5f;
		tc.Reset();
	}
	
	public void ResetCombo() {
		combo = 0;
		
		comboLabel.enabled = false;
		countLabel.enabled = false;
	}
	
	

	
	private Vector3 countLabelScale;
	private Vector3 comboLabelScale;
	private TweenScale ts;
	// Use this for initialization
	void Awake () {
		// Caches the resting scales before any combo pop changes them.
		countLabelScale = countLabel.gameObject.transform.localScale;
		comboLabelScale = comboLabel.gameObject.transform.localScale;
		
		score = 0;
		scoreLabel.text = string.Empty + 0;
		
		bonusBg.color = new Color(1,1,1,0);
		bonusLabel.color = new Color(1,1,1,0);
	}
}
