// Replacement for NGUI: UIAnchor, holds the UI camera that its object is anchored to.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
