/*
 * Drives a world-space building tag that faces the main camera and switches between a label, a
 * progress bar with a power number, and a status panel, each showing a sign sprite chosen by a
 * type number. showWorkBar sets the bar at once, while clickWorkBar tweens it and, on mobile
 * players, reports completion for buildTag to UIKitAdapter.
 */
using UnityEngine;

public class BuildingTagCtrl : MonoBehaviour
{
	public GameObject labelSprite;
	public UISprite sprSign1;
	public UISprite sprSign2;
	public UISprite sprSignOnLabel;
	public UISprite sprArrow;

	public GameObject progressSprite;
	public UILabel labPower;
	public UISlider sliderProgress;

	public GameObject statusSprite;
	public TextMesh labStatus;

	public int buildTag;
	public bool isShow;

	private float rotateZ;

	// Use this for initialization
	void Start ()
	{
		isShow = true;
		sliderProgress.sliderValue = 0.0f;
		showLabel();
		sprArrow.gameObject.SetActiveRecursively (false);
	}

	public void init ()
	{
		sliderProgress.sliderValue = 0.0f;
		showLabel();
		sprArrow.gameObject.SetActiveRecursively (false);
	}

	public void showArrow(int isShow)
	{
		if(isShow==0)
			sprArrow.gameObject.SetActiveRecursively (false);
		else
			sprArrow.gameObject.SetActiveRecursively (true);
	}

	// Update is called once per frame
	void Update ()
	{
		if (Camera.main != null)
		{
			gameObject.transform.LookAt (Camera.main.transform.position);
			// LookAt aims forward at the camera; the added 180 degrees of yaw reverses that, and
			// rotateZ adds roll.
			gameObject.transform.rotation = Quaternion.Euler (gameObject.transform.rotation.eulerAngles + new Vector3 (0, 180, rotateZ));
		}
	}

	public void hideLabel()
	{
		labelSprite.SetActiveRecursively (false);
	}

	public void showLabel()
	{
		labelSprite.SetActiveRecursively (true);
		progressSprite.SetActiveRecursively (false);
		statusSprite.SetActiveRecursively (false);
		sprSignOnLabel.gameObject.SetActiveRecursively (false);
	}

	public void showLabelWithSign()
	{
		// Acts only while the progress bar is showing, returning to the label with its sign
		// visible.
		if (progressSprite.active == true)
		{
			labelSprite.SetActiveRecursively (true);
			progressSprite.SetActiveRecursively (false);
			statusSprite.SetActiveRecursively (false);
			sprSignOnLabel.gameObject.SetActiveRecursively (true);
		}
	}

	public void resetLabel ()
	{
		labelSprite.SetActiveRecursively (true);
		progressSprite.SetActiveRecursively (false);
		statusSprite.SetActiveRecursively (false);
	}

	public void setPowerLabel (int power)
	{
		// Concatenating with an empty string turns the int into text, so 42 becomes "42".
		labPower.text = string.Empty + power;
	}

	public void showStatusWithSign(int type)
	{
		setSign (type);
		hideLabel ();
		progressSprite.SetActiveRecursively (false);
		statusSprite.SetActiveRecursively (true);
	}

	public void setSign(int type)
	{
		// Type 3 gives "UI_building_3@2x", used for all three sign sprites.
		sprSign1.spriteName = "UI_building_" + type + "@2x";
		sprSign2.spriteName = "UI_building_" + type + "@2x";
		sprSignOnLabel.spriteName = "UI_building_" + type + "@2x";
	}

	public void showWorkBar(float progressSection, float maxSection, int type)
	{
        
        // Reports state "0_2" to the JapanSceneController on the object named Scripts.
        GameObject.Find("Scripts").GetComponent<JapanSceneController>().UpdateBuildingState("0_2");
		setSign (type);
		// For example, 3 of 4 sections gives 0.75.
		float prgress = progressSection / maxSection;
		hideLabel ();
		progressSprite.SetActiveRecursively (true);
		sliderProgress.sliderValue = prgress;
		statusSprite.SetActiveRecursively (false);
	}

	public void clickWorkBar(float progressSection, float maxSection)
	{
		float prgress = progressSection / maxSection;
		// Tweens from the current slider value over 0.4 s; iTween calls onUpdateProgress each step
		// and onCompleteProgress at the end, by name.
		iTween.ValueTo(gameObject, iTween.Hash("from", sliderProgress.sliderValue, "to", prgress, "time", 0.4, "easetype", "linear", 
		             "onupdate", "onUpdateProgress", "oncomplete", "onCompleteProgress"));
		// The slider stays enabled only while the tween runs; onCompleteProgress disables it.
		sliderProgress.enabled=true;
	}

	void onUpdateProgress(float delta)
	{
		sliderProgress.sliderValue = delta;
	}

	void onCompleteProgress()
	{
		sliderProgress.enabled=false;
		Debug.Log ("onCompleteProgress");

		// Native callback runs only on Android and iOS players.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			UIKitAdapter.onBuildingCompleteProgress (buildTag);
			
	}
}
