/*
 * Routes building-state commands to the BuildingTagCtrl of each listed ClickableBuilding. On
 * mobile it also tells MyUIKit the level has loaded once the scene loader reports the stage is
 * finished. show and hide each schedule the other five seconds later, so once started they
 * alternately update and hide the Avata object.
 */
using UnityEngine;

public class JapanSceneController : MonoBehaviour
{
    public ClickableBuilding[] buildings;
	public SceneLoader sceneLoader;
	private static SceneLoader.OnStageLoadFinishedDelegate dm;
	
    void Start()
    {
    }
	
	void Awake()
	{
		sceneLoader.OnStageLoadFinished +=
			delegate() {
				if(Application.platform == RuntimePlatform.IPhonePlayer ||
					Application.platform == RuntimePlatform.Android)
				{
					MyUIKit.loadingDone(Application.loadedLevelName);
				}
			};
	}
	
	void ua()
	{
		UpdateBuildingState("107_6");
	}
	
	void show()
	{
		GameObject obj = GameObject.Find("Avata");
		Debug.Log(obj);
		obj.SendMessage("updateAvata", "woman|10081_woman_hair-1|10082_woman_coat-1|10083_woman_pant-1|10084_woman_shoes-1|30001_woman_face-1");
		Invoke("hide",5);
	}
	void hide() 
	{
		GameObject obj = GameObject.Find("Avata");
		Debug.Log(obj);
		obj.SendMessage("SetHideWhenLoaded");
		Invoke("show",5);
	}
	
    void Update()
    {
		
    }
	
	public void UpdateBuildingState(string paramters)
	{
		// The text is underscore-separated: building type, status, then status-specific values.
		// Status 0 needs six fields, status 3 needs four, and statuses 4, 5 and 7 need three.
		string[] str = paramters.Split(new char[]{'_'});
		int building = int.Parse(str[0]);
		int status = int.Parse(str[1]);
		foreach(ClickableBuilding cb in buildings)
		{
			if(null == cb.buildingTag)
				continue;
			// Status 6 first clears the arrow on every tag; a shown matching building then gets
			// arrow 1 in the switch below.
			if(status == 6)
			{
				cb.buildingTag.showArrow(0);
			}
			// Status 2 ignores the building type and acts on every shown tag.
			if (status == 2)
			{
				if(cb.buildingTag.isShow)
				{
					cb.buildingTag.showLabelWithSign();
				}				
			}
			else if(cb.buildingType == building)
			{

				// A hidden tag is skipped; only status 7 passes it.
				if(status != 7 && cb.buildingTag.isShow == false) 
					continue;
				switch(status)
				{
				case 1:
					cb.buildingTag.showLabel();
					break;
				case 0:
					cb.buildingTag.showWorkBar(float.Parse(str[2]),float.Parse(str[3]),int.Parse(str[4]));
					cb.buildingTag.setPowerLabel(int.Parse(str[5]));
					break;
				case 3:
					cb.buildingTag.clickWorkBar(float.Parse(str[2]),float.Parse(str[3]));
					break;
				case 4:
					cb.buildingTag.showStatusWithSign(int.Parse(str[2]));
					break;
				case 5:
					cb.buildingTag.setSign(int.Parse(str[2]));
					cb.buildingTag.resetLabel();
					break;
				case 6:
					cb.buildingTag.showArrow(1);
					Debug.Log("ssssssss");
					break;
				case 7:
					bool isShow = int.Parse(str[2]) == 1;
					cb.buildingTag.gameObject.SetActiveRecursively(isShow);
					if(isShow)
						cb.buildingTag.init();
					cb.buildingTag.isShow = isShow;
						break;
				case 8:
						cb.buildingTag.showArrow(0);
						break;
				}
			}
		}
	}
}
