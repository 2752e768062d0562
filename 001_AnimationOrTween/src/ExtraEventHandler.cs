/*
 * Destroys the game object that carries the given TweenColor.
 */
using UnityEngine;

public class ExtraEventHandler : MonoBehaviour {

	public void afterInteract(TweenColor obj){
		Destroy(obj.gameObject);
	}
}
