/*
 * On iPhone or Android, tells MyUIKit when this scene starts that its level has finished loading.
 */
using UnityEngine;

public class EmptySceneController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			MyUIKit.loadingDone(Application.loadedLevelName);
		}
		
	}
}
