/*
 * Shows, fills and hides an NGUI label and progress bar held by this component; each setter
 * reactivates its object recursively before writing, and the hide methods only deactivate it.
 */
using UnityEngine;

public class CheckUpdate : MonoBehaviour {
    public GameObject objectLabelTip;//ngui label tip
	public GameObject objectProgressBar;//ngui progress bar

    public void SetLabelTipText(string text) {
        objectLabelTip.SetActiveRecursively(true);
        objectLabelTip.GetComponent<UILabel>().text = text;
    }

    public void SetHideLabelTipText() {
        objectLabelTip.SetActiveRecursively(false);
    }

    public void SetProgressBarValue(string value) {
        objectProgressBar.SetActiveRecursively(true);
        // Invariant culture makes "0.5" parse the same on any device locale.
        objectProgressBar.GetComponent<UISlider>().sliderValue = float.Parse( value, System.Globalization.CultureInfo.InvariantCulture );
    }

    public void SetHideProgressBar() {
        objectProgressBar.SetActiveRecursively(false);
    }
}
