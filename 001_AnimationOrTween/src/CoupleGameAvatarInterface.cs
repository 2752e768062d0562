/*
 * Bridges string commands to two avatar objects. updateElement and removeElement forward element
 * names to the current avatar by SendMessage, and the rotate methods parse a number and spin an
 * avatar about its local Y axis. Update offers key shortcuts that message a scene object named
 * CoupleStageCtrl.
 */
using UnityEngine;

public class CoupleGameAvatarInterface : MonoBehaviour 
{
	public GameObject curAvatar;
	public GameObject otherAvatar;
	
	void updateElement(string element)
	{
		Debug.Log("change element: " + element);
		curAvatar.SendMessage("ChangeElement", element);
		// Spawns the Sparkle2 prefab, loaded from Resources, at a fixed pose and destroys it one
		// second later.
		GameObject cjprefab = (GameObject)Resources.Load("Prefabs/General/Sparkle2");
		GameObject tobeDes = (GameObject)GameObject.Instantiate(cjprefab);
		tobeDes.transform.localPosition = new Vector3(1.01f, 0.96f, 4);
		tobeDes.transform.localEulerAngles = new Vector3((float)6.7,(float)2.76,(float)275.9);
		Destroy(tobeDes, 1);
	}
	
	void removeElement (string elementType)
	{
		Debug.Log("remove element: " + elementType);
		curAvatar.SendMessage("RemoveElement", elementType);
	}

	public void rotatRightAvatar(string amount)
	{
		Debug.Log("rotate right avatar:" + amount);
		// Throws if the text is not a number; an amount of 300 turns by -2, since it is negated
		// and divided by 150.
		float yAngles = float.Parse(amount);
		if(otherAvatar)
			otherAvatar.transform.RotateAroundLocal(new Vector3(0, 1, 0), (-1 * yAngles) / 150);
	}
	
	public void rotateLeftAvatar(string amount)
	{
		Debug.Log("rotate left avatar:" + amount);
		float yAngles = float.Parse(amount);
		if(curAvatar)
			curAvatar.transform.RotateAroundLocal(new Vector3(0, 1, 0), (-1 * yAngles) / 150);
	}
	
	void ShowHead()
	{
		
	}
	
	void ShowBody()
	{
		
	}

	public void SetHideWhenLoaded()
	{
		Debug.Log("couple stage ctrl receive set hide when loaded!");
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.T))
		{
			GameObject obj2 = GameObject.Find("CoupleStageCtrl");
			obj2.SendMessage("HideOpponentCharModel");
		}
		
		if(Input.GetKeyDown(KeyCode.R))
		{
			GameObject obj2 = GameObject.Find("CoupleStageCtrl");
			obj2.SendMessage("ChangeOpponentCharModel", "woman|20004_woman_hair-2|10238_woman_coat|10083_woman_pant-0|10084_woman_shoes-0|30001_woman_face-0");
		}
	}
}
