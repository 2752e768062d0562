/*
 * Every frame, orbits its object around the world origin on the Y axis at 20 degrees per second.
 */
using UnityEngine;

public class TempScript : MonoBehaviour {

	public Transform Target = null;
	
	public float RotationSpeed = 0f;
	
	private Quaternion _lookRotation;
	private Vector3 _direction;

	void Update () {
		Debug.Log(Time.deltaTime);
		transform.RotateAround(Vector3.zero, Vector3.up, 20 * Time.deltaTime);
	}
}
