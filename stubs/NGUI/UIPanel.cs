// Replacement for NGUI: UIPanel, the component that draws the widgets under it (nothing is drawn here).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
