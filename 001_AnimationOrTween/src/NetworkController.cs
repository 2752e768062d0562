using UnityEngine;

public class NetworkController : MonoBehaviour {
	public bool isConnected = false;

	// Use this for initialization
	void Awake(){
		// Set on wake and never cleared by this class.
		isConnected = true;
	}
}
