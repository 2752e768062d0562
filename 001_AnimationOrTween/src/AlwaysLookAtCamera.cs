/*
 * Each frame turns the object toward the main camera, then adds the Euler offset, 90 on X by
 * default.
 */
using UnityEngine;

public class AlwaysLookAtCamera : MonoBehaviour 
{
	public Vector3 offset = new Vector3(90, 0, 0);
	
	private void Update() 
	{
		gameObject.transform.LookAt(Camera.main.transform.position);
		gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.eulerAngles + offset);
	}
}
