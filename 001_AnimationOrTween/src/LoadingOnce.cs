using UnityEngine;

public class LoadingOnce : MonoBehaviour
{
	/// <summary>
	/// Load progress bar from the UI component
	/// <summary>
	public UISlider uiSliderProgressBar;
	/// <summary>
	/// UI component of the load progress percent number
	/// <summary>
	public UILabel uiLabelProgressNum;
	
	public void SetProgressValue( float value)
	{
		if ( null != uiSliderProgressBar)
		{
			uiSliderProgressBar.sliderValue = value;	
		}
		
		if ( null != uiLabelProgressNum)
		{
			
			// Truncates, so 0.999 shows 99% and only 1.0 shows 100%.
			uiLabelProgressNum.text = (int)(value * 100) + "%";	
		}
	}
}
