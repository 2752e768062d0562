/*
 * When the static needPlay flag is set at Start, the main camera is parented to this object; five
 * seconds later endAnimation clears the flag and, on iPhone or Android only, notifies
 * UIKitAdapter.
 */
using UnityEngine;

public class AnimationStartCamPlay : MonoBehaviour {

    public static bool needPlay = false;

	// Use this for initialization
	void Start () {
		animation.playAutomatically = false;
        if (needPlay) {
            startAnimation();
        }
	}

    public void startAnimation() {
        Camera.mainCamera.gameObject.transform.parent = transform;
        Invoke("endAnimation", 5f);
    }

    public void endAnimation() {
        Debug.Log("endAnimation");
        needPlay = false;
        if(Application.platform == RuntimePlatform.IPhonePlayer|| Application.platform == RuntimePlatform.Android)
        {
            UIKitAdapter.isStartCamPlayEnd();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
