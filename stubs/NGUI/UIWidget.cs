// Replacement for NGUI: UIWidget, the base of sprites, labels and textures (colour, depth); its size is the transform's localScale.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// Sets the widget's scale to its art's size in pixels, where that size is known.
	public virtual void MakePixelPerfect () { }
}
