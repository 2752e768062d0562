// Replacement for NGUI: TweenColor, tweens the colour of the object's widget (or else its renderer's material).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	// The colour the tween drives.
	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			if (renderer != null) return renderer.material.color;
			return Color.black;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
			else if (renderer != null) renderer.material.color = value;
		}
	}

	protected override void OnUpdate (float factor)
	{
		color = from * (1f - factor) + to * factor;
	}

	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return comp;
	}
}
