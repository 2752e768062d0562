/*
 * Turns this object toward the main camera every frame and shows exactly one of three assigned
 * objects (label, check or working), starting with label.
 */
using UnityEngine;

public class BuildingSignCtrl : MonoBehaviour {

	public GameObject label;
	public GameObject check;
	public GameObject working;

	void Start()
	{
		showLabel ();
	}

	// Update is called once per frame
	void Update () {
		gameObject.transform.LookAt(Camera.main.transform.position);
	}

	void showLabel()
	{
		// Each show method activates one object with its children and deactivates the other two.
		label.SetActiveRecursively(true);
		check.SetActiveRecursively(false);
		working.SetActiveRecursively(false);
	}

	void showCheck()
	{
		label.SetActiveRecursively(false);
		check.SetActiveRecursively(true);
		working.SetActiveRecursively(false);
	}

	void showWorking()
	{
		label.SetActiveRecursively(false);
		check.SetActiveRecursively(false);
		working.SetActiveRecursively(true);
	}
}
