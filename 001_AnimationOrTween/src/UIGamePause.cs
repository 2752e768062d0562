/*
 * Runs the pause menu's show and hide animations with NGUI tweens, using each tween's
 * callWhenFinished to chain the next step. ShowPausePanel grows the background vertically,
 * OnFinishBackground slides in the Continue, Exit and Try Again buttons, and OnFinishShow enables
 * their colliders once the buttons are in place. Each button handler runs HideUIAni and then
 * HideBgAni, passing a method name forward so that the last callback resumes the game, restarts
 * the music near its start, or exits. In the CoupleGame scene only the continue button moves; Exit
 * and Try Again are shrunk to 1% scale instead.
 */
using UnityEngine;

public class UIGamePause : MonoBehaviour
{
	public UISprite spritePauseBg;
	public GameObject objContiune;
	public GameObject objExit;
	public GameObject tryAgain;
	public MusicController musicController;
    public UIMainGameInfo uiGameInfo;
	
	/// <summary>
	/// Set once in Start from the loaded scene name; it picks the couple-game layout in both the
	/// show and hide animations.
	/// </summary>
	private bool m_isCoupleGame;
	
	// Use this for initialization
	void Start ()
	{
		// Everything is hidden at start, so the panel stays invisible until ShowPausePanel is
		// called.
		HidePanel();
		m_isCoupleGame = Application.loadedLevelName == "CoupleGame";
	}
	
	public void ShowPausePanel()
	{
		// Buttons stay hidden and unclickable while the background grows, so nothing can be
		// pressed in the middle of the animation.
		objContiune.GetComponentInChildren<UISprite>().enabled = false;
		objExit.GetComponentInChildren<UISprite>().enabled = false;
		tryAgain.GetComponentInChildren<UISprite>().enabled = false;
		objContiune.GetComponent<BoxCollider>().enabled = false;
		objExit.GetComponent<BoxCollider>().enabled = false;
		tryAgain.GetComponent<BoxCollider>().enabled = false;
		
		spritePauseBg.transform.localPosition = new Vector3(0, 0, 0);
		// The background starts as a thin 800 by 20 strip and tweens to 800 by 300 over 0.3 s.
		spritePauseBg.transform.localScale = new Vector3(800, 20, 1);
		spritePauseBg.enabled = true;
		TweenScale bgScale =  spritePauseBg.GetComponent<TweenScale>();
		bgScale.from = new Vector3(800, 20, 1);
		bgScale.to = new Vector3(800, 300, 1);
		bgScale.duration = 0.3f;
		bgScale.eventReceiver = this.gameObject;
		bgScale.callWhenFinished = "OnFinishBackground";
		// Reset after from and to are assigned, so the tween restarts from its beginning;
		// Play(true) runs it forward.
		bgScale.Reset();
		bgScale.Play(true);
	}
	
	void OnFinishBackground()
	{
		// In the couple game only the continue button is tweened afterwards, so Exit and Try Again
		// keep these positions at 0.01 scale.
		objContiune.transform.localPosition = new Vector3(-500, 100, 0);
		objExit.transform.localPosition = new Vector3(-500, -100, 0);
		tryAgain.transform.localPosition = new Vector3(500, -100, 0);
		
		objContiune.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(276, 56, 1);
		objExit.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(276, 56, 1);
		
		objContiune.GetComponentInChildren<UISprite>().enabled = true;
		objExit.GetComponentInChildren<UISprite>().enabled = true;
		tryAgain.GetComponentInChildren<UISprite>().enabled = true;
		TweenPosition contine = objContiune.GetComponent<TweenPosition>();

		contine.Reset();
		// The couple game centres the continue button at y 0. Otherwise it ends at y 100, above
		// Exit at -100, while Try Again slides in from the right to the origin.
		contine.from = m_isCoupleGame ? new Vector3(-800, 0, 0) : new Vector3(-800, 100, 0);
		contine.to = m_isCoupleGame ? new Vector3(0, 0, 0) : new Vector3(0, 100, 0);
		contine.duration = 0.3f;
		// Reset again after changing from, so the tween begins at the new start value when Play
		// runs.
		contine.Reset();
		contine.Play(true);
		
		if (m_isCoupleGame) {
			objExit.transform.localScale = Vector3.one * 0.01f;
			tryAgain.transform.localScale = Vector3.one * 0.01f;
		} else {	
			TweenPosition tryTween = tryAgain.GetComponent<TweenPosition>();
			tryTween.Reset();
			tryTween.from = new Vector3(800, 0, 0);
			tryTween.to = new Vector3(0, 0, 0);
			tryTween.duration = 0.3f;
			tryTween.Reset();
			tryTween.Play(true);
		
			TweenPosition exit = objExit.GetComponent<TweenPosition>();
			exit.Reset();
			exit.from = new Vector3(-800, -100, 0);
			exit.to = new Vector3(0, -100, 0);
			exit.duration = 0.3f;
			exit.Reset();
			exit.Play(true);
		}
		
		// Only the continue tween reports completion; the other tweens share its 0.3 s duration.
		contine.eventReceiver = this.gameObject;
		contine.callWhenFinished = "OnFinishShow";
	}
	
