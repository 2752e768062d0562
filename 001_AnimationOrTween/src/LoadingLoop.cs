using UnityEngine;

/// <summary>
/// Cycles one animation element at a time; NextScaleElement is expected to be triggered as each
/// element finishes.
/// </summary>
public class LoadingLoop : MonoBehaviour
{
	/// <summary>
	/// background of loading
	/// <summary>
	public GameObject objectBackground;
	
	/// <summary>
	/// Scale Index, This array contains an element of the animation element
	/// <summary>
	public GameObject[] objectScaleElement;
	
	private int indexLoop;
	
	// Methods
	
	void Awake()
	{
		StopLoopMode ();
	}
	
	/// <summary>
	/// Start Loading, the animation, three steps
	/// 1: Activate Background
	/// 2: Start to deal with the animation elements
	/// 3: begin to deal with the animation
	/// <summary>
	public void StartLoopMode()
	{
		// Using the background's active state as the running flag makes repeated starts and stops
		// do nothing.
		if (!objectBackground.active) 
		{
			objectBackground.SetActiveRecursively (true);
			
			if ( null != objectScaleElement)
			{
				indexLoop = 0;
				
				for (int i = 0; i < objectScaleElement.Length; ++i) 
				{
					if ( indexLoop != i) 
					{
						NGUITools.SetActive (objectScaleElement[i], false) ;
					}
					
				}
				
				// An empty array would fail here since index 0 is read without a length check.
				NGUITools.SetActive (objectScaleElement[indexLoop], true) ;
				PlayOneElement( objectScaleElement[indexLoop]);
			}
		}
	}
	
	/// <summary>
	/// OFF off loading animation, two steps
	/// 1: to deal with the animation elements off
	/// 2: Close Background
	/// <summary>
	public void StopLoopMode()
	{
		if ( objectBackground.active)
		{
			if ( null != objectScaleElement)
			{
				for ( int i = 0; i < objectScaleElement.Length; ++i)
				{
					NGUITools.SetActive( objectScaleElement[i], false) ;
				}
			}
			
			objectBackground.SetActiveRecursively (false); 
		}
	}
	
	/// <summary>
	/// Hides the current element and shows the next, wrapping to 0 after the last, e.g. with 3
	/// elements 2 goes to 0.
	/// </summary>
	public void NextScaleElement()
	{
		if ( null == objectScaleElement)
		{
			return;	
		}
		
		NGUITools.SetActive (objectScaleElement[indexLoop], false);
		
		indexLoop++;
		
		if ( indexLoop >= objectScaleElement.Length)
		{
			indexLoop = 0;	
		}
		
		NGUITools.SetActive (objectScaleElement[indexLoop], true);
		PlayOneElement (objectScaleElement[indexLoop]);
       
			
	}
	
	/// <summary>
	/// Play a loading animation element
	/// <summary>
	public void PlayOneElement( GameObject objEle)
	{
        UITweener[] aryUITweener = objEle.GetComponentsInChildren<UITweener>();

       
        
		for (int i = 0; i < aryUITweener.Length; ++i)
		{
			// Reset before Play so each tween restarts from its start value every cycle.
			aryUITweener[i].Reset();
			aryUITweener[i].Play(true);
		}
	}
}
