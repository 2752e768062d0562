/*
 * Turns mouse or touch input into presses and clicks on ClickableBuilding objects. Each frame it
 * casts a ray from the pointer, walks up from the hit collider to the nearest ClickableBuilding,
 * and calls its OnPress or OnRelease. Mouse input is used off iOS and Android, and touch input on
 * them. The static onBuildingPressed flag exposes whether a building is held, though only the
 * mouse path sets it.
 */
using UnityEngine;

public class InputController : MonoBehaviour 
{
	
	private bool mUseMouseInput;
	
	private RaycastHit lastHit;
	private ClickableBuilding lastBuilding;
	private Vector2 tempTouchV2 = Vector2.zero;
	
	public static bool onBuildingPressed = false;
    
    void Start()
    {
		mUseMouseInput = (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android);
    }

	private void resetBuilding()
	{
		if (lastBuilding != null) {
			lastBuilding.OnRelease(false);
		}
		onBuildingPressed = false;
	}
	
	private ClickableBuilding GetBuildingFromParent(GameObject obj)
	{
		// Checks the hit object first, then each ancestor up to the root, and returns null if none
		// has a ClickableBuilding.
		ClickableBuilding find = obj.GetComponent<ClickableBuilding>();
		GameObject p = obj.transform.parent != null ? obj.transform.parent.gameObject : null;
		while(find == null && p != null)
		{
			find = p.GetComponent<ClickableBuilding>();
			p = p.transform.parent != null ? p.transform.parent.gameObject : null;
		}

		return find;
	}
	
	void Update() 
    {
		if (mUseMouseInput)
		{
			bool pressed = Input.GetMouseButtonDown(0);
			bool released = Input.GetMouseButtonUp(0);
			
			// With timeScale at zero the ray is cast every frame, not just when the button
			// changes.
			if (pressed || released || Time.timeScale == 0f)
			{
				if (Raycast(Input.mousePosition, ref lastHit))
				{
					ClickableBuilding building = GetBuildingFromParent(lastHit.collider.gameObject);
					// A release away from the pressed building releases that one, unclicked.
					if(released && building != lastBuilding)
						resetBuilding();
					lastBuilding = building;
					if(lastBuilding != null)
					{
						if(pressed)
						{
							onBuildingPressed = true;
							lastBuilding.OnPress();
						}
						else if(released == true)
						{
							onBuildingPressed = false;
							lastBuilding.OnRelease(true);
						}
					}
				}
	            else if (released)
				{
					Debug.Log("resetBUilding");
					// A release over nothing releases the held building unclicked, then sends
					// state "0_2" to JapanSceneController on the Scripts object; status 2 relabels
					// every shown tag.
					resetBuilding();
					GameObject ob = GameObject.Find("Scripts");
					JapanSceneController duh = ob.GetComponent<JapanSceneController>();
					duh.UpdateBuildingState("0_2");
				}

			}
		}
		else if (Input.touchCount > 0) 
		{
			Touch touch = Input.touches[0];
			
			if (Raycast(touch.position, ref lastHit))
			{
				if(touch.phase == TouchPhase.Began)
				{
					lastBuilding = GetBuildingFromParent(lastHit.collider.gameObject);
					tempTouchV2 = Vector2.zero;
				}
				else if(touch.phase == TouchPhase.Ended)
				{
					if(lastBuilding && lastBuilding == GetBuildingFromParent(lastHit.collider.gameObject)
						&& tempTouchV2.sqrMagnitude < 25) {
						lastBuilding.OnRelease(true);
						tempTouchV2 = Vector2.zero;
					}
				}
				else if(touch.phase == TouchPhase.Stationary)
				{
					if(lastBuilding && lastBuilding == GetBuildingFromParent(lastHit.collider.gameObject)) {
						lastBuilding.OnPress();
					}
				} else if(touch.phase == TouchPhase.Moved) {
					tempTouchV2 += touch.deltaPosition;
				}				
			}
		}
	}
	
	static bool Raycast (Vector3 inPos, ref RaycastHit hit)
	{
		Vector3 pos = Camera.main.ScreenToViewportPoint(inPos);
		
		if(pos.x >= 0.0f && pos.x <= 1.0f && pos.y >= 0.0f && pos.y <= 1.0f)
		{
			Ray ray = Camera.main.ScreenPointToRay(inPos);
			float dist = Camera.main.farClipPlane - Camera.main.nearClipPlane;

			if (Physics.Raycast(ray, out hit, dist, Camera.main.cullingMask))
			{
				return true;
			}
		}
		return false;
	}
}
