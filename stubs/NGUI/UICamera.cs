// Replacement for NGUI: UICamera, the UI event camera; currentCamera is a static that the game (and the host) sets.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
}
