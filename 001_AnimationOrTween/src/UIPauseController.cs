/*
 * Shows and hides a pause popup. Both paths snap the buttons and the popup to their tween start
 * values. On show, every child UITweener is then enabled and reset so the opening animations play
 * again.
 */
using UnityEngine;

public class UIPauseController : MonoBehaviour {
	public GameObject exitButton;
	public GameObject resumeButton;
	public GameObject popupSprite;
	public GameObject maskSprite;

	public void ShowPauseUI(){

		this.gameObject.SetActiveRecursively(true);
		Debug.Log("~~~" + this.gameObject.active);
		
		// Setting the from values before the tweens restart makes them begin from the start state,
		// not from where they last ended.
		exitButton.transform.localPosition = exitButton.GetComponent<TweenPosition>().@from;
		
		resumeButton.transform.localPosition = resumeButton.GetComponent<TweenPosition>().@from;
		
		popupSprite.transform.localScale = popupSprite.GetComponent<TweenScale>().@from;
		
		foreach(UITweener tweener in this.GetComponentsInChildren<UITweener>())
		{
			tweener.enabled = true;
			tweener.Reset();
		}
	
	}
	
	public void HidePauseUI(){
		
		exitButton.transform.localPosition = exitButton.GetComponent<TweenPosition>().@from;
		
		resumeButton.transform.localPosition = resumeButton.GetComponent<TweenPosition>().@from;
		
		popupSprite.transform.localScale = popupSprite.GetComponent<TweenScale>().@from;
		
		// Resetting before deactivating means the next show starts from the same state.
		this.gameObject.SetActiveRecursively(false);
	}
}
