/*
 * Game HUD controller that shows scores, combo count, grade progress, song progress and fever, and
 * switches layout for the "CoupleGame" scene. Start captures base scales, resets labels and bars,
 * and parses a combo table whose keys are the combo counts that spawn a fever effect. Other code
 * pushes values in through the public setters; several take comma-separated strings. Pause and
 * resume go through the MusicController, the pause panel and the BoxColliders under this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMainGameInfo : MonoBehaviour {
	public UILabel uilabelCombosNum;
	public UISprite uispriteComboEffect;
	public UISprite uispriteCombosTag;
	public UIFont[] uifontCombos;

	public UILabel uilabelHighScore;
	public UILabel uilabelTotalScore;
	/// <summary>
	/// Resting scales read once in Start; every combo pop tween grows from them to 1.6x and shrinks
	/// back, so they must be captured before any tween changes the transform.
	/// </summary>
	Vector3 v3CombosNumScale;
	Vector3 v3CombosTagScale;

	public UISlider[] sliderLevelProgress;
	public UISprite[] spriteLevelPointss;

	// 歌曲播放进度条。为null的时候都不显示
	public UISlider sliderSongProgressBar;

	public	MusicController musicController;
	public	UIGamePause	uiGamePause;
	public	GameObject buttonPause;

	public	GameObject mainCharInfo;
	public	GameObject opponentCharInfo;
	public	GameObject highScoreInfo;

	public	UILabel mainCharScoreLabel;
	public	UILabel opponentCharScoreLabel;
	public	UITexture mainCharAvatar;
	public	UITexture opponentCharAvatar;

	private int feverValue = 0;

	public  GameObject  feverParent;
	public	FeverCtrl	feverCtrl;

	private bool	m_isGameStarted = false;

	/// <summary>
	/// Filled in Start from the combo table string. SetCombosNum checks only its keys; the values
	/// are not read in this class.
	/// </summary>
	private Dictionary<int, int> m_comboDict = new Dictionary<int, int>();

	// 记录转场传递的玩家iPad路径
	public static string mainCharPath = null;
	public static string opponentCharPath = null;

	// Use this for initialization
	void Start () {
		// Combo num pop up animation
		v3CombosNumScale = uilabelCombosNum.gameObject.transform.localScale;
		v3CombosTagScale = uispriteCombosTag.gameObject.transform.localScale;

		SetTotalScore (0);
		SetHighScore (ScoreProcesser.highScore.SafeValue);

		InitProgressBar ();
		InitCombos ();

		bool isCoupleGame = Application.loadedLevelName == "CoupleGame";
		if(LoadManager.teachModel){
			Destroy(buttonPause);
		}

		if(isCoupleGame){
			mainCharInfo.SetActive(isCoupleGame);
			opponentCharInfo.SetActive(isCoupleGame);
			highScoreInfo.SetActive(!isCoupleGame);
			SetMainCharIcon(mainCharPath);
			SetOpponentCharIcon(opponentCharPath);
			// The static paths are cleared after use, so the next scene load starts with no avatar
			// unless they are set again.
			mainCharPath = null;
			opponentCharPath = null;
		}

		// Format is "key,value;" pairs, each ending in ';'. This default is used in the editor; on
		// device the adapter supplies the table.
		string vScoreDict = "10,1;20,1;30,2;40,2;50,2;60,2;70,2;80,2;90,2;100,2;120,5;140,5;160,5;180,5;200,5;220,6;240,6;260,6;280,6;300,6;330,10;360,10;390,10;420,10;450,10;480,10;";

		if(!Application.isEditor) {
			vScoreDict = UIKitAdapter.GetComboDict();
		}

		// Dropping the last character removes the trailing ';' so Split gives no empty entry:
		// "10,1;20,1;" becomes "10,1;20,1", then ["10,1","20,1"]. An empty table makes Substring
		// throw, and a repeated key makes Dictionary.Add throw.
		string[] m_combos = vScoreDict.Substring(0, vScoreDict.Length - 1).Split(';');
		foreach(string com in m_combos) {
			string[] vStrList =	com.Split(',');
			m_comboDict.Add(int.Parse(vStrList[0]), int.Parse(vStrList[1]));
		}
	}

	/// <summary>
	/// Coroutine that downloads an image and assigns it to the texture's material. A null url does
	/// nothing; a download error is logged and the texture keeps its current image.
	/// </summary>
	IEnumerator SetAvatar(string url , UITexture texture)
	{
		if(url != null)
		{
			WWW www = new WWW(url);
			Debug.Log("load head path:" + url);
			yield return www;
			if (www.error != null)
			{
				Debug.Log("www.error:" + www.error);
				yield break;
			}
			texture.material.mainTexture = www.texture;
		}

	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.G))
		{
			OnClickPause();
		}

		if(Input.GetKeyDown(KeyCode.H))
		{
			musicController.GameLose();
		}
		if(Input.GetKeyDown(KeyCode.J))
		{
			SetMainCharScore(999);
		}
		if(Input.GetKeyDown(KeyCode.K))
		{
			feverValue += Random.Range(0,10);
			// feverValue is split as level = value/100 and remainder for both other fields: 257
			// becomes "2,57,57".
			SetFever(""+feverValue/100+","+feverValue%100 + "," + feverValue%100);
		}
		if(Input.GetKeyDown(KeyCode.L))
		{
			feverValue -= Random.Range(0,10);
			feverValue = 10011;
			// feverValue is 10011 here, so this always sends "100,11,11".
			SetFever(""+feverValue/100+","+feverValue%100 + "," + feverValue%100);
		}
	}

	public void SetMainCharIcon(string url)
	{
		StartCoroutine(SetAvatar(url,mainCharAvatar));
	}

	public void SetOpponentCharIcon(string url)
	{
		StartCoroutine(SetAvatar(url,opponentCharAvatar));
	}

	public void SetMainCharScore(int score)
	{
		if (mainCharScoreLabel != null) {
			mainCharScoreLabel.text = score.ToString();	
		}
	}

	public void SetOpponentCharScore(int score)
	{
		if (opponentCharScoreLabel != null) {
			opponentCharScoreLabel.text = score.ToString();	
		}
	}

	// Combos
	public void InitCombos()
	{
		uilabelCombosNum.enabled = false;
		uispriteCombosTag.enabled = false;
	}
	
	/// <summary>
	/// Matches SetScoreProgress for Level_D with zero progress: four sliders and five level
	/// sprites, so the arrays need at least those lengths.
	/// </summary>
	public void InitProgressBar()
	{
		spriteLevelPointss[0].spriteName = "maingame_colorlv_d01@2x";
		spriteLevelPointss[1].spriteName = "maingame_colorlv_c03@2x";
		spriteLevelPointss[2].spriteName = "maingame_colorlv_b03@2x";
		spriteLevelPointss[3].spriteName = "maingame_colorlv_a03@2x";
		spriteLevelPointss[4].spriteName = "maingame_colorlv_s03@2x";
		
		sliderLevelProgress[0].sliderValue = 0;
		sliderLevelProgress[1].sliderValue = 0;
		sliderLevelProgress[2].sliderValue = 0;
		sliderLevelProgress[3].sliderValue = 0;
	}
	
	public void SetHighScore(long highScore)
	{
		// High score
		uilabelHighScore.text = highScore.ToString();
	}
	
	public void SetTotalScore(long totalScore)
	{
		if (mainCharScoreLabel != null) {
			mainCharScoreLabel.text = totalScore.ToString();	
		}
		if (uilabelTotalScore != null) {
			uilabelTotalScore.text = totalScore.ToString();	
		}
	}
	
	/// <summary>
	/// Counts below 2 hide the label and tag. Font tiers apply only when exactly four fonts are
	/// set: 2–9 uses font 0, 10–29 font 1, 30–98 font 2, 99 and up font 3; 45 picks font 2.
	/// </summary>
	public void SetCombosNum (int combos)
	{
		if(combos >= 2)
		{
			if(uifontCombos != null && uifontCombos.Length == 4)
			{
				if(combos < 10)
					uilabelCombosNum.font = uifontCombos[0];
				else if(combos < 30)
					uilabelCombosNum.font = uifontCombos[1];
				else if(combos < 99)
					uilabelCombosNum.font = uifontCombos[2];
				else
					uilabelCombosNum.font = uifontCombos[3];
			}
			
			uilabelCombosNum.text = combos.ToString();

			// Fever fires only when the count equals a table key exactly; counts between keys show
			// no effect.
			if (m_comboDict.ContainsKey(combos)){
				ShowComboFever();
			}

			uilabelCombosNum.enabled = true;
			uispriteCombosTag.enabled = true;
			TweenScale vTween = uilabelCombosNum.GetComponent<TweenScale>() as TweenScale;
			vTween.Reset();
			vTween.style = UITweener.Style.Once;
			vTween.delay = 0f;
			vTween.duration = 0.05f;
			vTween.from = v3CombosNumScale;
			vTween.to = v3CombosNumScale * 1.6f;
			vTween.eventReceiver = gameObject;
			// When the 0.05 s grow finishes, the tween calls ScaleInCombos on this object by name
			// to shrink the label back.
			vTween.callWhenFinished = "ScaleInCombos";
			vTween.Play(true);

			TweenScale vTween1 = uispriteCombosTag.GetComponent<TweenScale>() as TweenScale;
			vTween1.Reset();
			vTween1.style = UITweener.Style.Once;
			vTween1.delay = 0f;
			vTween1.duration = 0.05f;
			vTween1.from = v3CombosTagScale;
			vTween1.to = v3CombosTagScale * 1.6f;
			vTween1.Play(true);
		
		}else{
			uilabelCombosNum.enabled = false;
			uispriteCombosTag.enabled = false;
		}
	}

	/// <summary>
	/// Spawns the combo fever prefab only in the "CoupleGame" scene, parents it at the origin of
	/// feverParent and hands it the shared FeverCtrl.
	/// </summary>
	private void  ShowComboFever()
	{
		if(Application.loadedLevelName == "CoupleGame"){
			Object	effect = Resources.Load("Prefabs/CoupleGame/ComboFeverEffect");
			GameObject	 vTemp = Instantiate(effect) as GameObject;
			vTemp.transform.parent = feverParent.transform;
			vTemp.transform.localPosition = Vector3.zero;
			vTemp.transform.localEulerAngles = Vector3.zero;

			vTemp.GetComponent<ComboFeverEffect>().feverCtrl = feverCtrl;

			vTemp.GetComponent<UISprite>().MakePixelPerfect();
		}
	}

	private void  ScaleInCombos()
	{
		TweenScale vTween = uilabelCombosNum.GetComponent<TweenScale>() as TweenScale;
		vTween.Reset();
		vTween.style = UITweener.Style.Once;
		vTween.delay = 0.1f;
		vTween.duration = 0.3f;
		vTween.from = v3CombosNumScale * 1.6f;
		vTween.to = v3CombosNumScale;
		// Clearing the receiver and callback stops the shrink from calling ScaleInCombos again
		// when it finishes.
		vTween.eventReceiver = null;
		vTween.callWhenFinished = null;
		vTween.Play(true);
		
		TweenScale vTween1 = uispriteCombosTag.GetComponent<TweenScale>() as TweenScale;
		vTween1.Reset();
		vTween1.style = UITweener.Style.Once;
		vTween1.delay = 0.1f;
		vTween.duration = 0.3f;
		// The later assignment wins: the tag shrinks over 0.05 s after a 0.1 s delay, while the
		// label takes 0.3 s.
		vTween1.duration = 0.05f;
		vTween1.from = v3CombosTagScale* 1.6f;
		vTween1.to = v3CombosTagScale;
		vTween1.Play(true);

	}
	
	/// <summary>
	/// Grades below the current one fill their sliders to 1, the current grade's slider gets
	/// levelProgress, and higher ones stay 0; sprites up to the current grade switch to the "01"
	/// name. Level_B with 0.4 gives sliders 1, 1, 0.4, 0. Level_S fills all four and ignores
	/// levelProgress; any other value changes nothing.
	/// </summary>
	public void SetScoreProgress (ScoreLevel scoreLevel, float levelProgress)
	{
		if(scoreLevel == ScoreLevel.Level_D)
		{
			spriteLevelPointss[0].spriteName = "maingame_colorlv_d01@2x";
			spriteLevelPointss[1].spriteName = "maingame_colorlv_c03@2x";
			spriteLevelPointss[2].spriteName = "maingame_colorlv_b03@2x";
			spriteLevelPointss[3].spriteName = "maingame_colorlv_a03@2x";
			spriteLevelPointss[4].spriteName = "maingame_colorlv_s03@2x";
			
			sliderLevelProgress[0].sliderValue = levelProgress;
			sliderLevelProgress[1].sliderValue = 0;
			sliderLevelProgress[2].sliderValue = 0;
			sliderLevelProgress[3].sliderValue = 0;
			
		}else if(scoreLevel == ScoreLevel.Level_C)
		{
			spriteLevelPointss[0].spriteName = "maingame_colorlv_d01@2x";
			spriteLevelPointss[1].spriteName = "maingame_colorlv_c01@2x";
			spriteLevelPointss[2].spriteName = "maingame_colorlv_b03@2x";
			spriteLevelPointss[3].spriteName = "maingame_colorlv_a03@2x";
			spriteLevelPointss[4].spriteName = "maingame_colorlv_s03@2x";
			
			sliderLevelProgress[0].sliderValue = 1;
			sliderLevelProgress[1].sliderValue = levelProgress;
			sliderLevelProgress[2].sliderValue = 0;
			sliderLevelProgress[3].sliderValue = 0;
		}else if(scoreLevel == ScoreLevel.Level_B)
		{
			spriteLevelPointss[0].spriteName = "maingame_colorlv_d01@2x";
			spriteLevelPointss[1].spriteName = "maingame_colorlv_c01@2x";
			spriteLevelPointss[2].spriteName = "maingame_colorlv_b01@2x";
			spriteLevelPointss[3].spriteName = "maingame_colorlv_a03@2x";
			spriteLevelPointss[4].spriteName = "maingame_colorlv_s03@2x";
			
			sliderLevelProgress[0].sliderValue = 1;
			sliderLevelProgress[1].sliderValue = 1;
			sliderLevelProgress[2].sliderValue = levelProgress;
			sliderLevelProgress[3].sliderValue = 0;
		}else if(scoreLevel == ScoreLevel.Level_A)
		{
			spriteLevelPointss[0].spriteName = "maingame_colorlv_d01@2x";
			spriteLevelPointss[1].spriteName = "maingame_colorlv_c01@2x";
			spriteLevelPointss[2].spriteName = "maingame_colorlv_b01@2x";
			spriteLevelPointss[3].spriteName = "maingame_colorlv_a01@2x";
			spriteLevelPointss[4].spriteName = "maingame_colorlv_s03@2x";
			
			sliderLevelProgress[0].sliderValue = 1;
			sliderLevelProgress[1].sliderValue = 1;
			sliderLevelProgress[2].sliderValue = 1;
			sliderLevelProgress[3].sliderValue = levelProgress;
		}else if(scoreLevel == ScoreLevel.Level_S)
		{
			spriteLevelPointss[0].spriteName = "maingame_colorlv_d01@2x";
			spriteLevelPointss[1].spriteName = "maingame_colorlv_c01@2x";
			spriteLevelPointss[2].spriteName = "maingame_colorlv_b01@2x";
			spriteLevelPointss[3].spriteName = "maingame_colorlv_a01@2x";
			spriteLevelPointss[4].spriteName = "maingame_colorlv_s01@2x";
			
			sliderLevelProgress[0].sliderValue = 1;
			sliderLevelProgress[1].sliderValue = 1;
			sliderLevelProgress[2].sliderValue = 1;
			sliderLevelProgress[3].sliderValue = 1;
		}
	}

	// 设置歌曲播放进度条
	public void SetSongProgressBar(float progress)
	{
		if (null == sliderSongProgressBar)
		{
			return;	
		}
		sliderSongProgressBar.sliderValue = progress;
	}

	/// <summary>
	/// Places one clone of the "PointClimax" child per point, each point being a fraction along the
	/// bar. Centered position x = p*w - w/2: width 200 and p 0.25 give -50. Every call adds markers
	/// without removing earlier ones; it returns quietly if the bar, the points or either child is
	/// missing.
	/// </summary>
	public void SetSongClimaxPoints(float[] fPoints)
	{
		if (null == sliderSongProgressBar
		    || null == fPoints
		    || 0 == fPoints.Length)
		{
			return;	
		}

		Transform foregroundTransform = sliderSongProgressBar.transform.FindChild("Foreground");
		if (null == foregroundTransform)
		{
			return;	
		}
		GameObject foregroundObject = foregroundTransform.gameObject;
		float fForegroundWidth = foregroundObject.transform.localScale.x;
		Transform climaxTransform = sliderSongProgressBar.transform.FindChild("PointClimax");
		if (null == climaxTransform)
		{
			return;	
		}
		GameObject climaxTemplate = climaxTransform.gameObject;
		for (int i=0; i<fPoints.Length; i++)
		{
			GameObject climax = GameObject.Instantiate(climaxTemplate) as GameObject;
			climax.transform.parent = sliderSongProgressBar.gameObject.transform;
			climax.transform.localPosition = new Vector3(fPoints[i]*fForegroundWidth - fForegroundWidth/2, -3f, 0);
			climax.transform.localScale = new Vector3(14,34,0);
		}
		
	}
	
	/// <summary>
	/// Disables every BoxCollider under this object so the HUD stops taking clicks while paused;
	/// UICtrlResume turns them all back on.
	/// </summary>
	public void UICtrlPause()
	{
		BoxCollider[] vCollider = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in vCollider)
		{
			col.enabled = false;
		}
	}
	
	public void UICtrlResume()
	{
		BoxCollider[] vCollider = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in vCollider)
		{
			col.enabled = true;
		}
	}
	
	/// <summary>
	/// Pauses the music first, then blocks the HUD colliders, then shows the pause panel.
	/// </summary>
	public void OnClickPause() {
		Debug.Log("show click pause menu!");
		musicController.GamePause();
		UICtrlPause();
		uiGamePause.ShowPausePanel();
	}

	/// <summary>
	/// "-1" means the game is lost and fever is zeroed. Any other value must be "level,a,b" with
	/// integers; the level is passed up by one, so "2,57,57" calls SetFever(3, 57, 57). A malformed
	/// string throws in int.Parse.
	/// </summary>
	public	void	 SetFever(string para)
	{
		Debug.Log("set fever para:" + para);
		if(para == "-1")
		{
			musicController.GameLose();
			feverCtrl.SetZero();
		}
		else{
			string[] vStrArray = para.Split(',');
			int vLevel = int.Parse(vStrArray[0]);
			feverCtrl.SetFever(vLevel+1, int.Parse(vStrArray[1]),  int.Parse(vStrArray[2]));
		}

	}

	// resume game ,game
	public void  ResumeGame()
	{
		if(Application.loadedLevelName == "CoupleGame" && ! m_isGameStarted){

			musicController.StartCountdown();
			m_isGameStarted = true;
		}
	}

	/// <summary>
	/// Reads the current score, miss and combo counts, then empties comboQueue into a comma list:
	/// queued 5, 12, 3 gives "5,12,3", and an empty queue gives an empty string. Outside the editor
	/// the values go to the native adapter, with any exception logged.
	/// </summary>
	public void	 ReqCurrentDanceInfo()
	{
		int	score =  musicController.scoreProcesser.mTotalScore.SafeValue;
		int miss = musicController.scoreProcesser.ClickMissCount.SafeValue;
		int combos = musicController.scoreProcesser.mComboCount.SafeValue;

		string combosState = string.Empty;
		while (musicController.comboQueue.Count != 0 ){
			int count = musicController.comboQueue.Dequeue();
			combosState += (string.IsNullOrEmpty(combosState)? count.ToString() : ","+count);		

		}
		Debug.Log("current combo count state:" + combosState);
		
		if( ! Application.isEditor) {
			try {
				// call plugin api for pass current dance info to native.
				UIKitAdapter.EchoCurrentDanceInfo (score, miss, combos, combosState);
			} catch(System.Exception e) {
				Debug.Log("request current score:" + e);
			}
		}
		else {
			Debug.Log ("current score:" + score);
		}
	}

	// 设置每轮本方、对方的头像
	public void		SetHeadPath(string path)
	{
		Debug.Log("set head path:" + path);
		int localOrRemote = int.Parse(path.Split(',')[0]);
		string specialPath = path.Split(',')[1];
		if(localOrRemote != 0)
		{
			SetMainCharIcon(specialPath);
		}
		else
		{
			SetOpponentCharIcon(specialPath);
		}
	}

	/// <summary>
	/// Shows the string as sent; unlike SetOpponentCharScore it does not check the label for null.
	/// </summary>
	public	void	SetOpponentScore(string score)
	{
		opponentCharScoreLabel.text = score.ToString();
	}

	public	void	SetOpponentMiss(string miss)
	{
		
	}


}
