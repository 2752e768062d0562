// Replacement for NGUI: TweenAlpha, tweens the alpha of the object's widget (or else its renderer's material).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate (float factor)
	{
		float a = from * (1f - factor) + to * factor;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = a;
		else if (renderer != null)
		{
			Color c = renderer.material.color;
			c.a = a;
			renderer.material.color = c;
		}
	}
}
