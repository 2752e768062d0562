// Replacement for NGUI: UICheckbox, a toggle that a click flips; a change sends functionName (OnActivate) with the state to eventReceiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;

	void Start ()
	{
		mChecked = startsChecked;
	}

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick ()
	{
		if (enabled) isChecked = !isChecked;
	}
}
