// Replacement for NGUI: UISlicedSprite, a sprite whose border stays unscaled.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}
