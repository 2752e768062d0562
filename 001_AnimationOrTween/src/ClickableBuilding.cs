/*
 * Makes a tappable building. On wake it gathers its child meshes, minus additive particle ones,
 * and hands its type to a child BuildingTagCtrl. The input code then drives OnPress and OnRelease,
 * which toggle an optional highlight and, on iOS and Android, report a completed click to
 * UIKitAdapter.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickableBuilding : MonoBehaviour 
{
	public int buildingType = (int) BuildingType.MusicRoom;
	[HideInInspector]
	public BuildingTagCtrl buildingTag;	
	public GameObject highlightSprite;

	private MeshRenderer[] childrenRenderer;
	
	public enum BuildingType
    {
        MusicRoom,
        TrainningRoom,
        WorkingStation,
        etc
    }
	
	void Awake()
	{
		List<MeshRenderer> temp = new List<MeshRenderer>(GetComponentsInChildren<MeshRenderer>());
		// Walks backwards so that removing an entry never shifts one still to be checked.
		for(int i = temp.Count-1; i>=0; i--)
		{
			MeshRenderer mr = temp[i];
			if(mr.material.shader.name.Equals("Mobile/Particles/Additive"))
			{
				temp.Remove(mr);	
			}
		}
		childrenRenderer = temp.ToArray();
		// A BuildingTagCtrl must exist among the children, since its field is set on the next
		// line.
		buildingTag = (BuildingTagCtrl)GetComponentInChildren<BuildingTagCtrl>();
		buildingTag.buildTag = buildingType;
		if (highlightSprite != null) {
			highlightSprite.active = false;
		}
	}

	public void OnPress() 
	{
		if (highlightSprite != null) {
			highlightSprite.active = true;
		}
	}
	
	public void OnRelease(bool click) 
	{
		if (highlightSprite != null) {
			highlightSprite.active = false;
		}
		
		if(click)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
				UIKitAdapter.onBuildingClick(buildingType);
			}
		}
	}
}
