/*
 * Shows one of two loading displays, chosen by loadingMode: an animated loop run by LoadingLoop,
 * or a progress bar run by LoadingOnce. The other display is switched off.
 */
using UnityEngine;

public class UIGameLoading : MonoBehaviour
{
	//<summary>
	//settings
	//</summary>
	public LoadingOnce objLoadingOnce;
	
	public LoadingLoop objLoadingLoop;
	
	public enum LoadingMode
	{
		Mode_Loop = 0,
		Mode_Once = 1
	}
	
	public LoadingMode loadingMode;
	
	private bool bLoadingMode;
	
	//<summary>
	//Methods
	//<summary>
	void Start()
	{
		UpdateLoadMode ();
	}
	
	/// <summary>
	/// while loadingMode change, call this method
	/// <summary>
	public void UpdateLoadMode()
	{
		// Any value other than Mode_Loop falls through to the progress-bar display.
		switch ( loadingMode)
		{
			case LoadingMode.Mode_Loop:
				objLoadingLoop.StartLoopMode();
				NGUITools.SetActive (this.objLoadingOnce.gameObject, false);
				break;
			case LoadingMode.Mode_Once:
			default:
				objLoadingLoop.StopLoopMode();
				NGUITools.SetActive (this.objLoadingOnce.gameObject, true);
				break;
		}
	}
	
	public void SetProgressValue( float fSliderValue)
	{
		// In loop mode there is no bar to update, so progress values are dropped.
		if ( loadingMode == LoadingMode.Mode_Loop) 
		{
			return;	
		}
		
		objLoadingOnce.SetProgressValue (fSliderValue);
	}
}
