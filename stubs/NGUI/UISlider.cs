// Replacement for NGUI: UISlider, a 0..1 value shown by its foreground, moved by a drag; a change is sent to eventReceiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public Transform thumb;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] float rawValue = 1f;
	Vector3 mFullSize = Vector3.zero;

	// Kept in 0..1. A change resizes the foreground (or fills it, when it is a filled sprite) and sends functionName with the value.
	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == rawValue) return;
			rawValue = v;
			if (foreground != null)
			{
				UIFilledSprite fs = foreground.GetComponent<UIFilledSprite>();
				if (fs != null) fs.fillAmount = v;
				else
				{
					if (mFullSize == Vector3.zero) mFullSize = foreground.localScale;
					foreground.localScale = new Vector3(mFullSize.x * v, mFullSize.y, mFullSize.z);
				}
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A drag moves the value by its x over the foreground's full width.
	void OnDrag (Vector2 delta)
	{
		if (!enabled) return;
		if (mFullSize == Vector3.zero) mFullSize = foreground.localScale;
		sliderValue = rawValue + delta.x / mFullSize.x;
	}
}
