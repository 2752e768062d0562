// Replacement for NGUI: UITexture, a widget showing a whole texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
	public Material material;
	public Shader shader;
	[SerializeField] Texture mTexture;

	// The material's texture when there is a material.
	public Texture mainTexture
	{
		get { return material != null ? material.mainTexture : mTexture; }
		set { mTexture = value; if (material != null) material.mainTexture = value; }
	}

	// Takes the texture's size in pixels.
	public override void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex == null || tex.width <= 0 || tex.height <= 0) return;
		transform.localScale = new Vector3(tex.width, tex.height, 1f);
	}
}
