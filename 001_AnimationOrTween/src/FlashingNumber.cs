/*
 * Only caches the UISprite on its own object in Start.
 */
using UnityEngine;

public class FlashingNumber : MonoBehaviour {

	private UISprite sprite;

	private void Start() {
		sprite = GetComponent<UISprite>();
	}
}
