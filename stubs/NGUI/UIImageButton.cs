// Replacement for NGUI: UIImageButton, swaps its target sprite between the normal, hover and pressed sprite names.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnHover (bool isOver)
	{
		if (enabled && target != null) target.spriteName = isOver ? hoverSprite : normalSprite;
	}

	void OnPress (bool pressed)
	{
		if (enabled && target != null) target.spriteName = pressed ? pressedSprite : normalSprite;
	}
}
