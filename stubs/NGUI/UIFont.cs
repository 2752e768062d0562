// Replacement for NGUI: UIFont, a bitmap font that labels refer to (no glyph data: nothing is drawn).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
