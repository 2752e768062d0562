using UnityEngine;

/// <summary>
/// Tiled sprites can only be used through script.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Always reports Tiled, whatever the sliced base would report.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
