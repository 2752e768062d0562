using UnityEngine;

public class FastChangedNumber : MonoBehaviour {

	public UILabel label;
	public float time;
	public int numberValue;

	private void Awake() {
		time = 0.2f;
		label = GetComponent<UILabel>();
	}

	public void StartLabelAnimation(){
		label.color = new Color(1, 1, 1, 1);
		// Counts the label up from 0 to numberValue over time seconds, 0.2 by default as set in
		// Awake.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", numberValue, "time", time, "onupdate", "onupdate"));
	}

	/// <summary>
	/// iTween passes the value as a float, even when from and to are ints.
	/// </summary>
	private void onupdate(float val){
		label.text = string.Empty + (int)val;
	}
}