	void OnFinishShow()
	{
		objContiune.GetComponent<BoxCollider>().enabled = true;
		objExit.GetComponent<BoxCollider>().enabled = true;
		tryAgain.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void HidePanel()
	{
		spritePauseBg.enabled = false;
		objContiune.GetComponentInChildren<UISprite>().enabled = false;
		objExit.GetComponentInChildren<UISprite>().enabled = false;
		tryAgain.GetComponentInChildren<UISprite>().enabled = false;

		objContiune.GetComponent<BoxCollider>().enabled = false;
		objExit.GetComponent<BoxCollider>().enabled = false;
		tryAgain.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void OnTryAgain()
	{
		HideUIAni("OnTryAgainHideCtrl");
	}
	
	void OnTryAgainHideCtrl()
	{
		HideBgAni("OnTryAgainHidePanel");
	}
	
	public void OnTryAgainHidePanel()
	{
		spritePauseBg.enabled = false;
		// Restores normal time and re-enables every collider under the music controller before the
		// restart.
		Time.timeScale = 1;
		foreach (BoxCollider box in this.musicController.gameObject.GetComponentsInChildren<BoxCollider>()) {
			box.enabled = true;
		}
		
        uiGameInfo.UICtrlResume();
		
		// Restarts only when playback is past 0.1 s: stops the audio, rewinds it to 0.1 s, stops
		// the camera parent's animation queue if there is a parent, then calls RePlay with null.
		if (musicController.audioSource.time > 0.1f) {
			musicController.audioSource.Stop();
			musicController.audioSource.time = 0.1f;

			if (Camera.main.transform.parent != null) {
				Camera.main.transform.parent.gameObject.GetComponent<AnimationQueuePlayN>().Stop();
			}

			musicController.RePlay(null);
		}
	}
	
	public void OnContiuneGame()
	{
		// Audio permissions are requested only outside the editor.
		if (Application.isEditor == false) {
			MyUIKit.GetAudioPermissions();
		}

		HideUIAni("OnContiuneHideCtrl");
	}
	
	void OnContiuneHideCtrl()
	{
		HideBgAni("OnContiuneHidePanel");
	}
	
	public void OnContiuneHidePanel()
	{
		spritePauseBg.enabled = false;
		musicController.GameContinue();
		
        uiGameInfo.UICtrlResume();
	}
	
	public void OnExitGame()
	{
		HideUIAni("OnExitHideCtrl");
	}
	
	void OnExitHideCtrl()
	{
		HideBgAni("OnExitHidePanel");
	}
	
	public void OnExitHidePanel()
	{
		spritePauseBg.enabled = false;
		musicController.GameExit(objExit);
	}
	
	void HideUIAni(string callWhenFinished)
	{
		// Colliders go off first, so a second press cannot start another hide sequence while this
		// one runs.
		objContiune.GetComponent<BoxCollider>().enabled = false;
		objExit.GetComponent<BoxCollider>().enabled = false;
		tryAgain.GetComponent<BoxCollider>().enabled = false;
		
		TweenPosition contine = objContiune.GetComponent<TweenPosition>();
		contine.Reset();
		// The reverse of the show slide: from and to are swapped, so the button leaves towards x
		// -800.
		contine.to = m_isCoupleGame ? new Vector3(-800, 0, 0) : new Vector3(-800, 100, 0);
		contine.from = m_isCoupleGame ? new Vector3(0, 0, 0) : new Vector3(0, 100, 0);
		contine.duration = 0.3f;
		contine.Reset();
		contine.Play(true);
		
		if (m_isCoupleGame) {
			objExit.transform.localScale = Vector3.one * 0.01f;
			tryAgain.transform.localScale = Vector3.one * 0.01f;
		} else {
				
			TweenPosition tryPos = tryAgain.GetComponent<TweenPosition>();
			tryPos.Reset();
			tryPos.from = new Vector3(0, 0, 0);
			tryPos.to = new Vector3(800, 0, 0);
			tryPos.duration = 0.3f;
			tryPos.Reset();
			tryPos.Play(true);
		
			TweenPosition exit = objExit.GetComponent<TweenPosition>();
			exit.Reset();
			exit.from = new Vector3(0, -100, 0);
			exit.to = new Vector3(-800, -100, 0);
			exit.duration = 0.3f;
			exit.Reset();
			exit.Play(true);
		}

		contine.eventReceiver = this.gameObject;
		// The caller's step name goes forward here; the Try Again path, for example, runs
		// OnTryAgainHideCtrl and then OnTryAgainHidePanel.
		contine.callWhenFinished = callWhenFinished;
	}
	
	void HideBgAni(string callWhenFinished)
	{
		// Buttons are hidden before the background collapses to the 800 by 20 strip, and then the
		// named final step runs.
		objContiune.GetComponentInChildren<UISprite>().enabled = false;
		objExit.GetComponentInChildren<UISprite>().enabled = false;
		tryAgain.GetComponentInChildren<UISprite>().enabled = false;
		
		TweenScale bgScale = spritePauseBg.GetComponent<TweenScale>();
		bgScale.from = new Vector3(800, 240, 1);
		bgScale.to = new Vector3(800, 20, 1);
		bgScale.duration = 0.3f;
		bgScale.eventReceiver = this.gameObject;
		bgScale.callWhenFinished = callWhenFinished;
		bgScale.Reset();
		bgScale.Play(true);
	}
}
