/*
 * Once at start, stretches rootObject's scale by the screen's size relative to a reference size.
 */
using UnityEngine;

public class UIAutoResize : MonoBehaviour {
	public GameObject rootObject;
	public int manulWidth = 960;
	public int manulHeight = 640;
	public float scaleWidth = 1.0f;
	public float scaleHeight = 1.0f;
	
	// Use this for initialization
	void Start () {
		// A 1920x1080 screen against 960x640 gives 2 and 1.6875; Z is unchanged.
		scaleWidth = (float)Screen.width / manulWidth;
		scaleHeight = (float)Screen.height / manulHeight;
		
		Vector3 scale = rootObject.transform.localScale; 
		rootObject.transform.localScale = new Vector3(scale.x * scaleWidth, scale.y * scaleHeight, scale.z);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
