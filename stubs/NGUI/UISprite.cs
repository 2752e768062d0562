// Replacement for NGUI: UISprite, a widget showing one sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	public UIAtlas atlas;
	public string spriteName;
	[SerializeField] float mFillAmount = 1f;

	public virtual Type type { get { return Type.Simple; } }

	// Kept in 0..1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// Simple and filled sprites take the size of the sprite's outer rect in the atlas; sliced and tiled ones keep theirs.
	public override void MakePixelPerfect ()
	{
		if (type == Type.Sliced || type == Type.Tiled || atlas == null) return;
		UIAtlas.Sprite sp = atlas.GetSprite(spriteName);
		if (sp == null || sp.outer.width <= 0f || sp.outer.height <= 0f) return;
		transform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1f);
	}
}
