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

	// The foreground's scale at full value, taken the first time it is needed.
	Vector3 fullSize
	{
		get
		{
			if (mFullSize == Vector3.zero) mFullSize = foreground.localScale;
			return mFullSize;
		}
	}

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
				else foreground.localScale = new Vector3(fullSize.x * v, fullSize.y, fullSize.z);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A drag moves the value by its x over the foreground's full width.
	void OnDrag (Vector2 delta)
	{
		if (!enabled) return;
		sliderValue = rawValue + delta.x / fullSize.x;
	}
}
