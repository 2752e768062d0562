// Replacement for NGUI: UILabel, a widget showing text in a UIFont.
using UnityEngine;

public class UILabel : UIWidget
{
	public UIFont font;
	public string text = "";
}
